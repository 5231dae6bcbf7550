/*
 * Fixed values and progression formulas for items, rewards and pet experience.
 */
using UnityEngine;

public static class Economicystem {
	public static int GetConsumeItemValue(ConsumeItem.ConsumeItemType type) {
		// The checks depend on enum order: the three potions are worth 20, everything up to
		// HongLian 100, chests up to BattleChestYellow 500, and DaKongQi 300.
		if (type <= ConsumeItem.ConsumeItemType.AddHPMP) {
			return 20;
		}
		if (type <= ConsumeItem.ConsumeItemType.HongLian) {
			return 100;
		}
		if (type <= ConsumeItem.ConsumeItemType.BattleChestYellow) {
			return 500;
		}
		if (type == ConsumeItem.ConsumeItemType.DaKongQi) {
			return 300;
		}
		// A gem of level L (1-5 within its colour) is worth 50 x 2^(L-1).
		int level = (type - ConsumeItem.ConsumeItemType.GemRed1) % 5 + 1;
		return 50 << (level - 1);
	}

	public static int GetHongLianRewardLevelupValue(int level) {
		// Integer division steps the cost every five levels: level 7 needs 10 * (1 + 1), which is
		// 20.
		return 10 * (1 + level / 5);
	}

	public static int GetHongLianSingleEnemyProgress(int index) {
		return 1 + index / 2;
	}

	public static float GetOpenJitanGold(int hero_max_level) {
		return 100 * hero_max_level;
	}

	public static float GetChestPetExp(int enemy_level) {
		return 2 * enemy_level;
	}

	public static int GetPetLevelUpExp(int level, int star) {
		return level * (10 + 5 * star);
	}

	public static int GetPotionPetExp() {
		return 5;
	}

	public static int GetMapPetExp(int map_index) {
		return 10 + 2 * map_index;
	}
}
