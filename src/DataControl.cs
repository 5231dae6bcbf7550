/*
 * Lazily created singleton that holds game progress: heroes, currencies, runes, dead-enemy keys,
 * altar state and saved pets. Altar keys include the current map index, so SetCurMapIndex must be
 * called before the altar queries for that floor.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataControl {
	static DataControl _instance;
	public static DataControl Instance {
		get {
			if (_instance == null) _instance = new DataControl();
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	public List<CharControl> _heros = new List<CharControl>();
	public int _reached_map_index;
	public int _zhoumu;
	public int _gold, _diamond, _bread, _exp_book;
	public Dictionary<RuneStone.RuneType, int> _runes = new Dictionary<RuneStone.RuneType, int>();
	// Keys "e_<floor>_<enemy>" on normal floors, "h_<floor>_<enemy>" on HongLian floors.
	public HashSet<string> _dead_enemys = new HashSet<string>();
	/// <summary>
	/// Each pet is kept in the JSON form that Pet.SavePet returns.
	/// </summary>
	public List<JSONObject> _pets = new List<JSONObject>();
	/// <summary>
	/// -1 means no current pet.
	/// </summary>
	public int _cur_pet = -1;

	int _cur_map_index;
	eMapType _cur_map_type = eMapType.NormalMaps;
	int _cur_honglian_map_index;
	int _honglian_reward_level = 1;
	int _honglian_reward_progress;
	// Altars by "<floor>_<index>".
	HashSet<string> _opened_jitans = new HashSet<string>();
	HashSet<string> _unlocked_jitans = new HashSet<string>();

	public DataControl() {
		for (int i = 0; i < 4; i++) {
			CharControl hero = new CharControl();
			hero._char_index = i;
			hero._charState._unlocked = i == 0;
			// Only hero 0 starts unlocked and on team slot 0; the others are locked and at -1, off
			// the team.
			hero._charState._position = i == 0 ? 0 : -1;
			hero._head_icon = Resources.Load<Texture2D>("Hero/head_" + i);
			hero._img = Resources.Load<Texture2D>("Hero/img_" + i);
			// ResetAttribute must come first: before it Life and Mana are 0, so SetHp would clamp
			// the hp to 0.
			hero.ResetAttribute();
			hero.SetHp(hero.HPMax());
			hero.SetMp(hero.MPMax());
			_heros.Add(hero);
		}
	}

	public int GetCurMapIndex() {
		return _cur_map_index;
	}

	public void SetCurMapIndex(int index) {
		_cur_map_index = index;
	}

	public void SetLastMapIndex(int index) {
		_cur_map_index = index;
		// The reached index only grows: with 7 reached, going to floor 3 leaves it at 7.
		_reached_map_index = Mathf.Max(_reached_map_index, index);
	}

	public eMapType GetCurrentMapType() {
		return _cur_map_type;
	}

	public void SetCurrentMapType(eMapType type) {
		_cur_map_type = type;
	}

	public int GetCurHongLianMapIndex() {
		return _cur_honglian_map_index;
	}

	public void SetCurHongLianMapIndex(int index) {
		_cur_honglian_map_index = index;
	}

	public int GetZhoumu() {
		return _zhoumu;
	}

	public bool IsEnemyDead(string key) {
		return _dead_enemys.Contains(key);
	}

	public void ClearMapState(bool all, int index) {
		// The trailing underscore keeps floors apart: "e_1_" does not match "e_12_0". With all
		// set, the prefix "e_" clears every normal floor but leaves the "h_" keys.
		string prefix = all ? "e_" : "e_" + index + "_";
		_dead_enemys.RemoveWhere(key => key.StartsWith(prefix));
	}

	public void ClearHongLianEnemyState() {
		_dead_enemys.RemoveWhere(key => key.StartsWith("h_"));
	}

	public void ClearHongLianRewardState() {
		_honglian_reward_level = 1;
		_honglian_reward_progress = 0;
	}

	public int GetHongLianRewardLevel() {
		return _honglian_reward_level;
	}

	public void SetHongLianRewardLevel(int level) {
		_honglian_reward_level = level;
	}

	public int GetHongLianRewardProgress() {
		return _honglian_reward_progress;
	}

	public void SetHongLianRewardProgress(int progress) {
		_honglian_reward_progress = progress;
	}

	// False, and nothing changes, when the gold would go below 0.
	public bool AddGold(int count) {
		// With 30 gold, AddGold(-50) returns false and leaves the 30.
		if (_gold + count < 0) {
			return false;
		}
		_gold += count;
		return true;
	}

	public void AddDiamond(int count) {
		_diamond += count;
	}

	public void AddBread(int count) {
		_bread += count;
	}

	public void AddExpBook(int count) {
		_exp_book += count;
	}

	public void AddSkillRune(RuneStone.RuneType type, int count) {
		int have;
		// TryGetValue leaves have at 0 for a missing rune type, so the first add just stores the
		// count.
		_runes.TryGetValue(type, out have);
		_runes[type] = have + count;
	}

	public int GetHeroMaxLevel() {
		int level = 0;
		foreach (CharControl hero in _heros) {
			level = Mathf.Max(level, hero._charState._level);
		}
		return level;
	}

	public bool IsJiTanOpened(int index) {
		// Keyed by floor and index, so altar 0 on floor 3 ("3_0") and altar 0 on floor 4 ("4_0")
		// are separate.
		return _opened_jitans.Contains(_cur_map_index + "_" + index);
	}

	public void SaveChestState(int index) {
		_opened_jitans.Add(_cur_map_index + "_" + index);
	}

	public bool IsJiTanUnlocked(int index) {
		return _unlocked_jitans.Contains(_cur_map_index + "_" + index);
	}

	public void UnlockJiTan(int index) {
		_unlocked_jitans.Add(_cur_map_index + "_" + index);
	}

	public void SavePet(List<Pet> pets, int cur) {
		_pets = pets.ConvertAll(Pet.SavePet);
		_cur_pet = cur;
	}
}
