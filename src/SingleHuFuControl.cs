using UnityEngine;

public class SingleHuFuControl : MonoBehaviour {
	public static SingleHuFuControl Instance;
	public GameObject _panel;
	public UILabel _name;
	public UILabel _desc;

	public SingleHuFuControl() {
		Instance = this;
	}

	// An empty active slot passes a null charm: the panel opens with empty texts.
	public void Show(HuFu hufu, EquipmentItemControl.EquipmentItemShowType show_type, bool locked, int index = -1, bool current_effect = false) {
		_panel.SetActive(true);
		if(hufu == null) {
			_name.text = "";
			_desc.text = "";
			return;
		}
		_name.text = hufu._descname;
		_desc.text = string.Format(Localization.Get("hufu_desc_" + hufu._type.ToString().ToLower()), hufu._value);
	}
}
