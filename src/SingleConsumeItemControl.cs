/*
 * Opens its panel and fills the name and description labels from a consumable item's texts.
 */
using UnityEngine;

public class SingleConsumeItemControl : MonoBehaviour {
	public static SingleConsumeItemControl Instance;
	public GameObject _panel;
	public UILabel _name;
	public UILabel _desc;

	public SingleConsumeItemControl() {
		Instance = this;
	}

	public void Show(ConsumeItem item, EquipmentItemControl.EquipmentItemShowType show_type) {
		_panel.SetActive(true);
		_name.text = item._descname;
		_desc.text = item._detailDesc;
	}
}
