/*
 * A list entry for one pet. Setup fills the name, icon, level and up to five star marks. Selected
 * and choosed states are each kept exclusive among sibling entries under the same parent. A click
 * selects the entry and shows its pet in SinglePetControl.
 */
using UnityEngine;

public class PetItemControl : MonoBehaviour {
	public UITexture _draw;
	public UILabel _lv;
	public UILabel _name;
	public GameObject[] _stars;
	public GameObject _selected;
	public GameObject _choosed;
	Pet _pet;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Setup(Pet pet)
	{
		_pet = pet;
		_name.text = pet._descname;
		_draw.mainTexture = Resources.Load<Texture2D> ("Pet/" + pet._iconName);
		_lv.text = Localization.Get("ui_level") + pet.Level;
		// _stars needs at least five entries; star n lights marks 1 to n.
		_stars[0].SetActive(pet.Star >= 1);
		_stars[1].SetActive(pet.Star >= 2);
		_stars[2].SetActive(pet.Star >= 3);
		_stars[3].SetActive(pet.Star >= 4);
		_stars[4].SetActive(pet.Star >= 5);
	}

	public void SetSelected(bool issel)
	{
		_selected.SetActive (issel);
		if (issel) {
			SinglePetControl.Instance.SetCurPetItem (this);
			// The parent's search also returns this item, hence the skip; siblings get false,
			// which does not cascade further.
			PetItemControl[] items = transform.parent.GetComponentsInChildren<PetItemControl>();
			foreach (PetItemControl item in items) {
				if (item != this) {
					item.SetSelected(false);
				}
			}
		}
	}

	public void SetChoosed(bool choosed)
	{
		_choosed.SetActive (choosed);
		if (choosed) {
			PetItemControl[] items = transform.parent.GetComponentsInChildren<PetItemControl>();
			foreach (PetItemControl item in items) {
				if (item != this) {
					item.SetChoosed(false);
				}
			}
		}
	}

	public void OnClicked()
	{
		SetSelected (true);
		SinglePetControl.Instance.ShowPet (_pet);
	}

	public void RefreshShow()
	{
		Setup (_pet);
	}
}
