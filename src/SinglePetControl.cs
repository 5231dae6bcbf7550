/*
 * Opens its panel with a pet's name and detailed text, and keeps the pet item view last passed to
 * SetCurPetItem.
 */
using UnityEngine;

public class SinglePetControl : MonoBehaviour {
	public static SinglePetControl Instance;
	public GameObject _panel;
	public UILabel _name;
	public UILabel _desc;
	PetItemControl _cur_pet_item;

	public SinglePetControl() {
		Instance = this;
	}

	public void SetCurPetItem(PetItemControl item) {
		_cur_pet_item = item;
	}

	public void ShowPet(Pet pet) {
		_panel.SetActive(true);
		_name.text = pet._descname;
		_desc.text = pet._detailDesc;
	}
}
