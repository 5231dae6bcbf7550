/*
 * Pairs a hero's state with its attributes. ResetAttribute derives the maximum values from the
 * level and then clamps hp and mp against them.
 */
using UnityEngine;

public class CharControl {
	public CharState _charState;
	public CharAttribute _charAttribute;
	public Texture2D _head_icon;
	public Texture2D _img;
	public int _char_index;

	public CharControl() {
		_charState = new CharState();
		_charAttribute = new CharAttribute();
	}

	public string GetName() {
		// Names and classes are Localization keys built from the hero index, for example
		// "hero_name_2".
		return Localization.Get("hero_name_" + _char_index);
	}

	public string GetClass() {
		return Localization.Get("hero_class_" + _char_index);
	}

	public float HPMax() {
		return _charAttribute.Life;
	}

	public float MPMax() {
		return _charAttribute.Mana;
	}

	public bool HasHuDun() {
		return _charAttribute.Mana_shield > 0;
	}

	public bool IsDead() {
		return _charState._hp <= 0;
	}

	public void SetPosition(int position) {
		_charState._position = position;
	}

	public void SetHp(float hp) {
		// Hp stays within 0 to HPMax, so IsDead is true exactly at 0.
		_charState._hp = Mathf.Clamp(hp, 0, HPMax());
	}

	public void SetMp(float mp) {
		_charState._mp = Mathf.Clamp(mp, 0, MPMax());
	}

	public void ResetAttribute() {
		// At level 3, Life is 160, Mana is 80 and Gs is 240.
		_charAttribute.Life = 100 + 20 * _charState._level;
		_charAttribute.Mana = 50 + 10 * _charState._level;
		_charAttribute.Gs = _charAttribute.Life + _charAttribute.Mana;
		// Clamping again afterwards keeps hp and mp inside the new maximums.
		SetHp(_charState._hp);
		SetMp(_charState._mp);
	}
}
