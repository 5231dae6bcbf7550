/*
 * The map screen's UI hub, reached through Instance: it sets the info, enemy count and floor
 * labels, fades the mask, lays out the hero state widgets and shows chest tips and the HongLian
 * reward and end panels. A chest tip needs SetMapChestOpen(true) first, and each tip clears that
 * flag, so one open gives one tip.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIControl : MonoBehaviour {
	public static UIControl Instance;
	public Transform _map_chest_pos;
	public bool _equip_or_item;
	public GameObject _mask;
	public UILabel _map_info;
	public UILabel _enemy_count;
	public UILabel _mini_map_floor;
	public HeroStateControl[] _hero_states;
	public GameObject _map_chest_tip_prefab;
	public Transform _map_chest_tip_parent;
	public HongLianRewardControl _honglian_reward;
	public GameObject _honglian_over_panel;
	bool _map_chest_open;

	public UIControl() {
		Instance = this;
	}

	void Start() {
		SetupHeroState();
	}

	public void ShowMask(float duration, bool show) {
		TweenAlpha.Begin(_mask, duration, show ? 1 : 0);
	}

	public void SetMapInfo(string text) {
		_map_info.text = text;
	}

	public void RefreshEnemyCount(int count) {
		_enemy_count.text = count.ToString();
	}

	public void RefreshMiniMapShow(int index) {
		// Floors count from 1: index 0 fills the localized level_floor_after format with 1.
		_mini_map_floor.text = string.Format(Localization.Get("level_floor_after"), index + 1);
	}

	public void RefreshMiniMapHongLian(int index) {
		_mini_map_floor.text = Localization.Get("ui_honglian_name") +
			string.Format(Localization.Get("level_floor_after"), index + 1);
	}

	public void SetupHeroState() {
		List<CharControl> team = new List<CharControl>();
		foreach (CharControl hero in DataControl.Instance._heros) {
			// Only unlocked heroes with position 0 or more join; e.g. positions 2, 0 and -1 give
			// two heroes, the one at 0 first after the sort.
			if (hero._charState._position >= 0 && hero._charState._unlocked) {
				team.Add(hero);
			}
		}
		team.Sort((a, b) => a._charState._position.CompareTo(b._charState._position));
		for (int i = 0; i < _hero_states.Length; i++) {
			if (i < team.Count) {
				_hero_states[i].Setup(team[i]);
			} else {
				// Widgets past the team's size are hidden.
				_hero_states[i].gameObject.SetActive(false);
			}
		}
	}

	public void SetMapChestOpen(bool open) {
		_map_chest_open = open;
	}

	public void ShowMapChestTip() {
		// _equip_or_item picks the tip kind for map chests; HongLian chests always pass false.
		ShowChestTip(_equip_or_item);
	}

	public void ShowHongLianChestTip() {
		ShowChestTip(false);
	}

	void ShowChestTip(bool equipbox_or_hufubox) {
		if (!_map_chest_open) {
			return;
		}
		_map_chest_open = false;
		GameObject tip = Utils.Instance.QuickInstantiate(_map_chest_tip_prefab, _map_chest_tip_parent);
		tip.GetComponent<MapChestTipControl>().Setup(equipbox_or_hufubox);
	}

	public void SetupHongLianChestTip() {
		// Reward level and progress come from saved data before the reward view is shown.
		_honglian_reward.SetupHongLianReward(DataControl.Instance.GetHongLianRewardLevel(),
			DataControl.Instance.GetHongLianRewardProgress());
		_honglian_reward.ShowHongLianReward();
	}

	public void AddHongLianProgress(int progress) {
		_honglian_reward.AddProgress(progress);
	}

	public void HongLianOver(bool win) {
		_honglian_over_panel.SetActive(true);
	}
}
