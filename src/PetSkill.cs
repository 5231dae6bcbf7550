/*
 * A pet skill whose value, set by Setup, is its type's base times level times stars; Star caps at
 * 3, ForceSetStar does not.
 */
using UnityEngine;

public class PetSkill {
	public enum SkillType { HaoZhan, FangBei, KanJia, TanSuo, ChongCi, TiaoYue, ZiYang, QinHe }

	// Per-level base of each type, in SkillType order.
	static readonly float[] _bases = { 10, 10, 1, 5, 5, 1, 2, 10 };

	public SkillType Type { get; set; }
	public int Level { get; set; }

	int _star;
	float _value;

	public int Star {
		get {
			return _star;
		}
		set {
			_star = value > 3 ? 3 : value;
		}
	}

	public void ForceSetStar(int star) {
		_star = star;
	}

	public void Setup() {
		// E.g. KanJia, base 1, at level 4 with 3 stars gives 12; rerun after changing type, level
		// or stars.
		_value = _bases[(int)Type] * Level * _star;
	}

	public float GetCurrentValue() {
		return _value;
	}
}
