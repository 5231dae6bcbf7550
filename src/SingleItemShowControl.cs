/*
 * Opens its panel for one piece of equipment: the name coloured by its style and star, and a line
 * of localized ui_level text followed by the level.
 */
using UnityEngine;

public class SingleItemShowControl : MonoBehaviour {
	public static SingleItemShowControl Instance;
	public GameObject _panel;
	public UILabel _name;
	public UILabel _desc;

	public SingleItemShowControl() {
		Instance = this;
	}

	public void Show(Equipment equip, EquipmentItemControl.EquipmentItemShowType show_type, EquipmentItemControl.EquipmentItemType item_type, int index) {
		_panel.SetActive(true);
		_name.text = equip._descname;
		_name.color = Equipment.GetColor(equip._style, equip._star);
		_desc.text = Localization.Get("ui_level") + equip._level;
	}
}
