/*
 * Holds a chest's type and HongLian level; DropToGround fades it to full alpha while it bounces 60
 * units down in local y over 0.5 seconds.
 */
using UnityEngine;

public class MapChestControl : MonoBehaviour {
	public enum ChestType { Normal, Honglian, BattleChestBlue, BattleChestPurple, BattleChestGreen, BattleChestYellow }
	public ChestType _chestType;
	public int _honglianLevel;

	public void DropToGround() {
		TweenAlpha.Begin(gameObject, 0.5f, 1);
		iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
			"easetype", iTween.EaseType.easeOutBounce));
	}
}
