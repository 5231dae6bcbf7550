using UnityEngine;
using System.Collections;

public class BattleAwardControl {
	static BattleAwardControl _instance;
	public static BattleAwardControl Instance {
		get {
			if (_instance == null) _instance = new BattleAwardControl();
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	// With no current pet nothing is given.
	public void AddPetExp(int exp) {
		Pet pet = PetManager.Instance.GetCurPet();
		if (pet == null) {
			return;
		}
		pet.AddExp(exp);
		PetManager.Instance.SavePet();
		MapEffectControl.Instance.MapGetPetExp(exp);
	}

	// Gives every hero on the team the exp, one level and skill point per LevelUpExp.
	public IEnumerator AddExpAsyc(int exp) {
		foreach (CharControl hero in DataControl.Instance._heros) {
			CharState state = hero._charState;
			if (!state._unlocked || state._position < 0) {
				continue;
			}
			state._exp += exp;
			while (state.CanLevelUp() && state._exp >= state.LevelUpExp()) {
				state._exp -= state.LevelUpExp();
				state._level++;
				state._skill_point++;
				hero.ResetAttribute();
			}
		}
		MapEffectControl.Instance.MapGetExp(exp);
		UIControl.Instance.SetupHeroState();
		yield return null;
	}
}
