/*
 * Pet data: star rank, level, experience and skills keyed by type, plus icon, name and
 * description. GeneratePet builds a random pet, and SetFixSkill builds skills from player picks.
 * Pets round-trip through SavePet and LoadPet JSON. The Level setter spreads the level over the
 * skills, so the skills must exist before Level is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pet : ItemBase {
	private int _level;
	public int Level {
		get {
			return _level;
		}
		set {
			_level = value;
			List<PetSkill> list = new List<PetSkill>(_skills.Values);
			for (int i = 0; i < list.Count; i++) {
				PetSkill skill = list[i];
				// Earlier skills take the remainder, in the order _skills.Values yields them.
				// Example: level 5 with four skills gives 2, 1, 1, 1, which sums to 5.
				skill.Level = (_level + list.Count - i - 1) / list.Count;
				skill.Setup();
			}
		}
	}
	public int Star { get; set; }
	public int Exp { get; set; }

	/// <summary>
	/// Enumeration order decides each skill's level share; ReplaceSkill rebuilds this dictionary in
	/// the same order rather than removing and re-adding.
	/// </summary>
	Dictionary<PetSkill.SkillType, PetSkill> _skills = new Dictionary<PetSkill.SkillType, PetSkill>();
	public string _detailDesc = string.Empty;

	public float GetSkillCurrentValue(PetSkill.SkillType skillType)
	{
		if (_skills.ContainsKey(skillType)) {
			return _skills[skillType].GetCurrentValue();
		}
		return 0f;
	}

	public static Pet GeneratePet(int star)
	{
		Pet pet = new Pet();
		pet.Star = star;
		for (int i = 0; i < 4; i++) {
			PetSkill skill = new PetSkill();
			// The count comes from the enum's member names; int Random.Range excludes its upper
			// bound, so 0 to count-1 is drawn, which assumes members numbered from 0
			// consecutively.
			int skill_length = System.Enum.GetNames(skill.Type.GetType()).Length;
			// Rerolls until an unused type comes up, so the enum needs at least four members for
			// this loop to end.
			while (true) {
				skill.Type = (PetSkill.SkillType)Random.Range(0, skill_length);
				if (!pet._skills.ContainsKey(skill.Type)) {
					break;
				}
			}
			skill.Star = star;
			pet._skills.Add(skill.Type, skill);
		}
		// Level is set after all four skills exist so each gets its share; Setup then rolls the
		// icon and name.
		pet.Level = 1;
		pet.Setup();
		return pet;
	}

	public static Pet LoadPet(JSONObject json)
	{
		Pet pet = new Pet();
		if (json.HasField ("exp")) {
			pet.Exp = (int)json ["exp"].n;
		}
		if (json.HasField ("icon")) {
			pet._iconName = json ["icon"].str;
		}
		if (json.HasField ("name")) {
			pet._descname = json ["name"].str;
		}
		if (json.HasField ("desc")) {
			pet._detailDesc = json ["desc"].str;
		}
		if (json.HasField ("star")) {
			pet.Star = (int)json["star"].n;
		}
		if (json.HasField ("locked")) {
			pet._locked = (int)json["locked"].n == 1;
		}
		if (json.HasField ("skills")) {
			JSONObject skills_json = json["skills"];
			if (skills_json.Count > 0) {
				for (int i = 0; i < skills_json.Count; i++) {
					JSONObject skill_json = skills_json[i];
					PetSkill skill = new PetSkill();
					skill.Type = (PetSkill.SkillType)(int)skill_json["type"].n;
					skill.ForceSetStar((int)skill_json["star"].n);
					skill.Setup();
					pet._skills.Add(skill.Type, skill);
				}
			}
		}
		// Level comes after the skills because the setter recomputes every skill's level from it.
		// No Setup call here, so stored icon and names are kept.
		if (json.HasField ("level")) {
			pet.Level = (int)json["level"].n;
		}
		return pet;
	}

	public void SetFixSkill(List<PetSkill> fixed_skills, List<PetSkill> mixed_skills, int star)
	{
		_skills.Clear();
		// Four skills for any star except 4, which gets five, and 5, which gets six.
		int skill_count = 4;
		if (star == 4) {
			skill_count = 5;
		} else if (star == 5) {
			skill_count = 6;
		}
		for (int i = 0; i < skill_count; i++) {
			PetSkill skillC = new PetSkill();
			// 玩家选择的固定技能
			if (i < fixed_skills.Count) {
				// A repeated type in fixed_skills makes Dictionary.Add throw below.
				skillC.Type = fixed_skills[i].Type;
			} else {
				// 玩家选择的混搭技能
				if (mixed_skills.Count > 0) {
					// Drawn types already taken are removed from the caller's list in place; the
					// loop stops on a new type or an empty list.
					while (true) {
						int index = Random.Range(0, mixed_skills.Count);
						skillC.Type = mixed_skills[index].Type;
						if (_skills.ContainsKey(skillC.Type)) {
							mixed_skills.RemoveAt(index);
						} else {
							break;
						}
						if (mixed_skills.Count <= 0) {
							break;
						}
					}
				}
				// A mixed list emptied of new types falls back to random types.
				if (mixed_skills.Count <= 0) {
					// 随机
					int skill_length = System.Enum.GetNames(skillC.Type.GetType()).Length;
					while (true) {
						skillC.Type = (PetSkill.SkillType)Random.Range(0, skill_length);
						if (!_skills.ContainsKey(skillC.Type)) {
							break;
						}
					}
				}
			}
			// Skills added here get no level until Level is next assigned.
			skillC.Star = star;
			_skills.Add(skillC.Type, skillC);
		}
	}

	public static JSONObject SavePet(Pet pet)
	{
		JSONObject json = new JSONObject();
		json.AddField("exp", pet.Exp);
		json.AddField("level", pet._level);
		json.AddField("icon", pet._iconName);
		json.AddField("name", pet._descname);
		json.AddField("desc", pet._detailDesc);
		json.AddField("star", pet.Star);
		json.AddField("locked", pet._locked ? 1 : 0);
		JSONObject skills_json = new JSONObject(JSONObject.Type.ARRAY);
		foreach (KeyValuePair<PetSkill.SkillType, PetSkill> kv in pet._skills) {
			PetSkill skill = kv.Value;
			if (skill != null) {
				JSONObject skill_json = new JSONObject();
				// Only type and star are stored per skill; levels come back through the Level
				// setter on load.
				skill_json.AddField("type", (int)skill.Type);
				skill_json.AddField("star", skill.Star);
				skills_json.Add(skill_json);
			}
		}
		json.AddField("skills", skills_json);
		return json;
	}
	
	public bool AddExp(int exp)
	{
		// At the cap, the experience is dropped and false is returned.
		if (Level >= GetMaxLevel()) {
			return false;
		}

		Exp += exp;
		return CheckLevelUp();
	}

	public int GetMaxLevel()
	{
		// Stars 3 and below cap at 40, star 4 at 50, star 5 at 60; anything above 5 caps at 1.
		if (Star <= 3) {
			return 40;
		} else if (Star == 4) {
			return 50;
		} else if (Star == 5) {
			return 60;
		}
		return 1;
	}

	public int LevelUpExp()
	{
		return Economicystem.GetPetLevelUpExp(Level + 1, Star);
	}
	
	bool CheckLevelUp()
	{
		bool ret = false;
		// Surplus carries across levels. Example: if level 2 costs 100 and level 3 costs 200, 350
		// experience at level 1 ends at level 3 with 50 left, provided level 4 costs more than 50.
		while (Exp >= LevelUpExp() && Level < GetMaxLevel()) {
			Exp -= LevelUpExp();
			Level++;
			ret = true;
		}
		if (Level == GetMaxLevel()) {
			Exp = 0;
		}
		return ret;
	}
	
	void Setup()
	{
		// Stars below 4 get icons 1 to 5, stars 4 and up get 6 to 9, since the int upper bound is
		// excluded.
		int random = Random.Range (1, 6);
		if (Star >= 4) {
			random = Random.Range(6, 10);
		}

		_iconName = "pet_" + random;

		// The default prefix covers star 1 and any star outside 2 to 5.
		string qualityDesc = Localization.Get ("pet_benzhuo");
		if (Star == 2) {
			qualityDesc = Localization.Get ("pet_huoyue");
		}
		if (Star == 3) {
			qualityDesc = Localization.Get ("pet_jiaojian");
		}
		if (Star == 4) {
			qualityDesc = Localization.Get ("pet_jinhua");
		}
		if (Star == 5) {
			qualityDesc = Localization.Get ("pet_juexing");
		}
		switch (random) {
		case 1:
			_descname = qualityDesc + Localization.Get ("pet_name_xiaotianshi");
			_detailDesc = Localization.Get ("pet_desc_xiaotianshi");
			break;
		case 2:
			_descname = qualityDesc + Localization.Get ("pet_name_huozhiling");
			_detailDesc = Localization.Get ("pet_desc_huozhiling");
			break;
		case 3:
			_descname = qualityDesc + Localization.Get ("pet_name_xiaohuaxian");
			_detailDesc = Localization.Get ("pet_desc_xiaohuaxian");
			break;
		case 4:
			_descname = qualityDesc + Localization.Get ("pet_name_shouzhiling");
			_detailDesc = Localization.Get ("pet_desc_shouzhiling");
			break;
		case 5:
			_descname = qualityDesc + Localization.Get ("pet_name_muzhiling");
			_detailDesc = Localization.Get ("pet_desc_muzhiling");
			break;
		case 6:
			_descname = qualityDesc + Localization.Get ("pet_name_maoniang");
			_detailDesc = Localization.Get ("pet_desc_maoniang");
			break;
		case 7:
			_descname = qualityDesc + Localization.Get ("pet_name_aishen");
			_detailDesc = Localization.Get ("pet_desc_aishen");
			break;
		case 8:
			_descname = qualityDesc + Localization.Get ("pet_name_daziran");
			_detailDesc = Localization.Get ("pet_desc_daziran");
			break;
		case 9:
			_descname = qualityDesc + Localization.Get ("pet_name_xingyunshizhe");
			_detailDesc = Localization.Get ("pet_desc_xingyunshizhe");
			break;
		}
	}

	public Dictionary<PetSkill.SkillType, PetSkill> GetSkills()
	{
		return _skills;
	}

	// TEST
	public static List<Pet> TestGenerateAllSkillPet(int star)
	{
		List<Pet> list = new List<Pet>();
		PetSkill skillC = new PetSkill();
		int skill_count = System.Enum.GetNames(skillC.Type.GetType()).Length;
		// One more pet than whole groups of four, with the counter wrapping to 0. Example: 10
		// types give 3 pets, the last holding types 8, 9, 0 and 1.
		int c = skill_count / 4 + 1;
		int now_skill_count = 0;
		for (int i = 0; i < c; i++) {
			Pet pet = new Pet();
			pet.Star = star;
			for (int i1 = 0; i1 < 4; i1++) {
				PetSkill skill = new PetSkill();
				skill.Type = (PetSkill.SkillType)now_skill_count;
				now_skill_count ++;
				if (now_skill_count >= skill_count) {
					now_skill_count = 0;
				}
				skill.Star = star;
				pet._skills.Add(skill.Type, skill);
			}
			pet.Level = 40;
			pet.Setup();
			list.Add(pet);
		}
		return list;
	}

	public PetSkill ReplaceSkill(PetSkill.SkillType from_type, PetSkill.SkillType to_type)
	{
		PetSkill skill = null;
		// 按照顺序重排
		Dictionary<PetSkill.SkillType, PetSkill> newSkills = new Dictionary<PetSkill.SkillType, PetSkill>();
		foreach (KeyValuePair<PetSkill.SkillType, PetSkill> kv in _skills) {
			// If to_type already keys another skill, newSkills.Add throws; an absent from_type
			// returns null but still saves.
			if (kv.Key == from_type) {
				kv.Value.Type = to_type;
				kv.Value.Setup();
				newSkills.Add(to_type, kv.Value);
				skill = kv.Value;
			} else {
				newSkills.Add(kv.Key, kv.Value);
			}
		}
		_skills = newSkills;
		PetManager.Instance.SavePet();
		return skill;
	}

	public PetSkill StarUpSkill(PetSkill.SkillType type)
	{
		if (!_skills.ContainsKey(type)) {
			return null;
		}
		// The star is forced to 4 whatever it was; an absent type returns null without saving.
		_skills[type].ForceSetStar(4);
		_skills[type].Setup();
		PetManager.Instance.SavePet();
		return _skills[type];
	}
}
