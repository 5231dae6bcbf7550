/*
 * Data for a consumable item: its type, stack count and flags.
 */
using UnityEngine;

public class ConsumeItem : ItemBase {
	// Saves hold the number, so the order is fixed.
	public enum ConsumeItemType {
		/// <summary>
		/// Economicystem and EquipmentGenerator price and read gems by comparing and subtracting
		/// these values, so new members must keep their ranges together.
		/// </summary>
		AddHP, AddMP, AddHPMP, TiShenMuBei, NanGuaDeng, XingYunLiHe, FeiDao, FeiChui, FeiJian,
		YinShenDouPeng, ZhenShiZhiTong, ChuanSongJuanZhou, HuPo, TaLuoPai, XueShiZhiShu, LongZhiYi, HongLian,
		HongLianChest, BattleChestBlue, BattleChestPurple, BattleChestGreen, BattleChestYellow, DaKongQi,
		GemRed1, GemRed2, GemRed3, GemRed4, GemRed5,
		GemGreen1, GemGreen2, GemGreen3, GemGreen4, GemGreen5,
		GemYellow1, GemYellow2, GemYellow3, GemYellow4, GemYellow5,
		GemPurple1, GemPurple2, GemPurple3, GemPurple4, GemPurple5
	}

	public ConsumeItemType _type;
	public int _count = 1;
	public string _desc = string.Empty;
	public string _detailDesc = string.Empty;
	/// <summary>
	/// With _overlap set, BagControl.AddItem adds the count onto an existing stack of the same type
	/// instead of taking a new place.
	/// </summary>
	public bool _overlap = true;
	public bool _can_use = true;
}
