/*
 * Per-hero progress: LevelUpExp is 100 times the level, and CanLevelUp stops at level 100.
 */
using UnityEngine;

public class CharState {
	public int _level = 1;
	public float _hp;
	public float _mp;
	public float _exp;
	public bool _unlocked;
	// Team slot, -1 off the team.
	public int _position = -1;
	public int _skill_point;

	public bool CanLevelUp() {
		return _level < 100;
	}

	public int LevelUpExp() {
		return 100 * _level;
	}
}
