using UnityEngine;

public class Equipment : ItemBase {
	public enum EquipmentType { Weapon, Armor, Misc }

	public int _style;
	public int _star;
	public int _level;

	// A set piece (style not 0) is yellow; otherwise the star picks the colour.
	public static Color GetColor(int style, int star) {
		if (style != 0) {
			return Color.yellow;
		}
		switch (star) {
		case 0:
			return Color.white;
		case 1:
			return Color.green;
		case 2:
			return new Color(0, 0.5f, 1);
		case 3:
			return new Color(0.7f, 0.3f, 1);
		}
		return new Color(1, 0.5f, 0);
	}
}
