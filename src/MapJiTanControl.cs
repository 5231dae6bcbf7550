/*
 * A map altar whose contact with the player opens the OpenJiTanControl panel with it. On each
 * Start it rolls three consumable items from the gap between the top hero level and the enemy
 * level, and reads its unlocked and opened flags from saved data by _index.
 */
using UnityEngine;

public class MapJiTanControl : MapItemControlBase {
	public int _index;
	public ItemBase[] _random_items = new ItemBase[3];
	public Texture2D _opened_tex;
	bool _opened;
	bool _unlocked;

	// Use this for initialization
	void Start () {
		base.Start();
		// E.g. top hero level 12 in a level 10 map gives delta 2 for all three rolls; a weaker
		// team gives a negative delta.
		int delta = DataControl.Instance.GetHeroMaxLevel() - MapControl.Instance.GetEnemyLevel();
		for (int i = 0; i < 3; i++) {
			_random_items[i] = ConsumeItemGenerator.GetInstance().GeneratorByDeltaLevel(delta);
		}
		_unlocked = DataControl.Instance.IsJiTanUnlocked(_index);
		if (DataControl.Instance.IsJiTanOpened(_index)) {
			SetToOpenState();
		}
	}

	// Update is called once per frame
	void Update () {
		CustomUpdate();
	}

	public bool IsOpened() {
		return _opened;
	}

	public bool IsUnlocked() {
		return _unlocked;
	}

	public void SetToOpenState() {
		_opened = true;
		GetComponent<UITexture>().mainTexture = _opened_tex;
	}

	/// <summary>
	/// With save false only this object's flag changes; nothing is written to saved data.
	/// </summary>
	public void Unlock(bool save) {
		_unlocked = true;
		if (save) {
			DataControl.Instance.UnlockJiTan(_index);
		}
	}

	protected override void OnMeetPlayer () {
		OpenJiTanControl.Instance.Show(this);
	}
}
