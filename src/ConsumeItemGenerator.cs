/*
 * Builds consume items, gives them a price, descriptions, icon and display name, and converts them
 * to and from JSON. Each item this class creates passes through GeneratorAddtion. Load and
 * GeneratorRandom call it directly, and GeneratorByDeltaLevel, GeneratorByQuality and
 * GenerateGemByLevel all end in GenerateByType, which calls it. Prices come from Economicystem,
 * text from Localization, and gem effect text from EquipmentGenerator.Instance.
 * GeneratorByDeltaLevel also reads the current map index from MapControl.Instance, so that object
 * must exist when it runs. The static name and icon lookups need no instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeItemGenerator{

	/// <summary>
	/// Shared instance, created by GetInstance on its first call and returned on every later call;
	/// the class keeps no other state.
	/// </summary>
	private static ConsumeItemGenerator instance;
	
	public static ConsumeItemGenerator GetInstance()
	{
		if(instance == null)
		{
			instance = new ConsumeItemGenerator();
		}
		return instance;
	}
	
	/// <summary>
	/// Writes only the type as its integer value and the count. Price, texts and icon are not
	/// stored, because Load rebuilds them from the type. When isBag is true, an extra "itemtype"
	/// field with value 2 is added. For example, a bag item of type value 3 with count 2 gives type
	/// 3, count 2, itemtype 2.
	/// </summary>
	public JSONObject Save(ConsumeItem consumeItem, bool isBag){
		JSONObject jsonObject = new JSONObject ();
		
		jsonObject.AddField("type", (int)consumeItem._type);
		jsonObject.AddField("count", consumeItem._count);

		if(isBag)
		{
			jsonObject.AddField("itemtype", 2);
		}

		return jsonObject;
	}
	
	/// <summary>
	/// Rebuilds an item from JSON written by Save. Numbers are read as floats through .n and
	/// truncated to int. A missing "type" or "count" field leaves whatever value the ConsumeItem
	/// constructor set, and "itemtype" is not read here. GeneratorAddtion runs last so that the
	/// texts and flags match the loaded type.
	/// </summary>
	public ConsumeItem Load(JSONObject json){
		ConsumeItem consumeItem = new ConsumeItem ();

		if(json.HasField("type"))
		{
			consumeItem._type = (ConsumeItem.ConsumeItemType)(int)json["type"].n;
		}
		
		// The price is looked up only after the type is known, so it always follows the loaded
		// type and is never read from the JSON.
		consumeItem._price = Economicystem.GetConsumeItemValue(consumeItem._type);
		
		if(json.HasField("count"))
		{
			consumeItem._count = (int)json["count"].n;
		}

		GeneratorAddtion (consumeItem);

		return consumeItem;
	}

	/// <summary>
	/// Returns, in ascending order, the type values from 0 to 16 whose tier equals quality. Listed
	/// types get tier 0 to 3. Any other value in that range gets 100, so it is picked only if
	/// quality itself is 100. For quality 1 the result holds AddMP, AddHPMP, YinShenDouPeng and
	/// ChuanSongJuanZhou. A quality with no match gives an empty list.
	/// </summary>
	List<ConsumeItem.ConsumeItemType> GetItemTypesByQuality(int quality)
	{
		List<ConsumeItem.ConsumeItemType> result = new List<ConsumeItem.ConsumeItemType>();
		// The bound 17 fixes which integer values are scanned, so a type whose value is 17 or more
		// is never returned here.
		for(var i = 0; i < 17; i++)
		{
			var itemQuality = 0;
			switch((ConsumeItem.ConsumeItemType)i)
			{
				case ConsumeItem.ConsumeItemType.AddHP:
					itemQuality = 0;
					break;
				case ConsumeItem.ConsumeItemType.AddMP:
				case ConsumeItem.ConsumeItemType.AddHPMP:
				case ConsumeItem.ConsumeItemType.YinShenDouPeng:
				case ConsumeItem.ConsumeItemType.ChuanSongJuanZhou:
					itemQuality = 1;
					break;
				case ConsumeItem.ConsumeItemType.TiShenMuBei:
				case ConsumeItem.ConsumeItemType.XingYunLiHe:
				case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
				case ConsumeItem.ConsumeItemType.HuPo:
					itemQuality = 2;
					break;
				case ConsumeItem.ConsumeItemType.NanGuaDeng:
				case ConsumeItem.ConsumeItemType.FeiDao:
				case ConsumeItem.ConsumeItemType.FeiChui:
				case ConsumeItem.ConsumeItemType.FeiJian:
				case ConsumeItem.ConsumeItemType.TaLuoPai:
				case ConsumeItem.ConsumeItemType.XueShiZhiShu:
				case ConsumeItem.ConsumeItemType.LongZhiYi:
				case ConsumeItem.ConsumeItemType.HongLian:
					itemQuality = 3;
					break;
				default:
					itemQuality = 100;
					break;
			}
			if(itemQuality == quality)
			{
				result.Add((ConsumeItem.ConsumeItemType)i);
			}
		}
		return result;
	}

	/// <summary>
	/// Picks one type of the given tier uniformly at random and builds a single item of it through
	/// GenerateByType. Returns null when no type has that tier, so callers must check the result.
	/// </summary>
	public ConsumeItem GeneratorByQuality(int quality){
		List<ConsumeItem.ConsumeItemType> listResult = GetItemTypesByQuality(quality);
		if(listResult.Count > 0)
		{
			// The integer Random.Range excludes its upper bound, so index runs from 0 to Count -
			// 1.
			int index = Random.Range(0, listResult.Count);
			ConsumeItem.ConsumeItemType type = listResult[index];
			return GenerateByType(type);
		}
		return null;
	}

	/// <summary>
	/// Picks a tier from 0 to 3 by weighted chance and builds an item of that tier. Each tier
	/// starts with weight 10. A higher level lowers tier 1 by level/3, tier 2 by level/2 and tier 3
	/// by level, never below 0, so a larger level makes the higher tiers rarer. Tier 0 keeps weight
	/// 10, so the total is never zero. Example: level 6 gives weights 10, 8, 7, 4 and a total of
	/// 29.
	/// </summary>
	public ConsumeItem GeneratorByDeltaLevel(int level){
		// Negative levels count as 0, which leaves all four weights at 10.
		level = Mathf.Max (0, level);

		int quality = 0;

		float [] rate = new float[]{10,10,10,10};
		rate [1] = Mathf.Max (0, rate [1] - level/3f);
		rate [2] = Mathf.Max (0, rate [2] - level/2f);
		rate [3] = Mathf.Max (0, rate [3] - level);
		// Before map index 10, tiers 2 and 3 are shut off, so only tier 0 or 1 can come out. With
		// level 6 the weights become 10, 8, 0, 0 and the total 18.
		if (MapControl.Instance._cur_map_index < 10) {
			rate [2] = 0;
			rate [3] = 0;
		}
		float all = 0;
		for (int i = 0; i < rate.Length; ++i) {
			all += rate [i];
		}
		
		// The float Random.Range includes both ends, so num lies in [0, all].
		float num = Random.Range(0, all);
		float sum = 0;
		// Walks the running total and takes the first tier whose cumulative weight reaches num.
		// With weights 10, 8, 7, 4, num 15 passes 10 and stops at 18, giving tier 1. A tier with
		// weight 0 adds nothing to the sum, so the tier before it always stops first and a
		// zero-weight tier is never chosen.
		for (int i = 0; i < rate.Length; ++i) {
			sum += rate[i];
			if (num <= sum) {
				quality = i;
				break;
			}
		}

		return GeneratorByQuality (quality);
	}
	
	/// <summary>
	/// Builds one item of a uniformly random type value from 0 to 16, since the integer
	/// Random.Range excludes 17. _count is fixed at 1, and price and texts are filled the same way
	/// as in GenerateByType.
	/// </summary>
	public ConsumeItem GeneratorRandom(int count){
		ConsumeItem consumeItem = new ConsumeItem ();
		consumeItem._type = (ConsumeItem.ConsumeItemType)Random.Range (0, 17);

		consumeItem._price = Economicystem.GetConsumeItemValue (consumeItem._type);

		consumeItem._count = 1;
		
		GeneratorAddtion (consumeItem);

		return consumeItem;
	}
	
	/// <summary>
	/// Common builder for a known type. It sets the price from Economicystem and a count of 1, then
	/// lets GeneratorAddtion fill in the texts, flags, icon and name.
	/// </summary>
	public ConsumeItem GenerateByType(ConsumeItem.ConsumeItemType type){
		ConsumeItem consumeItem = new ConsumeItem ();
		consumeItem._type = type;
		
		consumeItem._price = Economicystem.GetConsumeItemValue (consumeItem._type);
		
		consumeItem._count = 1;
		
		GeneratorAddtion (consumeItem);
		
		return consumeItem;
	}

	/// <summary>
	/// Draws one of four colours at random (0 green, 1 yellow, 2 red, 3 purple) and returns a gem
	/// of that colour at the given level. Levels 1 to 5 map to the matching gem. Any other level
	/// keeps the starting GemRed1, whatever colour was drawn. Example: colour 3 and level 2 give
	/// GemPurple2, while colour 0 and level 7 give GemRed1.
	/// </summary>
	public ConsumeItem GenerateGemByLevel(int level){
		ConsumeItem.ConsumeItemType type = ConsumeItem.ConsumeItemType.GemRed1;

		int randomColor =  Random.Range(0, 4);

		switch(randomColor) {
			case 0:
				switch(level) {
				case 1:
					type = ConsumeItem.ConsumeItemType.GemGreen1;
					break;
				case 2:
					type = ConsumeItem.ConsumeItemType.GemGreen2;
					break;
				case 3:
					type = ConsumeItem.ConsumeItemType.GemGreen3;
					break;
				case 4:
					type = ConsumeItem.ConsumeItemType.GemGreen4;
					break;
				case 5:
					type = ConsumeItem.ConsumeItemType.GemGreen5;
					break;
				}
				break;
			case 1:
				switch(level) {
				case 1:
					type = ConsumeItem.ConsumeItemType.GemYellow1;
					break;
				case 2:
					type = ConsumeItem.ConsumeItemType.GemYellow2;
					break;
				case 3:
					type = ConsumeItem.ConsumeItemType.GemYellow3;
					break;
				case 4:
					type = ConsumeItem.ConsumeItemType.GemYellow4;
					break;
				case 5:
					type = ConsumeItem.ConsumeItemType.GemYellow5;
					break;
				}
				break;
			case 2:
				switch(level) {
				case 1:
					type = ConsumeItem.ConsumeItemType.GemRed1;
					break;
				case 2:
					type = ConsumeItem.ConsumeItemType.GemRed2;
					break;
				case 3:
					type = ConsumeItem.ConsumeItemType.GemRed3;
					break;
				case 4:
					type = ConsumeItem.ConsumeItemType.GemRed4;
					break;
				case 5:
					type = ConsumeItem.ConsumeItemType.GemRed5;
					break;
				}
				break;
			case 3:
				switch(level) {
				case 1:
					type = ConsumeItem.ConsumeItemType.GemPurple1;
					break;
				case 2:
					type = ConsumeItem.ConsumeItemType.GemPurple2;
					break;
				case 3:
					type = ConsumeItem.ConsumeItemType.GemPurple3;
					break;
				case 4:
					type = ConsumeItem.ConsumeItemType.GemPurple4;
					break;
				case 5:
					type = ConsumeItem.ConsumeItemType.GemPurple5;
					break;
				}
				break;
		}

		return GenerateByType (type);
	}

	/// <summary>
	/// Fills the localized gem template with this gem's effect text for weapon, armor and misc
	/// equipment, passed as format arguments 0, 1 and 2 in that order.
	/// </summary>
	private string GetGemDesc(ConsumeItem.ConsumeItemType type){
		return string.Format (Localization.Get ("item_desc_gem"), EquipmentGenerator.Instance.GetGemEffect(Equipment.EquipmentType.Weapon,type), EquipmentGenerator.Instance.GetGemEffect(Equipment.EquipmentType.Armor, type), EquipmentGenerator.Instance.GetGemEffect(Equipment.EquipmentType.Misc,type));
	}

	/// <summary>
	/// Returns the localized display name for a type. Any type not listed gets an empty string, so
	/// callers must treat empty as having no name.
	/// </summary>
	public static string GetConsumeItemName(ConsumeItem.ConsumeItemType type){
		switch (type) {
			case ConsumeItem.ConsumeItemType.AddHP:
				return Localization.Get("potion_nailao");
			case ConsumeItem.ConsumeItemType.AddMP:
				return Localization.Get("potion_pijiu");
			case ConsumeItem.ConsumeItemType.AddHPMP:
				return Localization.Get("potion_dangao");
			case ConsumeItem.ConsumeItemType.TiShenMuBei:
				return Localization.Get("item_tishenmubei");
			case ConsumeItem.ConsumeItemType.NanGuaDeng:
				return Localization.Get("item_nanguadeng");
			case ConsumeItem.ConsumeItemType.XingYunLiHe:
				return Localization.Get("item_xingyunlihe");
			case ConsumeItem.ConsumeItemType.FeiDao:
				return Localization.Get("item_feidao");
			case ConsumeItem.ConsumeItemType.FeiChui:
				return Localization.Get("item_feichui");
			case ConsumeItem.ConsumeItemType.FeiJian:
				return Localization.Get("item_feijian");
			case ConsumeItem.ConsumeItemType.YinShenDouPeng:
				return Localization.Get("item_yinshendoupeng");
			case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
				return Localization.Get("item_zhenshizhitong");
			case ConsumeItem.ConsumeItemType.ChuanSongJuanZhou:
				return Localization.Get("item_chuansongjuanzhou");
			case ConsumeItem.ConsumeItemType.HuPo:
				return Localization.Get("item_hupo");
			case ConsumeItem.ConsumeItemType.TaLuoPai:
				return Localization.Get("item_taluopai");
			case ConsumeItem.ConsumeItemType.XueShiZhiShu:
				return Localization.Get("item_xueshizhishu");
			case ConsumeItem.ConsumeItemType.LongZhiYi:
				return Localization.Get("item_longzhiyi");
			case ConsumeItem.ConsumeItemType.HongLian:
				return Localization.Get("item_honglian");
			case ConsumeItem.ConsumeItemType.HongLianChest:
				return Localization.Get("item_honglian_chest");

			case ConsumeItem.ConsumeItemType.BattleChestBlue:
				return Localization.Get("item_battle_chest_blue");
			case ConsumeItem.ConsumeItemType.BattleChestPurple:
				return Localization.Get("item_battle_chest_purple");
			case ConsumeItem.ConsumeItemType.BattleChestGreen:
				return Localization.Get("item_battle_chest_green");
			case ConsumeItem.ConsumeItemType.BattleChestYellow:
				return Localization.Get("item_battle_chest_yellow");

			case ConsumeItem.ConsumeItemType.DaKongQi:
				return Localization.Get("item_dakongqi");


			case ConsumeItem.ConsumeItemType.GemRed1:
				return Localization.Get("item_gem_red1");
			case ConsumeItem.ConsumeItemType.GemRed2:
				return Localization.Get("item_gem_red2");
			case ConsumeItem.ConsumeItemType.GemRed3:
				return Localization.Get("item_gem_red3");
			case ConsumeItem.ConsumeItemType.GemRed4:
				return Localization.Get("item_gem_red4");
			case ConsumeItem.ConsumeItemType.GemRed5:
				return Localization.Get("item_gem_red5");
			case ConsumeItem.ConsumeItemType.GemGreen1:
				return Localization.Get("item_gem_green1");
			case ConsumeItem.ConsumeItemType.GemGreen2:
				return Localization.Get("item_gem_green2");
			case ConsumeItem.ConsumeItemType.GemGreen3:
				return Localization.Get("item_gem_green3");
			case ConsumeItem.ConsumeItemType.GemGreen4:
				return Localization.Get("item_gem_green4");
			case ConsumeItem.ConsumeItemType.GemGreen5:
				return Localization.Get("item_gem_green5");
			case ConsumeItem.ConsumeItemType.GemYellow1:
				return Localization.Get("item_gem_yellow1");
			case ConsumeItem.ConsumeItemType.GemYellow2:
				return Localization.Get("item_gem_yellow2");
			case ConsumeItem.ConsumeItemType.GemYellow3:
				return Localization.Get("item_gem_yellow3");
			case ConsumeItem.ConsumeItemType.GemYellow4:
				return Localization.Get("item_gem_yellow4");
			case ConsumeItem.ConsumeItemType.GemYellow5:
				return Localization.Get("item_gem_yellow5");
			case ConsumeItem.ConsumeItemType.GemPurple1:
				return Localization.Get("item_gem_purple1");
			case ConsumeItem.ConsumeItemType.GemPurple2:
				return Localization.Get("item_gem_purple2");
			case ConsumeItem.ConsumeItemType.GemPurple3:
				return Localization.Get("item_gem_purple3");
			case ConsumeItem.ConsumeItemType.GemPurple4:
				return Localization.Get("item_gem_purple4");
			case ConsumeItem.ConsumeItemType.GemPurple5:
				return Localization.Get("item_gem_purple5");
		}

		return string.Empty;
	}

	/// <summary>
	/// Maps a type to its icon sprite name and returns an empty string for unlisted types.
	/// GeneratorAddtion stores the result in _iconName.
	/// </summary>
	public static string GetConsumeItemIconName(ConsumeItem.ConsumeItemType type){
		switch (type) {
			case ConsumeItem.ConsumeItemType.AddHP:
				return "ConsumeItem_addhp";
			case ConsumeItem.ConsumeItemType.AddMP:
				return "ConsumeItem_addmp";
			case ConsumeItem.ConsumeItemType.AddHPMP:
				return "ConsumeItem_addhpmp";
			case ConsumeItem.ConsumeItemType.TiShenMuBei:
				return "ConsumeItem_tishenmubei";
			case ConsumeItem.ConsumeItemType.NanGuaDeng:
				return "ConsumeItem_nanguadeng";
			case ConsumeItem.ConsumeItemType.XingYunLiHe:
				return "ConsumeItem_xingyunlihe";
			case ConsumeItem.ConsumeItemType.FeiDao:
				return "ConsumeItem_feidao";
			case ConsumeItem.ConsumeItemType.FeiChui:
				return "ConsumeItem_feichui";
			case ConsumeItem.ConsumeItemType.FeiJian:
				return "ConsumeItem_feijian";
			case ConsumeItem.ConsumeItemType.YinShenDouPeng:
				return "ConsumeItem_yinshendoupeng";
			case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
				return "ConsumeItem_zhenshizhitong";
			case ConsumeItem.ConsumeItemType.ChuanSongJuanZhou:
				return "ConsumeItem_chuansongjuanzhou";
			case ConsumeItem.ConsumeItemType.HuPo:
				return "ConsumeItem_hupo";
			case ConsumeItem.ConsumeItemType.TaLuoPai:
				return "ConsumeItem_taluopai";
			case ConsumeItem.ConsumeItemType.XueShiZhiShu:
				return "ConsumeItem_xueshizhishu";
			case ConsumeItem.ConsumeItemType.LongZhiYi:
				return "ConsumeItem_longzhiyi";
			case ConsumeItem.ConsumeItemType.HongLian:
				return "ConsumeItem_honglian";
			case ConsumeItem.ConsumeItemType.HongLianChest:
				return "ConsumeItem_honglianChest";

			case ConsumeItem.ConsumeItemType.BattleChestBlue:
				return "ConsumeItem_BattleChestBlue";
			case ConsumeItem.ConsumeItemType.BattleChestPurple:
				return "ConsumeItem_BattleChestPurple";
			case ConsumeItem.ConsumeItemType.BattleChestGreen:
				return "ConsumeItem_BattleChestGreen";
			case ConsumeItem.ConsumeItemType.BattleChestYellow:
				return "ConsumeItem_BattleChestYellow";

			case ConsumeItem.ConsumeItemType.DaKongQi:
				return "ConsumeItem_dakongqi";

			case ConsumeItem.ConsumeItemType.GemRed1:
				return "GJCP_R_03_item";
			case ConsumeItem.ConsumeItemType.GemRed2:
				return "GJCP_R_02_item";
			case ConsumeItem.ConsumeItemType.GemRed3:
				return "GJCP_R_06_item";
			case ConsumeItem.ConsumeItemType.GemRed4:
				return "GJCP_R_11_item";
			case ConsumeItem.ConsumeItemType.GemRed5:
				return "GJCP_R_10_item";
			case ConsumeItem.ConsumeItemType.GemGreen1:
				return "GJCP_G_03_item";
			case ConsumeItem.ConsumeItemType.GemGreen2:
				return "GJCP_G_02_item";
			case ConsumeItem.ConsumeItemType.GemGreen3:
				return "GJCP_G_06_item";
			case ConsumeItem.ConsumeItemType.GemGreen4:
				return "GJCP_G_11_item";
			case ConsumeItem.ConsumeItemType.GemGreen5:
				return "GJCP_G_10_item";
			case ConsumeItem.ConsumeItemType.GemYellow1:
				return "GJCP_O_03_item";
			case ConsumeItem.ConsumeItemType.GemYellow2:
				return "GJCP_O_02_item";
			case ConsumeItem.ConsumeItemType.GemYellow3:
				return "GJCP_O_06_item";
			case ConsumeItem.ConsumeItemType.GemYellow4:
				return "GJCP_O_11_item";
			case ConsumeItem.ConsumeItemType.GemYellow5:
				return "GJCP_O_10_item";
			case ConsumeItem.ConsumeItemType.GemPurple1:
				return "GJCP_P_03_item";
			case ConsumeItem.ConsumeItemType.GemPurple2:
				return "GJCP_P_02_item";
			case ConsumeItem.ConsumeItemType.GemPurple3:
				return "GJCP_P_06_item";
			case ConsumeItem.ConsumeItemType.GemPurple4:
				return "GJCP_P_11_item";
			case ConsumeItem.ConsumeItemType.GemPurple5:
				return "GJCP_P_10_item";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Fills the type-dependent fields of an item whose _type is already set. _detailDesc starts as
	/// the localized potion prefix. The three potion types keep that prefix and append their
	/// attribute text and the recovery text, while every other listed type replaces it with its own
	/// _desc. A type with no case keeps only the prefix. Chest types set _overlap to false, and
	/// DaKongQi and the gems set _can_use to false; other types keep the constructor's values for
	/// these flags.
	/// </summary>
	private void GeneratorAddtion(ConsumeItem consumeItem){
		consumeItem._detailDesc = Localization.Get ("potion_decs");

		switch (consumeItem._type) {
		case ConsumeItem.ConsumeItemType.AddHP:
			consumeItem._desc = Localization.Get ("Char_attr_LifeValue");
			// The detail text is the prefix, the life attribute name and the recovery text, joined
			// with no separator.
			consumeItem._detailDesc = consumeItem._detailDesc + consumeItem._desc + Localization.Get ("potion_recover_50");
			break;
			
		case ConsumeItem.ConsumeItemType.AddMP:
			consumeItem._desc = Localization.Get ("Char_attr_ManaValue");
			consumeItem._detailDesc = consumeItem._detailDesc + consumeItem._desc + Localization.Get ("potion_recover_50");
			break;
		case ConsumeItem.ConsumeItemType.AddHPMP:
			// Both attribute names are joined with a comma before the same recovery text is
			// appended.
			consumeItem._desc = Localization.Get ("Char_attr_LifeValue")+"," +Localization.Get ("Char_attr_ManaValue");
			consumeItem._detailDesc = consumeItem._detailDesc + consumeItem._desc + Localization.Get ("potion_recover_50");
			break;
				
		case ConsumeItem.ConsumeItemType.TiShenMuBei:
			consumeItem._desc = Localization.Get ("item_desc_tishenmubei");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.NanGuaDeng:
			consumeItem._desc = Localization.Get ("item_desc_nanguadeng");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.XingYunLiHe:
			consumeItem._desc = Localization.Get ("item_desc_xingyunlihe");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.FeiDao:
			consumeItem._desc = Localization.Get ("item_desc_feidao");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.FeiChui:
			consumeItem._desc = Localization.Get ("item_desc_feichui");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.FeiJian:
			consumeItem._desc = Localization.Get ("item_desc_feijian");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.YinShenDouPeng:
			consumeItem._desc = Localization.Get ("item_desc_yinshendoupeng");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.ZhenShiZhiTong:
			consumeItem._desc = Localization.Get ("item_desc_zhenshizhitong");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.ChuanSongJuanZhou:
			consumeItem._desc = Localization.Get ("item_desc_chuansongjuanzhou");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.HuPo:
			consumeItem._desc = Localization.Get ("item_desc_hupo");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.TaLuoPai:
			consumeItem._desc = Localization.Get ("item_desc_taluopai");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.XueShiZhiShu:
			consumeItem._desc = Localization.Get ("item_desc_xueshizhishu");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.LongZhiYi:
			consumeItem._desc = Localization.Get ("item_desc_longzhiyi");
			consumeItem._detailDesc = consumeItem._desc;
			break;

		case ConsumeItem.ConsumeItemType.HongLian:
			consumeItem._desc = Localization.Get ("item_desc_honglian");
			consumeItem._detailDesc = consumeItem._desc;
			break;
			
		case ConsumeItem.ConsumeItemType.HongLianChest:
			consumeItem._desc = Localization.Get ("item_desc_honglian_chest");
			consumeItem._detailDesc = consumeItem._desc;
			// Each chest type clears _overlap.
			consumeItem._overlap = false;

			break;

		case ConsumeItem.ConsumeItemType.BattleChestBlue:
			consumeItem._desc = Localization.Get ("item_desc_battle_chest_blue");
			consumeItem._detailDesc = consumeItem._desc;
			consumeItem._overlap = false;
			break;

		case ConsumeItem.ConsumeItemType.BattleChestPurple:
			consumeItem._desc = Localization.Get ("item_desc_battle_chest_purple");
			consumeItem._detailDesc = consumeItem._desc;
			consumeItem._overlap = false;
			break;

		case ConsumeItem.ConsumeItemType.BattleChestGreen:
			consumeItem._desc = Localization.Get ("item_desc_battle_chest_green");
			consumeItem._detailDesc = consumeItem._desc;
			consumeItem._overlap = false;
			break;

		case ConsumeItem.ConsumeItemType.BattleChestYellow:
			consumeItem._desc = Localization.Get ("item_desc_battle_chest_yellow");
			consumeItem._detailDesc = consumeItem._desc;
			consumeItem._overlap = false;
			break;

			case ConsumeItem.ConsumeItemType.DaKongQi:
				consumeItem._desc = Localization.Get ("item_desc_dakongqi");
				consumeItem._detailDesc = consumeItem._desc;
				// DaKongQi, like every gem type below, clears _can_use.
				consumeItem._can_use = false;
				break;

			case ConsumeItem.ConsumeItemType.GemRed1:
				// Gem text is built from equipment effects rather than a fixed key, so it shows
				// whatever EquipmentGenerator returns for this gem.
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemRed2:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemRed3:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemRed4:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemRed5:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemGreen1:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemGreen2:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemGreen3:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemGreen4:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemGreen5:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemYellow1:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemYellow2:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemYellow3:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemYellow4:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemYellow5:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemPurple1:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemPurple2:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemPurple3:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemPurple4:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
			case ConsumeItem.ConsumeItemType.GemPurple5:
				consumeItem._desc = GetGemDesc(consumeItem._type);
				consumeItem._detailDesc = consumeItem._desc;
				consumeItem._can_use = false;
				break;
		}

		// Runs after the switch for every type, so even a type without a case gets an icon name
		// and a display name, each empty when the lookup does not list it.
		consumeItem._iconName = ConsumeItemGenerator.GetConsumeItemIconName (consumeItem._type);
		
		consumeItem._descname = ConsumeItemGenerator.GetConsumeItemName (consumeItem._type);
	}
}
