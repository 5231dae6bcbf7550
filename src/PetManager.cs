/*
 * A lazily created singleton holding the pet list and the current pet's index, -1 for none;
 * SetCurPet saves list and index through DataControl only when asked.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetManager {
	public const int PET_MAX_COUNT = 30;

	static PetManager _instance;
	public static PetManager Instance {
		get {
			if (_instance == null) _instance = new PetManager();
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	List<Pet> _pets = new List<Pet>();
	int _cur_pet = -1;

	public List<Pet> GetPetList() {
		return _pets;
	}

	public void AddPetToList(Pet pet) {
		_pets.Add(pet);
	}

	public int GetCurPetIndex() {
		return _cur_pet;
	}

	public void SetCurPet(int index, bool save) {
		_cur_pet = index;
		if (save) {
			SavePet();
		}
	}

	public Pet GetCurPet() {
		// Any negative index gives null; a non-negative one must lie inside the list.
		return _cur_pet < 0 ? null : _pets[_cur_pet];
	}

	// The current pet's value of that skill, 0 with no pet.
	public float GetPetSkillCurrentValue(PetSkill.SkillType type) {
		Pet pet = GetCurPet();
		return pet == null ? 0 : pet.GetSkillCurrentValue(type);
	}

	public void SavePet() {
		DataControl.Instance.SavePet(_pets, _cur_pet);
	}
}
