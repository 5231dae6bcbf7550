/*
 * Exercises the map controller through whole scenes: each test calls Scene.Build, then moves time
 * with EngineHost.Step (frames) or EngineHost.Run (seconds) before reading the HUD, DataControl
 * and the objects spawned under the map. Most tests call Boot first so the saved floor has loaded.
 * They then act through MapControl (ladders, drops, traps, buffs, chests) and check the outcome.
 * The table tests skip Boot and set the map index, map type and play-through count directly, so
 * only the lookups run. The helpers read the MapControl, DataControl and HuFuManager singletons,
 * so they are only valid after Scene.Build.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests {
	/// <summary>
	/// A getter, not a cached field, so it always returns the instance made by the latest
	/// Scene.Build.
	/// </summary>
	static MapControl Map { get { return MapControl.Instance; } }

	/// <summary>
	/// Seeding Random before the load keeps tile rolls and spawned enemies the same on every run,
	/// so the exact counts and positions asserted below stay stable.
	/// </summary>
	static void Boot() {
		Random.InitState(3);
		// Two seconds of engine time is the wait these tests use for a floor load to finish; the
		// ladder and death tests use the same wait after each move.
		EngineHost.Run(2);
	}

	static TileControl Tile(eTileType type) {
		// Uses First, so if the current floor has no tile of the asked type this throws
		// InvalidOperationException instead of returning null.
		return Map._cur_map.GetComponentsInChildren<TileControl>().First(t => t._type == type);
	}

	static float DrawAlpha() {
		// Alpha of the player's drawn widget; the battle and invisibility tests read it to see the
		// player fade out and back to 1.
		return Map._map_player_draw.GetComponent<UIWidget>().alpha;
	}

	static CharControl Hero(int i) {
		return DataControl.Instance._heros[i];
	}

	static void GiveCharm(HuFu.HuFuType type, float value, int slot) {
		bool added;
		// Places the charm directly into the given slot; the added flag is thrown away, so a test
		// that needs to know whether it went in must look at the slot.
		HuFuManager.Instance.AddHuFu(new HuFu { _type = type, _value = value }, 0, slot, out added, false, false);
	}

	/// <summary>
	/// Each row gives a saved floor index, the label expected in the HUD, and a tile type expected
	/// at grid (1,1), which tells the two floor layouts apart.
	/// </summary>
	[Theory]
	[InlineData(0, "Mossy Cellars Floor 1", eTileType.Normal)]
	[InlineData(1, "Mossy Cellars Floor 2", eTileType.LadderUp)]
	public void Start_LoadsSavedFloorWithHud(int saved, string label, eTileType onlyHere) {
		Scene.Build();
		// Set before Boot, so the first load reads this saved index rather than the default.
		DataControl.Instance.SetCurMapIndex(saved);
		Boot();
		Assert.Equal(label, UIControl.Instance._map_info.text);
		Assert.Equal("1", UIControl.Instance._enemy_count.text);
		Assert.Equal("Music/back0", SoundManager.Instance._music.clip.name);
		// After the two-second boot the loading mask must be fully faded out, at alpha 0.
		Assert.Equal(0, UIControl.Instance._mask.GetComponent<UIWidget>().alpha);
		Assert.Contains(Map._cur_map.GetComponentsInChildren<TileControl>(), t => t._type == onlyHere && t._tile_pos == new Vector2(1, 1));
	}

	[Fact]
	public void Ladders_GoDownAndUp_RefillOnlyOnNewDeepestFloor_BossFloorClosedUntilBossDies() {
		Scene.Build();
		Boot();
		// A charm, low HP and a pet are set before the first descent, so the refill (10 HP up to
		// 22) and the pet exp (10) can be seen on reaching a new deepest floor.
		GiveCharm(HuFu.HuFuType.HuiFuYaoJi, 10, 0);
		Hero(0).SetHp(10);
		Pet pet = Given.CurPet(1, 1, PetSkill.SkillType.HaoZhan);
		// In these layouts (300,100) is on the down ladder and (100,100) on the up ladder; two
		// seconds later the new floor has loaded.
		Given.PlayerAt(300, 100);
		EngineHost.Run(2);
		Assert.Equal("Mossy Cellars Floor 2", UIControl.Instance._map_info.text);
		Assert.Equal(1, DataControl.Instance._reached_map_index);
		Assert.Equal(22, Hero(0)._charState._hp);
		Assert.Equal(10, pet.Exp);
		Given.PlayerAt(100, 100);
		EngineHost.Run(2);
		Assert.Equal("Mossy Cellars Floor 1", UIControl.Instance._map_info.text);
		// Climbing up places the player at x 300, the down ladder of the floor above.
		Assert.Equal(new Vector3(300, 0, 0), Map._player.localPosition);
		// Going down to floor 2 again is not a new depth (the reached index is already 1), so HP
		// stays 22 and pet exp stays 10: the refill only happens when the reached index grows.
		Given.PlayerAt(300, 100);
		EngineHost.Run(2);
		Assert.Equal(1, DataControl.Instance.GetCurMapIndex());
		Assert.Equal(22, Hero(0)._charState._hp);
		Assert.Equal(10, pet.Exp);

		// Floors 3 and 4, then floor 5's boss keeps the way down closed, even on the ladder.
		for (int i = 0; i < 4; i++) {
			Given.PlayerAt(300, 100);
			EngineHost.Run(2);
		}
		UISprite ladder = Tile(eTileType.LadderDown).GetComponent<UISprite>();
		Assert.Equal("Mossy Cellars Floor 5", UIControl.Instance._map_info.text);
		Assert.False(Map._can_go_down);
		Assert.Equal("ladder_downlocked", ladder.spriteName);
		// The player leaves the ladder before the boss dies, so the unlock can be checked alone,
		// without a descent in the same frame.
		Given.PlayerAt(0, 0);
		Map.RemoveEnemy(Map._map_enemys[0]);
		// One frame is enough for the locked ladder sprite to switch to the open one.
		EngineHost.Step(1);
		Assert.Equal("ladder_down", ladder.spriteName);
		Given.PlayerAt(300, 100);
		EngineHost.Run(2);
		Assert.Equal("Mossy Cellars Floor 6", UIControl.Instance._map_info.text);
	}

	[Fact]
	public void BossFloor_BossRecordedDeadOpensAtLoad() {
		Scene.Build();
		DataControl.Instance.SetCurMapIndex(4);
		// Recording e_4_0 as dead before Boot stands for a boss killed earlier: the floor then
		// loads with zero enemies and the down ladder already open.
		DataControl.Instance._dead_enemys.Add("e_4_0");
		Boot();
		Assert.True(Map._can_go_down);
		Assert.Equal("0", UIControl.Instance._enemy_count.text);
		Assert.Equal("ladder_down", Tile(eTileType.LadderDown).GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void HongLian_FenceUntilClearedProgressAndNextFloor() {
		Scene.Build();
		Boot();
		// Switches to the Red Lotus map type; three seconds are allowed for that load.
		Map.GoToHongLian();
		EngineHost.Run(3);
		Assert.Equal("Red Lotus Floor 1", UIControl.Instance._map_info.text);
		ZhaLanAppare fence = Map._cur_map._map_item_parent.GetComponentInChildren<ZhaLanAppare>();
		// The fence sits at scale y 1.01 while the floor's enemy lives and drops to 0.01 once it
		// is removed, compared to three decimals; while it stands the way up is closed.
		Assert.Equal(1.01f, fence.transform.localScale.y, 3);
		Assert.False(Map._can_go_up);
		Map.RemoveEnemy(Map._map_enemys[0]);
		EngineHost.Run(1);
		// Clearing one Red Lotus floor adds one step of reward progress, from 0 to 1.
		Assert.Equal(1, DataControl.Instance.GetHongLianRewardProgress());
		Assert.Equal(0.01f, fence.transform.localScale.y, 3);
		// On this map type (100,100) leads onward to Red Lotus floor 2, index 1, instead of back
		// up.
		Given.PlayerAt(100, 100);
		EngineHost.Run(2);
		Assert.Equal("Red Lotus Floor 2", UIControl.Instance._map_info.text);
		Assert.Equal(1, DataControl.Instance.GetCurHongLianMapIndex());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HongLian_LastFloorHasNoFenceAndEndsTheRun(bool deadAtLoad) {
		// Index 15 is treated here as the last Red Lotus floor: no fence is spawned, and the
		// run-over panel shows at once if h_15_0 is already dead at load, or within 0.6 s after
		// the last enemy is removed.
		Scene.Build();
		DataControl.Instance.SetCurrentMapType(eMapType.HongLian);
		DataControl.Instance.SetCurHongLianMapIndex(15);
		if (deadAtLoad) {
			DataControl.Instance._dead_enemys.Add("h_15_0");
		}
		Boot();
		Assert.Null(Map._cur_map._map_item_parent.GetComponentInChildren<ZhaLanAppare>());
		Assert.Equal(deadAtLoad, UIControl.Instance._honglian_over_panel.activeSelf);
		if (!deadAtLoad) {
			Map.RemoveEnemy(Map._map_enemys[0]);
			EngineHost.Run(0.6f);
			Assert.True(UIControl.Instance._honglian_over_panel.activeSelf);
		}
	}

	[Fact]
	public void PlayerDead_GoesBackToFirstFloorOfTheTen() {
		// Index 13 is floor 14; dying sends the player to the first floor of its block of ten, so
		// 13 goes to 10 (floor 11), while the reached index stays 13.
		Scene.Build();
		DataControl.Instance.SetCurMapIndex(13);
		Boot();
		Assert.Equal("Goblin Warrens Floor 14", UIControl.Instance._map_info.text);
		Map.PlayerDead();
		EngineHost.Run(2);
		Assert.Equal(10, DataControl.Instance.GetCurMapIndex());
		Assert.Equal("Goblin Warrens Floor 11", UIControl.Instance._map_info.text);
		Assert.Equal(13, DataControl.Instance._reached_map_index);
	}

	[Fact]
	public void ResetPoint_RefusesWhileEnemiesLive_ElseForgetsFloorAndReloads() {
		Scene.Build();
		Boot();
		MapData first = Map._cur_map;
		// With the floor's enemy still alive the reset point shows a tip and keeps the very same
		// MapData instance.
		Map.OnMeetResetPoint();
		EngineHost.Run(2);
		Assert.Equal("Clear this floor first", Utils.Instance._tip_label.text);
		Assert.Same(first, Map._cur_map);
		// Both e_0_0 and e_1_0 are marked dead, so the reset can be seen to forget only the
		// current floor's record: afterwards just e_1_0 is left.
		DataControl.Instance._dead_enemys.UnionWith(new[] { "e_0_0", "e_1_0" });
		Map.RemoveEnemy(Map._map_enemys[0]);
		Map.OnMeetResetPoint();
		Assert.Equal(new[] { "e_1_0" }, DataControl.Instance._dead_enemys.ToArray());
		EngineHost.Run(2);
		// A different MapData instance shows the floor was rebuilt, and its enemy count is back to
		// 1.
		Assert.NotSame(first, Map._cur_map);
		Assert.Equal("1", UIControl.Instance._enemy_count.text);
	}

	[Fact]
	public void EnemyScaling_FirstFloorValuesAndTransportTargets() {
		Scene.Build();
		Boot();
		// First floor of the first play-through: enemy level 1, difficulty 0.31 (to four places)
		// and no reduce time.
		Assert.Equal(1, Map.GetEnemyLevel());
		Assert.Equal(0.31f, Map.GetEnemyDifficult(), 4);
		Assert.Equal(0, Map.GetEnemyReduceTime());
		// Red Lotus chest equipment levels run from 25 at index 0 to 90 at index 17; indexes
		// outside 0..17, such as 18 and -1, give level 1.
		Assert.Equal(25, Map.GetHonglianChestEquipLevel(0));
		Assert.Equal(90, Map.GetHonglianChestEquipLevel(17));
		Assert.Equal(1, Map.GetHonglianChestEquipLevel(18));
		Assert.Equal(1, Map.GetHonglianChestEquipLevel(-1));
		// Only the first of the six transport targets is active on a fresh game.
		Assert.Equal(new[] { true, false, false, false, false, false }, Map._transport_targets.Select(t => t.gameObject.activeSelf).ToArray());
	}

	/// <summary>
	/// Each row is the reached index, whether e_49_39 is dead, and the expected on/off string of
	/// the six targets: one more target per ten floors, so 10 gives 110000 and 20 gives 111000; 49
	/// gives five unless e_49_39 is dead, which opens the sixth as reaching 50 does.
	/// </summary>
	[Theory]
	[InlineData(10, false, "110000")]
	[InlineData(20, false, "111000")]
	[InlineData(49, false, "111110")]
	[InlineData(49, true, "111111")]
	[InlineData(50, false, "111111")]
	public void TransportTargets_OnePerTenFloors_AndTheE49Exception(int reached, bool e49dead, string shown) {
		Scene.Build();
		DataControl.Instance._reached_map_index = reached;
		if (e49dead) {
			DataControl.Instance._dead_enemys.Add("e_49_39");
		}
		// No Boot here; one frame lets the targets refresh from the reached index and the dead
		// list.
		EngineHost.Step(1);
		Assert.Equal(shown, string.Concat(Map._transport_targets.Select(t => t.gameObject.activeSelf ? "1" : "0")));
	}

	/// <summary>
	/// Rows are floor index, play-through count, then the expected enemy level, difficulty and
	/// reduce time; e.g. index 50 gives level 41 and no reduce time on play-through 0, but level 61
	/// and 20 on play-through 1.
	/// </summary>
	[Theory]
	[InlineData(0, 0, 1, 0.31f, 0)]
	[InlineData(2, 1, 41, 0.87f, 20)]
	[InlineData(10, 1, 45, 1.25f, 20)]
	[InlineData(30, 2, 74, 2.86f, 50)]
	[InlineData(49, 1, 60, 2.09f, 20)]
	[InlineData(50, 0, 41, 0.90f, 0)]
	[InlineData(50, 1, 61, 1.70f, 20)]
	[InlineData(59, 2, 90, 3.29f, 50)]
	public void EnemyTables_PerPlaythrough(int index, int zhoumu, int level, float difficult, float reduce) {
		Scene.Build();
		// Fields are set directly, with no map loaded, so only the lookup tables are exercised.
		Map._cur_map_index = index;
		DataControl.Instance._zhoumu = zhoumu;
		Assert.Equal(level, Map.GetEnemyLevel());
		Assert.Equal(difficult, Map.GetEnemyDifficult(), 4);
		Assert.Equal(reduce, Map.GetEnemyReduceTime());
	}

	/// <summary>
	/// Red Lotus rows, all on play-through 2, keyed by the Red Lotus index: level moves in bands,
	/// 40 at index 3, 53 at 4, 60 at 6, 73 at 7 and 80 at 15.
	/// </summary>
	[Theory]
	[InlineData(3, 40, 1.1f, 0)]
	[InlineData(4, 53, 1.8f, 20)]
	[InlineData(6, 60, 2.1f, 20)]
	[InlineData(7, 73, 2.8f, 50)]
	[InlineData(15, 80, 4.3f, 50)]
	public void EnemyTables_HongLianBands(int index, int level, float difficult, float reduce) {
		Scene.Build();
		// The map type field is set directly so the Red Lotus tables are read instead of the
		// normal ones.
		Map._cur_map_type = eMapType.HongLian;
		Map._cur_honglian_map_index = index;
		DataControl.Instance._zhoumu = 2;
		Assert.Equal(level, Map.GetEnemyLevel());
		Assert.Equal(difficult, Map.GetEnemyDifficult(), 4);
		Assert.Equal(reduce, Map.GetEnemyReduceTime());
	}

	[Fact]
	public void Enemies_CountFadesAndFindByDistance() {
		Scene.Build();
		Boot();
		MapEnemyControl enemy = Map._map_enemys[0];
		// Battle start fades the enemy and the player sprite to alpha 0 within 0.6 s; battle end
		// brings both back to 1 within 0.6 s.
		Map.BattleBegin();
		EngineHost.Run(0.6f);
		Assert.Equal(0, enemy.GetComponent<UIWidget>().alpha);
		Assert.Equal(0, DrawAlpha());
		Map.BattleEnd();
		EngineHost.Run(0.6f);
		Assert.Equal(1, enemy.GetComponent<UIWidget>().alpha);
		Assert.Equal(1, DrawAlpha());
		// FindEnemys takes a distance: the first floor's enemy lies between 141 and 142 units
		// away, so 142 finds it and 141 finds nothing.
		Assert.Equal(new[] { enemy }, Map.FindEnemys(142));
		Assert.Empty(Map.FindEnemys(141));
		Map.RemoveEnemy(enemy);
		Assert.Equal("0", UIControl.Instance._enemy_count.text);
		// Once removed, the enemy is not found at any range, and the HUD count reads 0.
		Assert.Empty(Map.FindEnemys(1000));
	}

	[Fact]
	public void Drops_CreditedAndFlyAway() {
		Scene.Build();
		Boot();
		// Bread and exp books are credited to DataControl at once; the potion becomes an HP/MP
		// pickup on the map with a delay effect of 1.
		Map.DropBreadToMap(3, null);
		Map.DropExpBookToMap(2, null);
		Map.DropAdItemToMap();
		Map.DropPotionToMap(null);
		Assert.Equal(3, DataControl.Instance._bread);
		Assert.Equal(2, DataControl.Instance._exp_book);
		ItemDropControl[] drops = Map.GetComponentsInChildren<ItemDropControl>();
		// Icon names are sorted so the check does not depend on the order the drops were spawned.
		Assert.Equal(new[] { "Items/ad", "Items/bread", "Items/exp_book" }, drops.Select(d => d._icon.mainTexture.name).OrderBy(n => n));
		MapHpMpControl potion = Map._map_parent.GetComponentInChildren<MapHpMpControl>();
		Assert.Equal(1, potion._delay_effect);
		// The flying drop icons still exist after 0.9 s and are destroyed by 1.6 s; destroyed
		// Unity objects compare equal to null, which both checks rely on.
		EngineHost.Run(0.9f);
		Assert.All(drops, d => Assert.True(d != null));
		EngineHost.Run(0.7f);
		Assert.All(drops, d => Assert.True(d == null));
	}

	[Fact]
	public void RuneStones_SplitFortyFortyTwenty() {
		Scene.Build();
		Boot();
		// Reseeded after Boot so the 500 rolls do not depend on how many random numbers the load
		// used.
		Random.InitState(11);
		for (int i = 0; i < 500; i++) {
			Map.DropRandomRuneStoneToMap(2, null);
		}
		var runes = DataControl.Instance._runes;
		// Each call drops two stones, so 500 calls give 1000 in total, each with its own drop
		// icon; the 40/40/20 split is checked within 60 of the expected 400, 400 and 200.
		Assert.Equal(1000, runes.Values.Sum());
		Assert.InRange(runes[RuneStone.RuneType.Red], 340, 460);
		Assert.InRange(runes[RuneStone.RuneType.Yellow], 340, 460);
		Assert.InRange(runes[RuneStone.RuneType.Blue], 140, 260);
		Assert.Equal(1000, Map.GetComponentsInChildren<ItemDropControl>().Length);
	}

	[Fact]
	public void Charms_AutoEquipMergeOrStayOnMap() {
		Scene.Build();
		Boot();
		HuFuStateControl[] slots = HuFuManager.Instance._hufu_slots;
		HuFu first = new HuFu { _type = HuFu.HuFuType.HuiFuYaoJi, _star = 1 };
		// The first charm goes into empty slot 0 as the same object.
		Map.DropItemToMap(first, true, Vector3.zero);
		Assert.Same(first, slots[0].GetHuFu());
		// A second charm of the same type merges into it, raising its star from 1 to 2; it takes
		// no new slot and nothing is left on the map.
		Map.DropHuFuToMap(new HuFu { _type = HuFu.HuFuType.HuiFuYaoJi }, true, Vector3.zero);
		Assert.Equal(2, first._star);
		Assert.Null(slots[1].GetHuFu());
		Assert.Empty(Map._hufu_on_map);
		// Passed false, this charm is not equipped and stays on the map; the next one is passed
		// true but slots 1 and 2 are locked, so it stays on the map too, giving two.
		Map.DropHuFuToMap(new HuFu { _type = HuFu.HuFuType.MoFaGuoZhi }, false, Vector3.zero);
		slots[1]._locked = slots[2]._locked = true;
		Map.DropHuFuToMap(new HuFu { _type = HuFu.HuFuType.ShengMingLvYe }, true, Vector3.zero);
		Assert.Equal(2, Map._hufu_on_map.Count);
		Assert.Null(slots[1].GetHuFu());
		// Both leftover charms still exist after two seconds, as the two children of the drop
		// parent.
		EngineHost.Run(2);
		Assert.All(Map._hufu_on_map, d => Assert.True(d != null));
		Assert.Equal(2, Map._drop_thing_parent.childCount);
	}

	[Fact]
	public void Pets_AddedUntilListFullThenTip() {
		Scene.Build();
		Boot();
		// The first pet is accepted, becomes the current pet at index 0 and is saved to
		// DataControl.
		Assert.True(Map.DropPetToMap(Pet.GeneratePet(1), Vector3.zero));
		Assert.Equal(0, PetManager.Instance.GetCurPetIndex());
		Assert.Single(DataControl.Instance._pets);
		// Fills the list to PetManager.PET_MAX_COUNT (30, as the next checks show); one more drop
		// is then refused with a tip.
		while (PetManager.Instance.GetPetList().Count < PetManager.PET_MAX_COUNT) {
			PetManager.Instance.AddPetToList(Pet.GeneratePet(1));
		}
		Assert.False(Map.DropPetToMap(Pet.GeneratePet(2), Vector3.zero));
		Assert.Equal(30, PetManager.Instance.GetPetList().Count);
		Assert.Equal("You cannot keep any more pets", Utils.Instance._tip_label.text);
		EngineHost.Run(2);
		Assert.Equal(1, Map._drop_thing_parent.childCount);
	}

	[Fact]
	public void BagFull_EquipmentAndConsumablesStayOnMap() {
		Scene.Build();
		Boot();
		// With room in the bag, equipment goes straight into it and nothing stays on the map.
		Map.DropItemToMap(new Equipment(), false, Vector3.zero);
		Assert.Single(BagControl.Instance._items);
		Assert.Empty(Map._item_on_map);
		// The bag counts as full at 40 items: the next equipment and a FeiDao consumable both stay
		// on the map, and both still exist after two seconds.
		while (BagControl.Instance._items.Count < 40) {
			BagControl.Instance.AddItem(new Equipment());
		}
		Map.DropItemToMap(new Equipment(), false, Vector3.zero);
		Map.DropItemToMap(new ConsumeItem { _type = ConsumeItem.ConsumeItemType.FeiDao }, false, new Vector3(10, 10));
		Assert.Equal(2, Map._item_on_map.Count);
		EngineHost.Run(2);
		Assert.All(Map._item_on_map, d => Assert.True(d != null));
	}

	/// <summary>
	/// Each battle chest colour maps to its own chest type, and the colour's enum value indexes
	/// _battle_chests to pick the prefab.
	/// </summary>
	[Theory]
	[InlineData(eBattleChestType.Blue, MapChestControl.ChestType.BattleChestBlue)]
	[InlineData(eBattleChestType.Purple, MapChestControl.ChestType.BattleChestPurple)]
	[InlineData(eBattleChestType.Green, MapChestControl.ChestType.BattleChestGreen)]
	[InlineData(eBattleChestType.Yellow, MapChestControl.ChestType.BattleChestYellow)]
	public void BattleChests_DroppedWithTheirType(eBattleChestType type, MapChestControl.ChestType chestType) {
		Scene.Build();
		Boot();
		Map.DropBattleChestToMap(type, new Vector3(100, 200), 7);
		MapChestControl chest = Map._cur_map._map_item_parent.GetComponentInChildren<MapChestControl>();
		Assert.Equal(chestType, chest._chestType);
		Assert.Equal(7, chest._honglianLevel);
		// Instantiate names a copy after its prefab with (Clone) appended.
		Assert.Equal(Map._battle_chests[(int)type].name + "(Clone)", chest.name);
		EngineHost.Run(0.6f);
		// Within 0.6 s the chest settles 60 units below the drop point, (100,200) to (100,140), at
		// full alpha.
		Assert.Equal(new Vector3(100, 140, 0), chest.transform.localPosition);
		Assert.Equal(1, chest.GetComponent<UIWidget>().alpha);
	}

	[Fact]
	public void HongLianAndBigChests_TypeAndChestTip() {
		Scene.Build();
		Boot();
		// The Red Lotus chest is placed at the player's position (200,100), not at the zero point
		// passed in.
		Given.PlayerAt(200, 100);
		Map.DropHongLianChestToMap(Vector3.zero, 3);
		MapChestControl chest = Map._cur_map._map_item_parent.GetComponentInChildren<MapChestControl>();
		Assert.Equal(MapChestControl.ChestType.Honglian, chest._chestType);
		Assert.Equal(3, chest._honglianLevel);
		Assert.Equal(new Vector3(200, 100, 0), chest.transform.localPosition);
		// With this flag set, the big chest comes out as the equipment kind.
		UIControl.Instance._equip_or_item = true;
		Map.DropBigChestToMap(Vector3.zero);
		Assert.Contains(Map._cur_map._map_item_parent.GetComponentsInChildren<MapChestControl>(), c => c.name == "BigChestEquip(Clone)");
		// The chest tip is expected after moving to floor index 1 and waiting two seconds, showing
		// the equipment icon.
		Map.GoToMap(1);
		EngineHost.Run(2);
		Assert.True(UIControl.Instance._map_chest_tip_parent.GetComponentInChildren<MapChestTipControl>()._chest_equpment.activeSelf);
	}

	[Fact]
	public void Trap_FiresOncePerContact() {
		Scene.Build();
		Boot();
		// Only the third trap prefab is kept, so the generated trap is of a known kind with known
		// costs.
		Map._trap_objs = new GameObject[] { Map._trap_objs[2] };
		Map.GenerateTrap(new Vector3(300, 0));
		EngineHost.Step(1);
		Given.PlayerAt(300, 0);
		EngineHost.Run(1);
		// A fresh contact costs 6 HP and 3 MP from 120 and 60, and standing on the trap for a
		// whole second triggers it once: HP 114, MP 57.
		Assert.Equal(114, Hero(0)._charState._hp);
		Assert.Equal(57, Hero(0)._charState._mp);
		Given.PlayerAt(0, 0);
		EngineHost.Step(1);
		// Stepping away for a frame and back onto a nearby point counts as a new contact: 114 goes
		// to 108.
		Given.PlayerAt(310, 0);
		EngineHost.Step(1);
		Assert.Equal(108, Hero(0)._charState._hp);
	}

	[Fact]
	public void OnMeetTrap_FloorOfOne_SkipsLockedOffTeamDead_TiaoYueDodges() {
		Scene.Build();
		Boot();
		// Hero 0 is left at 2 HP; hero 1 is unlocked but off the team; hero 2 has a place but
		// stays locked; hero 3 is placed and unlocked but dead. Traps are expected to hit only
		// hero 0.
		Hero(0).SetHp(2);
		Hero(1)._charState._unlocked = true;
		Hero(2).SetPosition(1);
		Hero(3)._charState._unlocked = true;
		Hero(3).SetPosition(2);
		Hero(3).SetHp(0);
		Map.OnMeetTrap(eTrapType.CutMP);
		// CutMP leaves hero 0's HP at 2 and takes MP to 57.
		Assert.Equal(new float[] { 2, 57 }, new[] { Hero(0)._charState._hp, Hero(0)._charState._mp });
		Map.OnMeetTrap(eTrapType.CutHP);
		// CutHP cannot take HP below 1: hero 0 goes from 2 to 1, while the skipped heroes keep
		// 120, 120 and 0.
		Assert.Equal(new float[] { 1, 120, 120, 0 }, DataControl.Instance._heros.Select(h => h._charState._hp).ToArray());
		// With a TiaoYue pet the next trap misses, so hero 0's MP stays 57.
		Given.CurPet(20, 5, PetSkill.SkillType.TiaoYue);
		Map.OnMeetTrap(eTrapType.CutHPMP);
		Assert.Equal(57, Hero(0)._charState._mp);
	}

	[Fact]
	public void MapPotion_RestoresHpGivesPetExpAndQinHeBuffTime() {
		Scene.Build();
		Boot();
		// Only the first item prefab is kept, so the generated pickup is the HP potion this test
		// reads.
		Map._item_objs = new GameObject[] { Map._item_objs[0] };
		Map.GenerateItem(new Vector3(300, 0));
		Pet pet = Given.CurPet(1, 1, PetSkill.SkillType.QinHe);
		// A 30 s attack buff is started so the QinHe pet has a buff to lengthen; it ends near 40
		// s.
		MapBuffManager.Instance.GetBuff(eMapBuffType.AddAtk, false, 30);
		Hero(0).SetHp(50);
		EngineHost.Step(1);
		Given.PlayerAt(300, 0);
		EngineHost.Step(2);
		// The potion takes HP from 50 to 56, is then gone from the map, and gives the pet 5 exp.
		Assert.Equal(56, Hero(0)._charState._hp, 3);
		Assert.Null(Map._map_parent.GetComponentInChildren<MapHpMpControl>());
		Assert.Equal(5, pet.Exp);
		Assert.InRange(MapBuffManager.Instance.GetComponentInChildren<MapBuffControl>()._left_time, 39.8f, 40f);
	}

	[Fact]
	public void PotionBoosts_CharmZiYangAndPotionStatMultiply() {
		Scene.Build();
		Boot();
		GiveCharm(HuFu.HuFuType.ShengMingLvYe, 20, 0);
		GiveCharm(HuFu.HuFuType.ShengMingLvYe, 100, 1);
		Given.CurPet(1, 25, PetSkill.SkillType.ZiYang);
		foreach (CharControl hero in DataControl.Instance._heros) {
			hero.SetHp(10);
			hero.SetMp(10);
		}
		Hero(1)._charAttribute.Life_potion = 50;
		Hero(1)._charAttribute.Mana_potion = 50;
		Map.OnMeetMapItem(eMapItemType.Hp);
		Map.OnMeetMapItem(eMapItemType.Mp);
		// Hero 0 gets 9% of its 120 max HP and 60 max MP; hero 1, with potion stats of 50, gets
		// 13.5%, which is 9% times 1.5: 10 + 10.8 HP and 10 + 8.1 MP.
		Assert.Equal(10 + 120 * 0.09f, Hero(0)._charState._hp, 3);
		Assert.Equal(10 + 120 * 0.135f, Hero(1)._charState._hp, 3);
		Assert.Equal(10 + 60 * 0.09f, Hero(0)._charState._mp, 3);
		Assert.Equal(10 + 60 * 0.135f, Hero(1)._charState._mp, 3);
		// The floating text shows the shared percent, HP +9%, not hero 1's boosted value.
		Assert.Contains(Map._topui_all.GetComponentsInChildren<UILabel>(), l => l.text == "HP +9%");
	}

	[Fact]
	public void Buffs_MadeCountedExtendedAndInvisibilityEnds() {
		Scene.Build();
		Boot();
		MapBuffManager buffs = MapBuffManager.Instance;
		// Invisibility for 2 s uses icon 4 and, within 0.5 s, dims the player sprite to 0.2.
		buffs.GetBuff(eMapBuffType.Invisible, false, 2);
		MapBuffControl buff = buffs._buff_parent.GetComponentInChildren<MapBuffControl>();
		Assert.Equal(eMapBuffType.Invisible, buff._type);
		Assert.Same(buffs._mapbuff_icons[4], buff._icon.mainTexture);
		EngineHost.Run(0.5f);
		Assert.Equal(0.2f, DrawAlpha(), 3);
		// With 1.5 s left the label reads 0:01: whole seconds, rounded down.
		Assert.Equal("0:01", buff._left_time_label.text);
		// Adding with true extends the running buff by 1 s, 1.5 to 2.5, instead of making a second
		// one.
		buffs.GetBuff(eMapBuffType.Invisible, true, 1);
		Assert.Equal(2.5f, buff._left_time, 2);
		Assert.Single(buffs._buff_parent.GetComponentsInChildren<MapBuffControl>());
		// After 2.4 s it still exists with about 0.1 s left; 0.4 s later it is destroyed and the
		// player sprite is back at alpha 1.
		EngineHost.Run(2.4f);
		Assert.True(buff != null);
		EngineHost.Run(0.4f);
		Assert.True(buff == null);
		Assert.False(buffs.HasBuff(eMapBuffType.Invisible));
		Assert.Equal(1, DrawAlpha());
	}

	[Fact]
	public void BuffRefresh_ResetNeverShortens_AddUsesDefault_AddTimeCapped() {
		Scene.Build();
		MapBuffManager buffs = MapBuffManager.Instance;
		// No Boot: the default duration for the attack buff is set directly, and 125 s shows as
		// 2:05.
		buffs._mapbuff_durations[0] = 125;
		buffs.GetBuff(eMapBuffType.AddAtk, false, 0);
		MapBuffControl buff = buffs._buff_parent.GetComponentInChildren<MapBuffControl>();
		Assert.Equal("2:05", buff._left_time_label.text);
		buff._left_time = 200;
		// A refresh with false never shortens the buff: 200 stays 200, while 10 is raised to the
		// default 125.
		buffs.GetBuff(eMapBuffType.AddAtk, false, 0);
		Assert.Equal(200, buff._left_time);
		buff._left_time = 10;
		buffs.GetBuff(eMapBuffType.AddAtk, false, 0);
		Assert.Equal(125, buff._left_time);
		// Adding with true stacks the default on top: 125 + 125 = 250.
		buffs.GetBuff(eMapBuffType.AddAtk, true, 0);
		Assert.Equal(250, buff._left_time);
		// Adding 100 would give 350, but the cap of 300 holds it at 300.
		buffs.AddBuffTime(100, 300);
		Assert.Equal(300, buff._left_time);
	}

	[Fact]
	public void ShowTrapBuff_RaisesTrapsToHalfAndExpires() {
		Scene.Build();
		Boot();
		Map.GenerateTrap(new Vector3(300, 0));
		EngineHost.Step(1);
		UITexture trap = Map._map_parent.GetComponentInChildren<MapTrapControl>()._trap_base;
		// Traps sit at alpha 0.1; the ShowTrap buff raises them to 0.5 until it expires after its
		// 1 s, which also removes its icon.
		Assert.Equal(0.1f, trap.alpha);
		MapBuffManager.Instance.GetBuff(eMapBuffType.ShowTrap, false, 1);
		Assert.Equal(0.5f, trap.alpha);
		EngineHost.Run(1.1f);
		Assert.False(MapBuffManager.Instance.HasBuff(eMapBuffType.ShowTrap));
		Assert.Null(MapBuffManager.Instance._buff_parent.GetComponentInChildren<MapBuffControl>());
		Assert.Equal(0.1f, trap.alpha);
	}

	[Fact]
	public void Tiles_DepthWallSizeGridAndHidingFarSprites() {
		Scene.Build();
		// Two sprites are added to the map prefab before Boot, one default size and one 500 wide,
		// to see which get hidden by distance.
		Transform items = ((GameObject)Resources.Load("Map/Map1")).GetComponent<MapData>()._map_item_parent.transform;
		Scene.Add<UISprite>("Deco", items);
		Scene.Add<UISprite>("Big", items).width = 500;
		Boot();
		TileGrid grid = Map._cur_map.GetComponentInChildren<TileGrid>();
		UISprite wall = grid.GetTile(new Vector2(2, 1)).GetComponent<UISprite>();
		// (4,0) has no tile in this layout, so GetTile gives null.
		Assert.Null(grid.GetTile(new Vector2(4, 0)));
		Assert.Equal(new[] { 102, 135, 4901 }, new[] { wall.width, wall.height, wall.depth });
		Assert.Equal(4000, grid.GetTile(new Vector2(0, 0)).GetComponent<UISprite>().depth);
		Assert.Equal(3911, grid.GetTile(new Vector2(3, 1)).GetComponent<UISprite>().depth);
		UISprite near = grid.GetTile(new Vector2(3, 0)).GetComponent<UISprite>();
		UISprite far = grid.GetTile(new Vector2(0, 0)).GetComponent<UISprite>();
		UISprite deco = Map._cur_map.GetComponentsInChildren<UISprite>().First(s => s.name == "Deco");
		UISprite big = Map._cur_map.GetComponentsInChildren<UISprite>().First(s => s.name == "Big");
		// With the player 1000 units away, far tiles are hidden on the next frame while near ones
		// stay, and decorations are hidden only after another 0.5 s; the 500-wide sprite stays
		// shown.
		Given.PlayerAt(1000, 0);
		EngineHost.Step(1);
		Assert.False(far.enabled);
		Assert.True(near.enabled);
		Assert.True(deco.enabled);
		EngineHost.Run(0.5f);
		Assert.False(deco.enabled);
		Assert.True(big.enabled);
		// Coming back shows the tiles on the next frame and the decorations again after 0.5 s.
		Given.PlayerAt(0, 0);
		EngineHost.Step(1);
		Assert.True(far.enabled);
		EngineHost.Run(0.5f);
		Assert.True(deco.enabled);
	}

	/// <summary>
	/// Sets the trap percent, reloads map index 0 of the given type, and returns counts of traps,
	/// HP/MP pickups and buff points under the map parent, in that order.
	/// </summary>
	static int[] LoadRolled(eMapType type, float percent) {
		TestBed.Instance._trap_count_percent = percent;
		Map.StartCoroutine(Map.LoadMap(0, true, type));
		EngineHost.Run(2);
		Transform p = Map._map_parent;
		return new[] { p.GetComponentsInChildren<MapTrapControl>().Length, p.GetComponentsInChildren<MapHpMpControl>().Length,
			p.GetComponentsInChildren<UITexture>().Count(t => t.name == "BuffPoint(Clone)") };
	}

	[Fact]
	public void TileRolls_TrapFirstItemOnlyOnMuRunYuNiaoBuffLast() {
		Scene.Build();
		// A layout of ten rows of ten N gives exactly 100 tiles to roll.
		EngineHost.RegisterResource("Map/Map1", Scene.MakeMap("Big", Enumerable.Repeat("NNNNNNNNNN", 10).ToArray(), Vector2.zero));
		Boot();
		// At 10000 percent every tile rolls a trap first, leaving nothing for pickups or buff
		// points.
		Assert.Equal(new[] { 100, 0, 0 }, LoadRolled(eMapType.MuRunYuNiao, 10000));
		int[] normal = LoadRolled(eMapType.NormalMaps, 40);
		// At 40 percent a normal map rolls 60 to 95 traps of 100 and never a pickup.
		Assert.InRange(normal[0], 60, 95);
		Assert.Equal(0, normal[1]);
		int[] special = LoadRolled(eMapType.MuRunYuNiao, 40);
		// On MuRunYuNiao at least one pickup appears, within the tiles not taken by traps or buff
		// points.
		Assert.InRange(special[1], 1, 100 - special[0] - special[2]);
	}
}
