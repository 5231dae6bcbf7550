using UnityEngine;
using Xunit;

// The stand-in engine is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Set-up steps both test classes use.
static class Given {
	public static void PlayerAt(float x, float y) { MapControl.Instance._player.localPosition = new Vector3(x, y); }

	public static JSONObject PetJson(int level, int skillStar, params PetSkill.SkillType[] types) {
		JSONObject skills = new JSONObject(JSONObject.Type.ARRAY);
		foreach (PetSkill.SkillType t in types) {
			JSONObject s = new JSONObject();
			s.AddField("type", (int)t);
			s.AddField("star", skillStar);
			skills.Add(s);
		}
		JSONObject json = new JSONObject();
		json.AddField("skills", skills);
		json.AddField("level", level);
		return json;
	}

	// A pet loaded from JSON, added to the list and made the current one.
	public static Pet CurPet(int level, int skillStar, params PetSkill.SkillType[] types) {
		Pet pet = Pet.LoadPet(PetJson(level, skillStar, types));
		PetManager.Instance.AddPetToList(pet);
		PetManager.Instance.SetCurPet(PetManager.Instance.GetPetList().Count - 1, false);
		return pet;
	}
}
