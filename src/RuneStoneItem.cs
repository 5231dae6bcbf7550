/*
 * A rune item whose icon name is runestone_ plus the lowercased type, e.g. runestone_red.
 */
using UnityEngine;

public class RuneStoneItem : ItemBase {
	public RuneStone.RuneType _type;
	public int _count;

	public RuneStoneItem(RuneStone.RuneType type) {
		_type = type;
		_iconName = "runestone_" + type.ToString().ToLower();
	}
}
