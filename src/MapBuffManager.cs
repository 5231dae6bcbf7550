/*
 * Keeps at most one MapBuffControl for each buff type. GetBuff either refreshes an existing buff
 * or makes one from the prefab. ShowTrap and Invisible also tell MapControl to update the traps or
 * the player whenever they are added or removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapBuffManager : MonoBehaviour {
	public static MapBuffManager Instance;
	public Texture2D[] _mapbuff_icons;
	public float[] _mapbuff_durations = new float[] { 60, 60, 60, 60, 60 };
	public GameObject _buff_prefab;
	public Transform _buff_parent;
	Dictionary<eMapBuffType, MapBuffControl> _buffs = new Dictionary<eMapBuffType, MapBuffControl>();

	public MapBuffManager() {
		Instance = this;
	}

	public void GetBuff(eMapBuffType type, bool add_or_reset, float duration) {
		if (_buffs.ContainsKey(type)) {
			_buffs[type].RefreshDuration(add_or_reset, duration);
		} else {
			MapBuffControl buff = Utils.Instance.QuickInstantiate(_buff_prefab, _buff_parent).GetComponent<MapBuffControl>();
			buff.Setup(type);
			// A duration of 0 or less leaves whatever _left_time Setup gave the new buff.
			if (duration > 0) {
				buff._left_time = duration;
			}
			_buffs[type] = buff;
		}
		// This runs for refreshed buffs too, so the map updates again even when the buff was
		// already active.
		if (type == eMapBuffType.ShowTrap) {
			MapControl.Instance.RefreshTrapShowState();
		} else if (type == eMapBuffType.Invisible) {
			MapControl.Instance.SetPlayerInvisible(true);
		}
	}

	public bool HasBuff(eMapBuffType type) {
		return _buffs.ContainsKey(type);
	}

	public void RemoveBuff(eMapBuffType type) {
		// This only drops the entry from the dictionary; the buff's object is not destroyed here.
		_buffs.Remove(type);
		if (type == eMapBuffType.ShowTrap) {
			MapControl.Instance.RefreshTrapShowState();
		} else if (type == eMapBuffType.Invisible) {
			MapControl.Instance.SetPlayerInvisible(false);
		}
	}

	public void AddBuffTime(float time, float max) {
		foreach (MapBuffControl buff in _buffs.Values) {
			// With 50 seconds left, +20 and a max of 60, the result is 60, not 70.
			buff._left_time = Mathf.Min(max, buff._left_time + time);
		}
	}
}
