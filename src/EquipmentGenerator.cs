/*
 * Lazily created singleton that builds the text describing a gem's effect on an equipment slot.
 */
using UnityEngine;

public class EquipmentGenerator {
	static EquipmentGenerator _instance;
	public static EquipmentGenerator Instance {
		get {
			if (_instance == null) _instance = new EquipmentGenerator();
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	// Per gem level, by slot (Weapon, Armor, Misc); the colour names the attribute.
	static readonly int[] _slot_values = { 10, 8, 5 };
	static readonly string[] _attr_keys = { "gem_attr_red", "gem_attr_green", "gem_attr_yellow", "gem_attr_purple" };

	public string GetGemEffect(Equipment.EquipmentType slot, ConsumeItem.ConsumeItemType gem) {
		int index = gem - ConsumeItem.ConsumeItemType.GemRed1;
		int level = index % 5 + 1;
		// GemYellow2 on Armor: the index is 11, giving level 2 and 2 * 8 = 16; 11 / 5 = 2 picks
		// the yellow key, so the text is "+16 " followed by its localized name.
		return "+" + level * _slot_values[(int)slot] + " " + Localization.Get(_attr_keys[index / 5]);
	}
}
