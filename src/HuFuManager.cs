/*
 * Manages the HUD's charm slots. It adds charms, merging them into a slot of the same type, sums
 * the values of the slots in effect, and finds slot positions. The constructor sets Instance, and
 * Start refreshes each slot's locked state.
 */
using UnityEngine;

public class HuFuManager : MonoBehaviour {
	public static HuFuManager Instance;
	public HuFuStateControl[] _hufu_slots;
	public Transform _hud_root;

	public HuFuManager() {
		Instance = this;
	}

	void Start() {
		foreach (HuFuStateControl slot in _hufu_slots) {
			slot.RefreshLockedState();
		}
	}

	/// <summary>
	/// With merge set, a charm of a type that is already held only raises that slot's star, up to
	/// 5, and returns that slot with new_add false. Otherwise the given index is used, or, when it
	/// is negative, the first unlocked empty slot; -1 means none was free.
	/// </summary>
	public int AddHuFu(HuFu hufu, float delay, int index, out bool new_add, bool merge, bool save) {
		new_add = true;
		if (merge) {
			for (int i = 0; i < _hufu_slots.Length; i++) {
				HuFu cur = _hufu_slots[i].GetHuFu();
				if (cur != null && cur._type == hufu._type) {
					if (cur._star < 5) {
						cur._star++;
					}
					new_add = false;
					StartCoroutine(_hufu_slots[i].Setup(cur, delay));
					return i;
				}
			}
		}
		if (index < 0) {
			for (int i = 0; i < _hufu_slots.Length; i++) {
				if (!_hufu_slots[i]._locked && _hufu_slots[i].GetHuFu() == null) {
					index = i;
					break;
				}
			}
			if (index < 0) {
				return -1;
			}
		}
		// An index passed in is used as given, without checking for a lock or a charm already in
		// the slot.
		StartCoroutine(_hufu_slots[index].Setup(hufu, delay));
		return index;
	}

	public float GetHufuValue(HuFu.HuFuType type) {
		float value = 0;
		foreach (HuFuStateControl slot in _hufu_slots) {
			HuFu hufu = slot.GetHuFu();
			// Only slots marked _current_effect count, so a charm in any other slot adds nothing.
			if (slot._current_effect && hufu != null && hufu._type == type) {
				value += hufu._value;
			}
		}
		return value;
	}

	public Vector3 GetHuFuBtnPos(int index, bool inbag) {
		Vector3 pos = Vector3.zero;
		// Adds the local positions up to _hud_root, giving a position relative to it: slot 2 at
		// (160, 0) plus the charm bar's own offset.
		for (Transform t = _hufu_slots[index].transform; t != null && t != _hud_root; t = t.parent) {
			pos += t.localPosition;
		}
		return pos;
	}

	public void SetHuFuSelected(HuFuStateControl selected) {
		foreach (HuFuStateControl slot in _hufu_slots) {
			if (slot != selected) {
				slot.SetSelected(false);
			}
		}
	}
}
