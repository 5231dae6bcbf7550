/*
 * Drives UI panels together with the data they read and write: the altar, team setup, hero HUD,
 * charm slots, pets and their list rows, consumables, the Red Lotus reward bar, map effects, the
 * big chest tip, loading tips and animated decorations. Each test calls Scene.Build, often seeds
 * Random so rolls repeat, and moves time with EngineHost.Step or Run before reading widget state.
 * Several tests also check what a panel writes back, such as gold, positions or saved pet JSON.
 * Helpers walk the player onto the altar, build a pet list row from plain widgets, and sort
 * consumable types into tiers for the altar reward tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using CT = ConsumeItem.ConsumeItemType;
using ST = PetSkill.SkillType;

public class PanelTests {
	/// <summary>
	/// Two seconds let the first floor load; the player then moves to (200,0), where the altar is
	/// in this layout, and one frame lets its panel open.
	/// </summary>
	static OpenJiTanControl WalkOntoAltar() {
		EngineHost.Run(2);
		Given.PlayerAt(200, 0);
		EngineHost.Step();
		return OpenJiTanControl.Instance;
	}

	/// <summary>
	/// Builds a pet row by hand with a texture, two labels, five star objects and the selected and
	/// chosen markers, since Setup and the click handlers write to these fields.
	/// </summary>
	static PetItemControl PetItem(Transform parent) {
		PetItemControl it = Scene.Add<PetItemControl>("PetItem", parent);
		it._draw = Scene.Add<UITexture>("Draw", it.transform);
		it._lv = Scene.Add<UILabel>("Lv", it.transform);
		it._name = Scene.Add<UILabel>("Name", it.transform);
		it._stars = Enumerable.Range(0, 5).Select(i => Scene.Make("Star", it.transform)).ToArray();
		it._selected = Scene.Make("Selected", it.transform);
		it._choosed = Scene.Make("Choosed", it.transform);
		return it;
	}

	/// <summary>
	/// Tiers 0 to 3 of consumable types; any type not named here counts as tier 3.
	/// </summary>
	static int Tier(CT t) {
		if (t == CT.AddHP) return 0;
		if (new[] { CT.AddMP, CT.AddHPMP, CT.YinShenDouPeng, CT.ChuanSongJuanZhou }.Contains(t)) return 1;
		if (new[] { CT.TiShenMuBei, CT.XingYunLiHe, CT.ZhenShiZhiTong, CT.HuPo }.Contains(t)) return 2;
		return 3;
	}

	[Fact]
	public void AltarShowsMaskedRewardsUnlocksAndGivesTheChosenOne() {
		Scene.Build();
		Random.InitState(1);
		Pet pet = Given.CurPet(2, 1, ST.HaoZhan, ST.FangBei);
		// 150 gold covers the 100 unlock price, leaving 50.
		DataControl.Instance._gold = 150;
		OpenJiTanControl jt = WalkOntoAltar();
		MapJiTanControl altar = MapControl.Instance._cur_map.GetComponentInChildren<MapJiTanControl>();
		Assert.True(jt.IsShowing());
		Assert.True(jt._locked_dlg.activeSelf);
		// Before unlocking, every reward is masked and named ????.
		Assert.All(jt._items, it => Assert.True(it._lock_mask.activeSelf && it._item_name.text == "????"));
		Assert.Equal("100", jt._unlock_price.text);

		jt.UnlockJiTan();
		Assert.Equal(50, DataControl.Instance._gold);
		Assert.False(jt._locked_dlg.activeSelf);
		for (int i = 0; i < 3; i++) {
			Assert.False(jt._items[i]._lock_mask.activeSelf);
			Assert.Equal(altar._random_items[i]._descname, jt._items[i]._item_name.text);
		}
		// Clicking an item only opens its detail panel; choosing is a separate call.
		jt._items[1].OnClickItem();
		Assert.True(SingleConsumeItemControl.Instance._panel.activeSelf);
		Assert.Equal(altar._random_items[1]._descname, SingleConsumeItemControl.Instance._name.text);

		// Choosing costs no more gold, puts the item in the bag, drops its icon within 80 units
		// either side of x 200, marks the altar opened and closes the panel.
		jt._items[0].OnChoose();
		Assert.Equal(50, DataControl.Instance._gold);
		Assert.Contains(altar._random_items[0], BagControl.Instance._items);
		float x = MapControl.Instance._drop_thing_parent.GetChild(0).localPosition.x;
		Assert.InRange(x, 120, 280);
		Assert.True(altar.IsOpened());
		Assert.True(DataControl.Instance.IsJiTanOpened(altar._index));
		Assert.False(jt.IsShowing());
		Assert.False(PlayerControl.Instance.IsShowingUI());
		// With the pet's two skills, taking a reward gives 2 pet exp and two 10 s buffs, attack
		// then defence, in that order.
		Assert.Equal(2, pet.Exp);
		MapBuffControl[] buffs = MapBuffManager.Instance._buff_parent.GetComponentsInChildren<MapBuffControl>();
		Assert.Equal(new[] { eMapBuffType.AddAtk, eMapBuffType.AddDef }, buffs.Select(b => b._type));
		Assert.All(buffs, b => Assert.Equal(10f, b._left_time));

		// Stepping off and back onto an opened altar does not show the panel again.
		Given.PlayerAt(0, 0);
		EngineHost.Step();
		Given.PlayerAt(200, 0);
		EngineHost.Step();
		Assert.False(jt.IsShowing());
	}

	[Fact]
	public void TeamPanelPlacesRemovesAndSwapsHeroes() {
		Scene.Build();
		List<CharControl> heros = DataControl.Instance._heros;
		// An extra unlocked hero at position -1 makes five heroes and so five list views.
		CharControl extra = new CharControl();
		extra._charState._unlocked = true;
		extra._charState._position = -1;
		heros.Add(extra);
		foreach (CharControl h in heros) h._charState._unlocked = true;
		// One frame lets the team panel build from the hero list; only hero 0 is placed, so slot 1
		// starts empty.
		EngineHost.Step();
		TeamSettingControl team = TeamSettingControl.Instance;
		Assert.False(team._slots[1]._hero_draw.gameObject.activeSelf);
		HeroSelectControl[] views = team._hero_list_parent.GetComponentsInChildren<HeroSelectControl>();
		Assert.Equal(5, views.Length);
		Assert.Same(heros[0], team._slots[0].GetHero());

		// A locked hero opens the detail view and is not placed.
		heros[2]._charState._unlocked = false;
		// A locked hero opens the detail view instead of being placed.
		views[2].OnClickSelect();
		Assert.True(TeamInfoControl.Instance._panel.activeSelf);
		Assert.Equal(-1, heros[2]._charState._position);
		Assert.False(team._slots[1].ExistHero());
		heros[2]._charState._unlocked = true;

		// Clicking an unlocked hero that is off the team puts it in the first free slot, 1;
		// clicking it again takes it out and shows the slot empty.
		views[2].OnClickSelect();
		Assert.Equal(1, heros[2]._charState._position);
		Assert.Same(heros[2], team._slots[1].GetHero());
		Assert.True(views[2]._inbattle.activeSelf);
		views[2].OnClickSelect();
		Assert.Equal(-1, heros[2]._charState._position);
		Assert.True(team._slots[1]._empty_show.activeSelf);
		Assert.False(views[2]._inbattle.activeSelf);

		// Heroes 1 to 3 fill slots 1 to 3; the fifth click, on the extra hero, finds no free slot
		// and only shows the failure tip.
		views[1].OnClickSelect();
		views[2].OnClickSelect();
		views[3].OnClickSelect();
		views[4].OnClickSelect();
		Assert.Equal(Localization.Get("tip_failed_shangzhen"), Utils.Instance._tip_label.text);
		Assert.Equal(-1, extra._charState._position);

		// Clicking a filled slot removes its hero and sets its position to -1.
		team._slots[3].OnClickHeroPos();
		Assert.Equal(-1, heros[3]._charState._position);
		Assert.False(team._slots[3].ExistHero());

		// Dragging slot 0's hero onto slot 1's background swaps both the slots and the stored
		// positions.
		HeroSelectDragDropItem drag = team._slots[0]._hero_draw.GetComponent<HeroSelectDragDropItem>();
		drag.HostStartDrag();
		drag.transform.localPosition = new Vector3(30, 40);
		drag.HostRelease(team._slots[1]._bg.gameObject);
		Assert.Same(heros[1], team._slots[0].GetHero());
		Assert.Same(heros[0], team._slots[1].GetHero());
		Assert.Equal(0, heros[1]._charState._position);
		Assert.Equal(1, heros[0]._charState._position);

		// Released over nothing, the drag snaps back to zero within 0.3 s and the team stays as it
		// was.
		drag.HostStartDrag();
		drag.transform.localPosition = new Vector3(30, 40);
		drag.HostRelease(null);
		EngineHost.Run(0.3f);
		Assert.Equal(Vector3.zero, drag.transform.localPosition);
		Assert.Same(heros[1], team._slots[0].GetHero());
	}

	[Fact]
	public void HeroHudShowsBarsTheExpSweepAndTheSkillHint() {
		Scene.Build();
		CharControl hero = DataControl.Instance._heros[0];
		HeroStateControl hud = UIControl.Instance._hero_states[0];
		EngineHost.Step();
		Assert.Same(hero._head_icon, hud._hero_icon.mainTexture);
		// The second HUD entry is hidden, as only one hero is on the team.
		Assert.False(UIControl.Instance._hero_states[1].gameObject.activeSelf);
		// A quarter of max HP gives a bar scale of 0.25, and one skill point shows the hint at
		// full scale.
		hero.SetHp(hero.HPMax() / 4);
		hero._charState._exp = 50;
		hero._charState._skill_point = 1;
		UIControl.Instance.SetupHeroState();
		Assert.Equal(0.25f, hud._hp_progress.transform.localScale.x, 3);
		Assert.Same(hud._tex2d_mana, hud._mp_progress.mainTexture);
		Assert.Equal(Vector3.one, hud._upgrade_skill_tip.localScale);
		EngineHost.Run(0.6f);
		// Exp 50 sweeps the bar to 0.5 within 0.6 s.
		Assert.Equal(0.5f, hud._exp_progress.transform.localScale.x, 3);

		// A lower percent means a level-up: the bar first fills, then grows from empty.
		hero._charState._exp = 20;
		hero._charState._skill_point = 0;
		// A mana shield of 0.5 swaps the MP bar to _tex2d_hudu.
		hero._charAttribute.Mana_shield = 0.5f;
		UIControl.Instance.SetupHeroState();
		// Twelve frames in, the bar is above 0.9 on its way to full; 0.5 s later it rests at 0.2.
		EngineHost.Step(12);
		Assert.True(hud._exp_progress.transform.localScale.x > 0.9f);
		EngineHost.Run(0.5f);
		Assert.Equal(0.2f, hud._exp_progress.transform.localScale.x, 3);
		Assert.Same(hud._tex2d_hudu, hud._mp_progress.mainTexture);
		// With no skill points the hint shrinks to 0.001.
		Assert.Equal(0.001f, hud._upgrade_skill_tip.localScale.x);

		hud.OnClickHeroIcon();
		Assert.True(TeamInfoControl.Instance._panel.activeSelf);
		Assert.Equal(hero.GetName(), TeamInfoControl.Instance._name.text);
	}

	[Fact]
	public void CharmSlotShowsItsCharmAfterTheDelayAndOpensItsPanel() {
		Scene.Build();
		HuFuManager mgr = HuFuManager.Instance;
		// Slot 0 is active, slot 1 a spare and slot 3 locked; the locked slot shows the lock
		// texture at half alpha.
		HuFuStateControl active = mgr._hufu_slots[0], spare = mgr._hufu_slots[1], locked = mgr._hufu_slots[3];
		EngineHost.Step();
		Assert.Same(locked._lock_tex, locked._hufu_texture.mainTexture);
		Assert.Equal(0.5f, locked._bg.alpha);
		Assert.Equal(1f, spare._bg.alpha);
		CharControl hero = DataControl.Instance._heros[0];
		hero._charState._level = 5;
		HuFu charm = new HuFu { _type = HuFu.HuFuType.MoFaGuoZhi, _star = 3, _iconName = "hufu_2", _descname = "Mana" };
		bool added;
		// Slot -1 lets the manager choose, and it returns 0, the slot used; Life reads 200 at
		// once, but the icon only appears after about a second.
		Assert.Equal(0, mgr.AddHuFu(charm, 1f, -1, out added, false, false));
		Assert.Equal(200, hero._charAttribute.Life);
		Assert.Null(active._hufu_texture.mainTexture);
		EngineHost.Run(1.1f);
		Assert.Equal("HuFu/hufu_2", active._hufu_texture.mainTexture.name);
		// Star 3 lights the first three of five star objects.
		Assert.Equal(new[] { true, true, true, false, false }, active._stars.Select(s => s.activeSelf));

		// An empty slot ignores the click: no panel and no selection.
		spare.OnClicked();
		Assert.False(SingleHuFuControl.Instance._panel.activeSelf);
		Assert.False(spare.IsSelected());
		active.OnClicked();
		Assert.True(SingleHuFuControl.Instance._panel.activeSelf);
		Assert.Equal("Mana", SingleHuFuControl.Instance._name.text);
		Assert.True(active.IsSelected());
		// Once slot 1 holds a charm, clicking it moves the selection away from slot 0.
		mgr.AddHuFu(new HuFu { _star = 1 }, 0, 1, out added, false, false);
		spare.OnClicked();
		Assert.True(spare.IsSelected());
		Assert.False(active.IsSelected());

		// Material mode dims the icon to 0.5 and tints the background; turning it off restores
		// alpha 1 and white.
		spare.SetForMaterial(true);
		Assert.Equal(0.5f, spare._hufu_texture.alpha);
		Assert.Equal(new Color(0.9f, 0.5f, 0.5f), spare._bg.color);
		spare.SetForMaterial(false);
		Assert.Equal(1f, spare._hufu_texture.alpha);
		Assert.Equal(Color.white, spare._bg.color);
	}

	[Fact]
	public void PetRoundTripsLevelsChangesSkillsAndShowsInItsList() {
		Scene.Build();
		Random.InitState(3);
		Pet pet = Pet.GeneratePet(3);
		// SavePet then LoadPet must keep the skills with their stars, the level, star, icon and
		// texts.
		Pet back = Pet.LoadPet(Pet.SavePet(pet));
		// GeneratePet(3) gives four skills, each at star 3 as the loaded copy shows.
		Assert.Equal(4, pet.GetSkills().Count);
		Assert.Equal(pet.GetSkills().Keys, back.GetSkills().Keys);
		Assert.Equal(new[] { 3, 3, 3, 3 }, back.GetSkills().Values.Select(s => s.Star));
		Assert.Equal((pet.Level, pet.Star, pet._iconName, pet._descname, pet._detailDesc),
			(back.Level, back.Star, back._iconName, back._descname, back._detailDesc));
		// 130 exp reaches level 3 with 5 left over.
		Assert.True(pet.AddExp(130));
		Assert.Equal(3, pet.Level);
		Assert.Equal(5, pet.Exp);

		PetManager.Instance.AddPetToList(pet);
		// Once the pet is the current one in the list, skill changes are written through to
		// DataControl._pets, so the saved JSON is checked as well.
		PetManager.Instance.SetCurPet(0, false);
		List<ST> types = pet.GetSkills().Keys.ToList();
		// Takes the first skill type the pet lacks, so the replacement is always new; it keeps
		// index 1 in the skill order.
		ST fresh = System.Enum.GetValues<ST>().First(t => !types.Contains(t));
		pet.ReplaceSkill(types[1], fresh);
		types[1] = fresh;
		Assert.Equal(types, pet.GetSkills().Keys);
		Assert.Equal((int)fresh, (int)DataControl.Instance._pets[0]["skills"][1]["type"].n);
		// StarUpSkill returns the skill, now at star 4, and the saved JSON follows.
		Assert.Equal(4, pet.StarUpSkill(fresh).Star);
		Assert.Equal(4, (int)DataControl.Instance._pets[0]["skills"][1]["star"].n);

		Transform list = Scene.Make("PetList", null).transform;
		PetItemControl a = PetItem(list), b = PetItem(list);
		a.Setup(pet);
		b.Setup(back);
		Assert.Equal(pet._descname, a._name.text);
		Assert.Equal("Lv.3", a._lv.text);
		// Three of five stars lit for a star-3 pet.
		Assert.Equal(new[] { true, true, true, false, false }, a._stars.Select(s => s.activeSelf));
		b.SetSelected(true);
		// Clicking a row selects it, clears the other row's selection and opens the detail panel
		// for its pet.
		a.OnClicked();
		Assert.True(a._selected.activeSelf);
		Assert.False(b._selected.activeSelf);
		Assert.Equal(pet._descname, SinglePetControl.Instance._name.text);
		// Only one row stays chosen: marking b after a leaves just b chosen.
		a.SetChoosed(true);
		b.SetChoosed(true);
		Assert.False(a._choosed.activeSelf);
		Assert.True(b._choosed.activeSelf);
		// RefreshShow reads the pet again, so a level set directly shows as Lv.7.
		pet.Level = 7;
		a.RefreshShow();
		Assert.Equal("Lv.7", a._lv.text);
	}

	[Fact]
	public void ConsumablesRoundTripAndGetTheirTexts() {
		Scene.Build();
		Random.InitState(5);
		ConsumeItemGenerator gen = ConsumeItemGenerator.GetInstance();
		ConsumeItem gem = gen.GenerateByType(CT.GemRed2);
		gem._count = 3;
		// Saving with true adds an itemtype field, 2 here; with false the field is left out.
		JSONObject json = gen.Save(gem, true);
		Assert.Equal(2, (int)json["itemtype"].n);
		Assert.False(gen.Save(gem, false).HasField("itemtype"));
		ConsumeItem back = gen.Load(json);
		// The round trip keeps type and count, and the price, texts, icon and usable flag come
		// back from the type.
		Assert.Equal((CT.GemRed2, 3, 100, "Red Gem Lv.2", "GJCP_R_02_item", false),
			(back._type, back._count, back._price, back._descname, back._iconName, back._can_use));
		Assert.Equal("Weapon +20 Attack, armor +16 Attack, misc +10 Attack", back._detailDesc);

		// Quality 0 gives Cheese of type AddHP; quality 4 gives null.
		ConsumeItem cheese = gen.GeneratorByQuality(0);
		Assert.Equal((CT.AddHP, "Cheese", "ConsumeItem_addhp", "Restores Life by 50%", 20),
			(cheese._type, cheese._descname, cheese._iconName, cheese._detailDesc, cheese._price));
		Assert.Null(gen.GeneratorByQuality(4));
		// Thirty rolls: at level gap 0 the altar generator stays in tiers 0 and 1, and
		// GeneratorRandom(5) never gives HongLianChest or a later type.
		for (int i = 0; i < 30; i++) {
			Assert.InRange(Tier(gen.GeneratorByDeltaLevel(0)._type), 0, 1);
			ConsumeItem r = gen.GeneratorRandom(5);
			Assert.True(r._type < CT.HongLianChest && r._count == 1 && r._descname.Length > 0);
		}
		ConsumeItem knife = gen.GenerateByType(CT.FeiDao);
		Assert.Equal(("Throwing Knife", "Throws a sharp knife at an enemy", 100), (knife._descname, knife._desc, knife._price));
		ConsumeItem g3 = gen.GenerateGemByLevel(3);
		// Gem types come in groups of five levels, so a level-3 gem sits 2 after its colour's
		// level-1 type: (type - GemRed1) % 5 is 2.
		Assert.Equal(2, (g3._type - CT.GemRed1) % 5);
		Assert.Equal(200, g3._price);
	}

	[Fact]
	public void HongLianRewardShowsTheSavedLevelAndAddsProgress() {
		Scene.Build();
		DataControl.Instance.SetHongLianRewardLevel(2);
		// Level 2 with progress 5 shows bar scale 0.501; adding 3 keeps level 2 and gives progress
		// 8 and scale 0.8 after 0.5 s.
		DataControl.Instance.SetHongLianRewardProgress(5);
		UIControl.Instance.SetupHongLianChestTip();
		HongLianRewardControl reward = UIControl.Instance._honglian_reward;
		Assert.True(reward.gameObject.activeSelf);
		Assert.Equal("Lv.2", reward._chest_lv.text);
		Assert.Equal(0.501f, reward._progress_bar.transform.localScale.x, 3);
		UIControl.Instance.AddHongLianProgress(3);
		EngineHost.Run(0.5f);
		Assert.Equal(2, DataControl.Instance.GetHongLianRewardLevel());
		Assert.Equal(8, DataControl.Instance.GetHongLianRewardProgress());
		Assert.Equal(0.8f, reward._progress_bar.transform.localScale.x, 3);
	}

	[Fact]
	public void MapEffectsShowAndCreditGoldAndDiamonds() {
		Scene.Build();
		MapEffectControl fx = MapEffectControl.Instance;
		Transform player = MapControl.Instance._player;
		// The kill effect is a clone placed at the given point under the effect's map parent.
		fx.ShowMapKillEnemy(new Vector2(100, 200));
		Transform kill = fx._map_parent.GetChild(0);
		Assert.Equal(("KillEffect(Clone)", new Vector3(100, 200)), (kill.name, kill.localPosition));
		// Gold and diamonds are credited to DataControl, and all four calls show a label on the
		// player.
		fx.MapGetGold(50);
		fx.MapGetDiamond(7);
		fx.MapGetExp(30);
		fx.MapGetPetExp(4);
		Assert.Equal(50, DataControl.Instance._gold);
		Assert.Equal(7, DataControl.Instance._diamond);
		Assert.Equal(new[] { "+50", "+7", "+30", "+4" }, player.GetComponentsInChildren<UILabel>().Select(l => l.text));
		// Eight children under the player just after the calls; after 2.1 s only one is left.
		Assert.Equal(8, player.childCount);
		EngineHost.Run(2.1f);
		Assert.Equal(1, player.childCount);
	}

	[Fact]
	public void BigChestTipWaitsForTheDialogThenFliesToTheHud() {
		Scene.Build();
		Random.InitState(2);
		// Two seconds for the first floor to load before the big chest drops.
		EngineHost.Run(2);
		UIControl ui = UIControl.Instance;
		ui._equip_or_item = true;
		// The HUD point the tip flies to.
		ui._map_chest_pos.localPosition = new Vector3(384, 192);
		MapControl.Instance.DropBigChestToMap(Vector3.zero);
		// With the top UI shown, the tip waits at alpha 0 after the floor change.
		PlayerControl.Instance.ShowTopUI(true);
		MapControl.Instance.GoDown();
		EngineHost.Run(4);
		MapChestTipControl tip = ui._map_chest_tip_parent.GetComponentInChildren<MapChestTipControl>();
		Assert.True(tip._chest_equpment.activeSelf);
		Assert.False(tip._chest_hufu.activeSelf);
		Assert.Equal(Localization.Get("ui_getequipbox"), tip._chest_info.text);
		Assert.Equal(0f, tip.GetComponent<UIWidget>().alpha);

		// Hiding the top UI lets the tip fade in within 1.2 s, reach the HUD point 1.8 s later and
		// be destroyed 1.5 s after that.
		PlayerControl.Instance.ShowTopUI(false);
		EngineHost.Run(1.2f);
		Assert.Equal(1f, tip.GetComponent<UIWidget>().alpha);
		EngineHost.Run(1.8f);
		Assert.Equal(ui._map_chest_pos.position, tip._chest_equpment.transform.position);
		EngineHost.Run(1.5f);
		Assert.True(tip == null);
	}

	[Fact]
	public void LoadingTipsAreTheThirtyFiveLocalizedTips() {
		Scene.Build();
		Random.InitState(7);
		// The 35 localized tips; 400 draws with seed 7 must hit every one, and none may come back
		// as a raw key.
		HashSet<string> tips = Enumerable.Range(0, 35).Select(i => Localization.Get("loading_tip_" + i)).ToHashSet();
		HashSet<string> seen = Enumerable.Range(0, 400).Select(i => LoadingTipsManager.GetInstance().GetRadomTip()).ToHashSet();
		Assert.True(seen.SetEquals(tips));
		Assert.DoesNotContain(seen, t => t.StartsWith("loading_tip_"));
	}

	[Fact]
	public void DecorationsAnimateAndTheFenceAppearsAndHides() {
		Scene.Build();
		Random.InitState(4);
		EngineHost.Run(1);
		MapData map = MapControl.Instance._cur_map;
		Transform fan = map.GetComponentInChildren<AutoRotate>().transform;
		UITexture glow = map.GetComponentInChildren<RingFadeInOut>().GetComponentInChildren<UITexture>();
		Transform water = map.GetComponentInChildren<ShuiBoControl>().transform;
		// Over 500 frames this tracks the fan's angle, the glow's dips and largest scale, and the
		// water's leftmost x.
		float z = fan.localEulerAngles.z, x0 = water.localPosition.x, minX = x0, minAlpha = 1, maxScale = 1;
		int dips = 0;
		for (int i = 0; i < 500; i++) {
			EngineHost.Step();
			// A dip counts when alpha falls under 0.25 from at or above it; minAlpha goes back to
			// 1 whenever alpha is up again, so the next dip counts.
			if (glow.alpha < 0.25f && minAlpha >= 0.25f) dips++;
			minAlpha = glow.alpha < 0.25f ? Mathf.Min(minAlpha, glow.alpha) : 1;
			maxScale = Mathf.Max(maxScale, glow.transform.localScale.x);
			minX = Mathf.Min(minX, water.localPosition.x);
		}
		// The fan turns 900 degrees over the 500 frames, checked to one decimal.
		Assert.Equal(z + 900, fan.localEulerAngles.z, 1);
		Assert.True(dips >= 2);
		Assert.Equal(1.3f, maxScale, 3);
		Assert.InRange(minX, x0 - 130, x0 - 40);

		MapSpriteSpring spring = map.GetComponentInChildren<MapSpriteSpring>();
		// The spring effect follows SetSpriteSpringActive both ways.
		MapControl.Instance.SetSpriteSpringActive(false);
		Assert.False(spring._effect.activeSelf);
		MapControl.Instance.SetSpriteSpringActive(true);
		Assert.True(spring._effect.activeSelf);

		// A battle pet built by hand: within 2 s of Setup its label is hidden, it sits at y 0 and
		// its texture is fading; 2.1 s later it is destroyed.
		BattlePet bp = Scene.Add<BattlePet>("BattlePet", null);
		bp._pet_tex = Scene.Add<UITexture>("Tex", bp.transform);
		bp._pet_label = Scene.Add<UILabel>("Label", bp.transform).gameObject;
		bp.Setup("pet_1", false, "");
		EngineHost.Run(2);
		Assert.False(bp._pet_label.activeSelf);
		Assert.Equal(0f, bp.transform.localPosition.y);
		Assert.True(bp._pet_tex.alpha < 1);
		EngineHost.Run(2.1f);
		Assert.True(bp == null);

		MapControl.Instance.GoToHongLian();
		EngineHost.Run(3);
		ZhaLanAppare fence = MapControl.Instance._cur_map.GetComponentInChildren<ZhaLanAppare>();
		Assert.Equal(1.01f, fence.transform.localScale.y, 3);
		Assert.Equal(new Rect(0, 0, 1, 1), fence.GetComponent<UITexture>().uvRect);
		// Hide turns the uv rect from (0,0,1,1) to (0,1,1,0), a zero-height rect at the top, and
		// moves the fence to y -50 within 0.6 s.
		fence.Hide();
		EngineHost.Run(0.6f);
		Assert.Equal(new Rect(0, 1, 1, 0), fence.GetComponent<UITexture>().uvRect);
		Assert.Equal(-50f, fence.transform.localPosition.y);
	}

	/// <summary>
	/// Rows: hero level, KanJia star (0 for no pet), gold, shown price, gold after. At level 10
	/// with a star-2 KanJia pet the price reads 800, so 1000 gold leaves 200; with 799 or 99 gold
	/// nothing is paid.
	/// </summary>
	[Theory]
	[InlineData(1, 0, 99, "100", 99)]
	[InlineData(10, 2, 1000, "800", 200)]
	[InlineData(10, 2, 799, "800", 799)]
	public void AltarUnlockChargesTheKanJiaPriceOrNothing(int heroLevel, int kanjiaStar, int gold, string price, int left) {
		Scene.Build();
		Random.InitState(1);
		if (kanjiaStar > 0) Given.CurPet(10, kanjiaStar, ST.KanJia);
		DataControl.Instance._heros[0]._charState._level = heroLevel;
		DataControl.Instance._gold = gold;
		OpenJiTanControl jt = WalkOntoAltar();
		Assert.Equal(price, jt._unlock_price.text);
		jt.UnlockJiTan();
		// Paid is derived from whether the gold changed; the unlocked flag, the lock dialog and
		// every item mask must agree with it.
		bool paid = left != gold;
		Assert.Equal(left, DataControl.Instance._gold);
		Assert.Equal(paid, DataControl.Instance.IsJiTanUnlocked(0));
		Assert.Equal(!paid, jt._locked_dlg.activeSelf);
		Assert.All(jt._items, it => Assert.Equal(!paid, it._lock_mask.activeSelf));
	}

	[Fact]
	public void PetLevelIsSpreadOverItsSkillsEarlierOnesFirst() {
		Scene.Build();
		// Level 10 spread over four skills gives 3, 3, 2, 2: 10 / 4 is 2 with 2 left over, which
		// goes to the first two skills.
		Pet pet = Pet.LoadPet(Given.PetJson(10, 1, ST.HaoZhan, ST.FangBei, ST.KanJia, ST.TanSuo));
		Assert.Equal(new[] { 3, 3, 2, 2 }, pet.GetSkills().Values.Select(s => s.Level));
		// HaoZhan at skill level 3 gives 30, KanJia at level 2 gives 2.
		Assert.Equal(30f, pet.GetSkillCurrentValue(ST.HaoZhan));
		Assert.Equal(2f, pet.GetSkillCurrentValue(ST.KanJia));
	}

	[Theory]
	[InlineData(3, 40)]
	[InlineData(4, 50)]
	[InlineData(5, 60)]
	public void PetLevelStopsAtItsStarCapAndDropsLeftoverExp(int star, int cap) {
		Scene.Build();
		Pet pet = Pet.LoadPet(Given.PetJson(cap - 2, 1, ST.HaoZhan));
		pet.Star = star;
		Assert.True(pet.AddExp(100000));
		Assert.Equal((cap, 0), (pet.Level, pet.Exp));
		Assert.False(pet.AddExp(10));
		Assert.Equal((cap, 0), (pet.Level, pet.Exp));
	}

	[Theory]
	[InlineData(3, 4)]
	[InlineData(4, 5)]
	[InlineData(5, 6)]
	public void FixedSkillsComeFirstAndTheStarSetsTheSkillCount(int star, int count) {
		// Star 3 gives 4 skills, 4 gives 5 and 5 gives 6; the fixed QinHe and TiaoYue come first
		// in order, and the rest come from the mixed list.
		Scene.Build();
		Random.InitState(6);
		ST[] mixed = { ST.HaoZhan, ST.FangBei, ST.KanJia, ST.TanSuo, ST.ChongCi };
		Pet pet = new Pet();
		pet.SetFixSkill(new List<PetSkill> { new PetSkill { Type = ST.QinHe }, new PetSkill { Type = ST.TiaoYue } },
			mixed.Select(t => new PetSkill { Type = t }).ToList(), star);
		List<ST> types = pet.GetSkills().Keys.ToList();
		Assert.Equal(count, types.Count);
		Assert.Equal(new[] { ST.QinHe, ST.TiaoYue }, types.Take(2));
		Assert.All(types.Skip(2), t => Assert.Contains(t, mixed));
		// A mixed list of skills the pet already has runs out; the rest are random.
		Pet dup = new Pet();
		dup.SetFixSkill(new List<PetSkill> { new PetSkill { Type = ST.QinHe } }, new List<PetSkill> { new PetSkill { Type = ST.QinHe } }, star);
		Assert.Equal(count, dup.GetSkills().Count);
	}

	[Theory]
	[InlineData(30, 12, 0)]
	[InlineData(0, 5, 1)]
	[InlineData(0, 12, 3)]
	public void AltarRewardTiersFollowTheLevelGapAndTheFloor(int level, int floor, int maxTier) {
		Scene.Build();
		Random.InitState(8);
		MapControl.Instance._cur_map_index = floor;
		// Floor is set on MapControl with no map loaded; 60 rolls must hit every tier from 0 to
		// maxTier and none above, e.g. level 30 on floor 12 gives only tier 0, level 0 on floor 12
		// tiers 0 to 3.
		IEnumerable<int> tiers = Enumerable.Range(0, 60)
			.Select(i => Tier(ConsumeItemGenerator.GetInstance().GeneratorByDeltaLevel(level)._type)).Distinct().OrderBy(t => t);
		Assert.Equal(Enumerable.Range(0, maxTier + 1), tiers);
	}

	[Fact]
	public void HongLianRewardRisesSeveralLevelsInOneAdd() {
		Scene.Build();
		UIControl.Instance.SetupHongLianChestTip();
		// One add of 25 leaves level 3 with 5 progress, so a single call can pass several level
		// thresholds; the label follows after a second.
		UIControl.Instance.AddHongLianProgress(25);
		EngineHost.Run(1);
		Assert.Equal(3, DataControl.Instance.GetHongLianRewardLevel());
		Assert.Equal(5, DataControl.Instance.GetHongLianRewardProgress());
		Assert.Equal("Lv.3", UIControl.Instance._honglian_reward._chest_lv.text);
	}

	[Fact]
	public void TheLastHeroCannotLeaveTheTeam() {
		Scene.Build();
		EngineHost.Step();
		HeroSlotControl slot = TeamSettingControl.Instance._slots[0];
		// Removing the only placed hero is refused with a tip, and the hero stays in slot 0 at
		// position 0.
		slot.OnClickHeroPos();
		Assert.Equal(Localization.Get("tip_one_hero_atleast"), Utils.Instance._tip_label.text);
		Assert.Equal(0, DataControl.Instance._heros[0]._charState._position);
		Assert.True(slot.ExistHero());
	}
}
