/*
 * Shows a dropped item's icon, loaded from a Resources folder chosen by the item's class. Once the
 * item has been added, the icon waits, flies to the matching HUD button found through MapControl,
 * and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ItemDropControl : MonoBehaviour {
	public UITexture _icon;

	public void Setup(ItemBase item, bool added, int index = -1, bool merged = false) {
		// Items that are not a HuFu, Equipment or Pet keep the "Items/" folder.
		string folder = "Items/";
		if (item is HuFu) {
			folder = "HuFu/";
		} else if (item is Equipment) {
			folder = "Equipments/";
		} else if (item is Pet) {
			folder = "Pet/";
		}
		_icon.mainTexture = Resources.Load<Texture2D>(folder + item._iconName);
		// A drop that was not added only shows its icon; no flight starts and nothing destroys it
		// here.
		if (!added) {
			return;
		}
		if (item is HuFu) {
			// Charms fly to the slot button picked by index; pets fly to the pet button, and
			// everything else to the bag button.
			StartCoroutine(FlyTo(MapControl.Instance.GetHuFuBtnPos(index)));
		} else if (item is Pet) {
			StartCoroutine(FlyTo(MapControl.Instance.GetPetBtnPos()));
		} else {
			StartCoroutine(FlyTo(MapControl.Instance.GetBagBtnPos()));
		}
	}

	public void SetupAsAd() {
		_icon.mainTexture = Resources.Load<Texture2D>("Items/ad");
		StartCoroutine(FlyTo(MapControl.Instance.GetAdBtnPos()));
	}

	IEnumerator FlyTo(Vector3 target) {
		// Lies still for a second, then flies to its button and is gone.
		yield return new WaitForSeconds(1);
		iTween.MoveTo(gameObject, iTween.Hash("position", target, "islocal", true, "time", 0.5f,
			"easetype", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
