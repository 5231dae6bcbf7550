/*
 * Builds the game's scene in code, with no scene file. Build first resets the engine host and
 * replaces the data singletons. It then creates the UI root hierarchy, adds each runtime component
 * and fills its fields with children made by the small helpers. Templates go under the inactive
 * Prefabs holder, so every copy starts from one object that never shows itself. MakeMap builds the
 * floor prefabs from row strings, and Build registers them with the host under "Map/..." resource
 * names. Program calls Build before it runs the host for its first frames.
 */
using UnityEngine;

// The host's part of loading the game's scene: its objects, the real components and their wiring.
public static class Scene {
	// The inactive holder of the prefabs (templates); tests may add their own under it.
	public static Transform Prefabs;

	/// <summary>
	/// Creates a named object and sets its parent; with a null parent the object stays at the scene
	/// root, as Prefabs and UIRoot do.
	/// </summary>
	public static GameObject Make(string name, Transform parent) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go;
	}

	/// <summary>
	/// Returns the new component rather than the object, so callers can set a field in the same
	/// expression, as Add&lt;TestBed&gt;(...)._trap_count_percent does.
	/// </summary>
	public static T Add<T>(string name, Transform parent) where T : Component {
		return Make(name, parent).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent) { return Add<UILabel>(name, parent); }
	static UITexture Tex(string name, Transform parent) { return Add<UITexture>(name, parent); }

	/// <summary>
	/// Objects made under a hidden one later are inactive in the hierarchy too, even though their
	/// own active flag stays on.
	/// </summary>
	static GameObject Hidden(string name, Transform parent) {
		GameObject go = Make(name, parent);
		go.SetActive(false);
		return go;
	}

	// A hidden panel with a name and a description label.
	static GameObject Panel(Component owner, out UILabel name, out UILabel desc) {
		// The panel hangs under the owner control's own transform, and both labels are its
		// children, so showing the panel shows the labels.
		GameObject panel = Hidden("Panel", owner.transform);
		name = Label("Name", panel.transform);
		desc = Label("Desc", panel.transform);
		return panel;
	}

	// A prefab with a label child, placed 60 px above its parent.
	static GameObject LabelPrefab(string name) {
		GameObject go = Make(name, Prefabs);
		go.transform.localPosition = new Vector3(0, 60);
		Label("Label", go.transform);
		return go;
	}

	static GameObject TexPrefab(string name) { return Tex(name, Prefabs).gameObject; }

	/// <summary>
	/// Drop templates start fully transparent, and their Icon child is wired into
	/// ItemDropControl._icon, which Setup later fills with a texture.
	/// </summary>
	static GameObject Drop(string name) {
		UIWidget w = Add<UIWidget>(name, Prefabs);
		w.alpha = 0;
		w.gameObject.AddComponent<ItemDropControl>()._icon = Tex("Icon", w.transform);
		return w.gameObject;
	}

	/// <summary>
	/// Chest templates also start at alpha 0, with a MapChestControl on the texture object itself.
	/// </summary>
	static GameObject Chest(string name) {
		UITexture t = Tex(name, Prefabs);
		t.alpha = 0;
		t.gameObject.AddComponent<MapChestControl>();
		return t.gameObject;
	}

	// A map prefab: rows of tiles 100 px apart (row 0 at y 0; N normal, W wall, G ground block,
	// D ladder down, U ladder up) and one normal enemy, index 0, at (100, 100).
	public static GameObject MakeMap(string name, string[] rows, Vector2 start) {
		// The MapData sits on the map's root object under Prefabs, with HideFarObject beside it;
		// rows, items and the enemy all hang below this root.
		MapData data = Add<MapData>(name, Prefabs);
		data.gameObject.AddComponent<HideFarObject>();
		data._player_init_pos = start;
		// Items is the parent of everything placed on a floor; the enemy goes here, and Build adds
		// Map1's altar, NPC and decorations here too.
		data._map_item_parent = Make("Items", data.transform);
		Transform grid = Add<TileGrid>("Grid", data.transform).transform;
		for (int y = 0; y < rows.Length; y++) {
			for (int x = 0; x < rows[y].Length; x++) {
				// The letter's place in "NWGDU" equals the eTileType order, so 'D' gives 3,
				// LadderDown. Rows may hold only these five letters; any other gives -1, and the
				// sprite lookup below throws.
				int k = "NWGDU".IndexOf(rows[y][x]);
				TileControl tile = Add<TileControl>("Tile" + x + "_" + y, grid);
				tile._type = (eTileType)k;
				tile._tile_pos = new Vector2(x, y);
				// Tiles are 100 px apart, so the tile at column 3, row 1 sits at (300, 100), and
				// its _tile_pos is (3, 1).
				tile.transform.localPosition = new Vector3(x * 100, y * 100);
				// The sprite names follow the same order as the letters, so k picks both the type
				// and the sprite.
				tile.gameObject.AddComponent<UISprite>().spriteName = new string[] { "ground", "wall", "block", "ladder_down", "ladder_up" }[k];
			}
		}
		// Every map made here gets exactly one enemy; its _type is left at the default, and only
		// the boss and last maps change it afterwards.
		MapEnemyControl enemy = Add<MapEnemyControl>("Enemy0", data._map_item_parent.transform);
		enemy.gameObject.AddComponent<UITexture>();
		enemy.transform.localPosition = new Vector3(100, 100);
		return data.gameObject;
	}

	public static void Build() {
		// Reset comes first, then fresh singletons, so a second Build starts with no state left
		// from the first. The new DataControl also creates its four heroes.
		EngineHost.Reset();
		DataControl.Instance = new DataControl();
		PetManager.Instance = new PetManager();
		BagControl.Instance = new BagControl();
		BattleAwardControl.Instance = new BattleAwardControl();
		EquipmentGenerator.Instance = new EquipmentGenerator();

		// Prefabs is inactive at the root, so the templates under it stay inactive.
		Prefabs = Hidden("Prefabs", null).transform;
		Transform root = Make("UIRoot", null).transform;
		// At a scale of 1/384 on each axis, 384 UI pixels make one world unit.
		root.localScale = new Vector3(1 / 384f, 1 / 384f, 1 / 384f);
		// The chain is UIRoot, Camera, Anchor, Panel, Bar; most HUD parts below hang off Panel or
		// Bar.
		Transform cam = Make("Camera", root).transform;
		Transform anchor = Make("Anchor", cam).transform;
		Transform panel = Make("Panel", anchor).transform;
		Transform bar = Make("Bar", panel).transform;

		// The map, its player and its prefabs.
		MapControl map = Add<MapControl>("MapSpace", cam);
		map._cur_map_index = -1;
		// The map space owns four separate parents: loaded maps, drops, the player and, under the
		// HUD panel, its top UI.
		map._map_parent = Make("Maps", map.transform).transform;
		map._drop_thing_parent = Make("Drops", map.transform).transform;
		map._player = Make("Player", map.transform).transform;
		// The player's drawn texture is a child of the player transform, so it moves with it.
		map._map_player_draw = Tex("Draw", map._player).transform;
		map._topui_all = Make("TopUIAll", panel).transform;
		map._label_show_obj = LabelPrefab("LabelShow");
		map._bag_btn = Make("BagBtn", bar);
		map._pet_btn = Make("PetBtn", bar);
		map._hero_btn = Make("HeroBtn", bar);
		map._ad_btn = Make("AdBtn", bar);
		map._hufudrop_obj = Drop("HuFuDrop");
		map._petdrop_obj = Drop("PetDrop");
		map._equipmentdrop_obj = Drop("EquipmentDrop");
		map._breaddrop_obj = Drop("BreadDrop");
		map._runestonedrop_obj = Drop("RuneStoneDrop");
		map._addrop_obj = Drop("AdDrop");
		// Trap i is cast to eTrapType, giving 0 CutHP, 1 CutMP and 2 CutHPMP, which are exactly
		// the enum's three values.
		map._trap_objs = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			MapTrapControl trap = Add<MapTrapControl>("Trap" + i, Prefabs);
			trap.gameObject.AddComponent<UIWidget>();
			trap._type = (eTrapType)i;
			trap._trap_base = Tex("Base", trap.transform);
			trap._trap_show_part = Make("Show", trap.transform);
			// The Show part carries a ParticleSystem; the trap base is a separate texture child.
			trap._trap_show_part.AddComponent<ParticleSystem>();
			map._trap_objs[i] = trap.gameObject;
		}
		// Potion i is cast to eMapItemType, so 0 is Hp and 1 is Mp.
		map._item_objs = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			MapHpMpControl potion = Add<MapHpMpControl>("Potion" + i, Prefabs);
			potion.gameObject.AddComponent<UITexture>();
			potion._type = (eMapItemType)i;
			map._item_objs[i] = potion.gameObject;
		}
		map._buffpoint_obj = TexPrefab("BuffPoint");
		map._player_buff_obj = TexPrefab("PlayerBuff");
		map._big_chest_equip = Chest("BigChestEquip");
		map._big_chest_item = Chest("BigChestItem");
		map._big_chest_honglian = Chest("BigChestHongLian");
		// The four battle chests follow eBattleChestType order: Blue, Purple, Green, Yellow.
		map._battle_chests = new GameObject[] { Chest("BattleBlue"), Chest("BattlePurple"), Chest("BattleGreen"), Chest("BattleYellow") };
		Transform fence = Make("Fence", Prefabs).transform;
		// The ZhaLanAppare component sits on the Bars child, but _zhalan is given the Fence root
		// above it.
		Tex("Bars", fence).gameObject.AddComponent<ZhaLanAppare>();
		map._zhalan = fence.gameObject;
		Transform mini = Make("MiniMap", bar).transform;
		// Six transport targets hang under MiniMap, next to the floor label that UIControl gets
		// later.
		map._transport_targets = new TransportTargetControl[6];
		for (int i = 0; i < 6; i++) {
			map._transport_targets[i] = Add<TransportTargetControl>("Target" + i, mini);
		}

		// Map prefabs. Map1 also holds an altar, an NPC with a sprite spring and decorations.
		GameObject map1 = MakeMap("Map1", new string[] { "NNNN", "NNWD" }, Vector2.zero);
		// Map1's items parent is reached through its MapData, because MakeMap returns only the
		// root object.
		Transform items = map1.GetComponent<MapData>()._map_item_parent.transform;
		MapJiTanControl altar = Add<MapJiTanControl>("Altar", items);
		altar.gameObject.AddComponent<UITexture>();
		altar._opened_tex = new Texture2D();
		// At (200, 0) the altar shares its position with the tile at column 2, row 0.
		altar.transform.localPosition = new Vector3(200, 0);
		MapNPCControl npc = Add<MapNPCControl>("Npc", items);
		npc._sprite_spring = true;
		npc.gameObject.AddComponent<MapSpriteSpring>()._effect = Make("Effect", npc.transform);
		npc.transform.localPosition = new Vector3(0, 300);
		Tex("Glow", Add<RingFadeInOut>("Ring", items).transform);
		Tex("Water", items).gameObject.AddComponent<ShuiBoControl>();
		// 90 on the z axis only, so the fan turns in the screen plane.
		Tex("Fan", items).gameObject.AddComponent<AutoRotate>()._rotate_speed = new Vector3(0, 0, 90);
		// Map2 is the plain floor that the other floors share; every fifth floor has a boss instead,
		// and the last one no down ladder.
		GameObject map2 = MakeMap("Map2", new string[] { "NNNN", "NUWD" }, Vector2.zero);
		// The boss map uses the same rows as Map2; only its enemy differs.
		GameObject boss = MakeMap("BossMap", new string[] { "NNNN", "NUWD" }, Vector2.zero);
		// The true argument is needed because the map sits under the inactive Prefabs holder, so
		// without it an inactive enemy is not found.
		boss.GetComponentInChildren<MapEnemyControl>(true)._type = MapEnemyControl.MapEnemyType.Boss;
		// Map60's second row ends in N instead of D, so the last floor has no way further down.
		GameObject last = MakeMap("Map60", new string[] { "NNNN", "NUWN" }, Vector2.zero);
		last.GetComponentInChildren<MapEnemyControl>(true)._type = MapEnemyControl.MapEnemyType.Boss;
		EngineHost.RegisterResource("Map/Map1", map1);
		// Floors 2 to 59 share prefabs: i % 5 == 0 picks the boss map for 5, 10 and so on up to
		// 55, and Map2 for the rest. Map60 is registered on its own below.
		for (int i = 2; i < 60; i++) {
			EngineHost.RegisterResource("Map/Map" + i, i % 5 == 0 ? boss : map2);
		}
		EngineHost.RegisterResource("Map/Map60", last);
		for (int i = 1; i <= 16; i++) {
			// All sixteen hl floors share the plain Map2 prefab.
			EngineHost.RegisterResource("Map/hl" + i, map2);
		}

		// The HUD.
		UIControl ui = anchor.gameObject.AddComponent<UIControl>();
		ui._map_chest_pos = Make("ChestPos", bar).transform;
		ui._mask = Tex("Mask", anchor).gameObject;
		// The mask starts invisible at alpha 0.
		ui._mask.GetComponent<UITexture>().alpha = 0;
		ui._map_info = Label("MapInfo", bar);
		ui._enemy_count = Label("EnemyCount", bar);
		ui._mini_map_floor = Label("Floor", mini);
		// Four hero rows, matching the four heroes that DataControl's constructor creates.
		ui._hero_states = new HeroStateControl[4];
		for (int i = 0; i < 4; i++) {
			HeroStateControl h = Add<HeroStateControl>("HeroState" + i, bar);
			h._hero_icon = Tex("Icon", h.transform);
			h._hp_progress = Tex("Hp", h.transform);
			h._mp_progress = Tex("Mp", h.transform);
			h._exp_progress = Tex("Exp", h.transform);
			h._upgrade_skill_tip = Make("SkillTip", h.transform).transform;
			// Each row gets its own pair of fresh textures rather than a shared pair.
			h._tex2d_mana = new Texture2D();
			h._tex2d_hudu = new Texture2D();
			ui._hero_states[i] = h;
		}
		MapChestTipControl tip = Add<MapChestTipControl>("ChestTip", Prefabs);
		// The chest tip template is a transparent widget; its copies are meant to go under Panel
		// through _map_chest_tip_parent.
		tip.gameObject.AddComponent<UIWidget>().alpha = 0;
		tip._chest_equpment = Tex("Equip", tip.transform).gameObject;
		tip._chest_hufu = Tex("HuFu", tip.transform).gameObject;
		tip._chest_info = Label("Info", tip.transform);
		ui._map_chest_tip_prefab = tip.gameObject;
		ui._map_chest_tip_parent = panel;
		HongLianRewardControl reward = Add<HongLianRewardControl>("HongLianReward", bar);
		reward._chest_lv = Label("Level", reward.transform);
		reward._progress_bar = Tex("Bar", reward.transform);
		// The reward bar is made and then switched off, so it starts hidden.
		reward.gameObject.SetActive(false);
		ui._honglian_reward = reward;
		ui._honglian_over_panel = Hidden("HongLianOver", panel);

		PlayerControl pc = Add<PlayerControl>("PlayerControl", root);
		// PlayerControl, MapControl and MapEffectControl all hold the same player transform, so
		// moving it in one moves it for all.
		pc._player = map._player;
		pc._top_ui = Hidden("TopUI", panel);
		Utils utils = Add<Utils>("Utils", root);
		utils._tip_label = Label("Tip", panel);
		utils._tip_label.alpha = 0;
		Add<TestBed>("TestBed", root)._trap_count_percent = 1;
		SoundManager sound = Add<SoundManager>("Sound", root);
		// Sound effects and music get two separate AudioSources on the same object.
		sound._sound = sound.gameObject.AddComponent<AudioSource>();
		sound._music = sound.gameObject.AddComponent<AudioSource>();

		MapEffectControl fx = Add<MapEffectControl>("MapEffects", root);
		fx._map_parent = map._map_parent;
		fx._player = map._player;
		fx._map_kill_enemy_effect = TexPrefab("KillEffect");
		fx._map_getgold_effect = TexPrefab("GoldEffect");
		fx._map_getgold_show = LabelPrefab("GoldShow");
		fx._map_getexp_effect = TexPrefab("ExpEffect");
		fx._map_getexp_show = LabelPrefab("ExpShow");
		fx._map_getpetexp_effect = TexPrefab("PetExpEffect");
		fx._map_getpetexp_show = LabelPrefab("PetExpShow");
		fx._map_getdiamond_show = LabelPrefab("DiamondShow");

		MapBuffManager buffs = Add<MapBuffManager>("Buffs", bar);
		buffs._buff_parent = buffs.transform;
		// Five icons, one for each eMapBuffType, the same count as MapBuffManager's five default
		// durations.
		buffs._mapbuff_icons = new Texture2D[5];
		for (int i = 0; i < 5; i++) {
			buffs._mapbuff_icons[i] = new Texture2D();
		}
		MapBuffControl buff = Add<MapBuffControl>("Buff", Prefabs);
		buff._icon = Tex("Icon", buff.transform);
		buff._left_time_label = Label("Time", buff.transform);
		buffs._buff_prefab = buff.gameObject;

		// Charm slots: 0 is the active one, 3 is locked.
		HuFuManager hufu = Add<HuFuManager>("HuFuBar", bar);
		hufu._hud_root = anchor;
		hufu._hufu_slots = new HuFuStateControl[4];
		// The three textures are created once and shared by every slot.
		Texture2D lockTex = new Texture2D(), normalTex = new Texture2D(), selTex = new Texture2D();
		for (int i = 0; i < 4; i++) {
			HuFuStateControl slot = Add<HuFuStateControl>("Slot" + i, hufu.transform);
			// Slots sit 80 px apart in a row: 0, 80, 160, 240.
			slot.transform.localPosition = new Vector3(i * 80, 0);
			slot._index = i;
			slot._hufu_texture = Tex("Icon", slot.transform);
			slot._bg = Tex("Bg", slot.transform);
			slot._bg.mainTexture = normalTex;
			slot._lock_tex = lockTex;
			slot._normal_bg_tex = normalTex;
			slot._sel_bg_tex = selTex;
			slot._stars = new GameObject[5];
			for (int j = 0; j < 5; j++) {
				slot._stars[j] = Hidden("Star" + j, slot.transform);
			}
			// Only slot 0 counts for HuFuManager.GetHufuValue, and slot 3 is locked, so AddHuFu's
			// search for a free slot skips it.
			slot._current_effect = i == 0;
			slot._locked = i == 3;
			hufu._hufu_slots[i] = slot;
		}

		// The team panel: four slots, each hero image draggable, and the hero select prefab.
		TeamSettingControl team = Add<TeamSettingControl>("Team", panel);
		team._hero_list_parent = Make("HeroList", team.transform).transform;
		team._slots = new HeroSlotControl[4];
		for (int i = 0; i < 4; i++) {
			HeroSlotControl slot = Add<HeroSlotControl>("Slot" + i, team.transform);
			slot._hero_pos = i;
			slot._bg = Tex("Bg", slot.transform);
			slot._hero_draw = Tex("Hero", slot.transform);
			// The drag item points back to its own slot.
			slot._hero_draw.gameObject.AddComponent<HeroSelectDragDropItem>().cur_slot = slot;
			slot._empty_show = Make("Empty", slot.transform);
			// The dead marker starts hidden, while the empty marker is left active.
			slot._dead = Hidden("Dead", slot.transform);
			team._slots[i] = slot;
		}
		// The hero select template lives under Prefabs; the team keeps it as _hero_select_prefab.
		HeroSelectControl select = Add<HeroSelectControl>("HeroSelect", Prefabs);
		Transform st = select.transform;
		select._inbattle = Make("InBattle", st);
		select._lock = Make("Lock", st);
		select._hero_draw = Tex("Draw", st);
		select._hp_bar = Tex("HpBar", st);
		select._mp_bar = Tex("MpBar", st);
		select._exp_bar = Tex("ExpBar", st);
		select._hero_name = Label("Name", st);
		select._lv = Label("Level", st);
		select._class = Label("Class", st);
		select._power = Label("Power", st);
		select._hp = Label("Hp", st);
		select._mp = Label("Mp", st);
		select._exp = Label("Exp", st);
		team._hero_select_prefab = select.gameObject;

		// The altar dialog.
		OpenJiTanControl jitan = Add<OpenJiTanControl>("JiTan", panel);
		// The whole altar dialog starts hidden, with its Locked part and price label inside it.
		jitan._open_jitan_dlg = Hidden("Dlg", jitan.transform);
		jitan._locked_dlg = Make("Locked", jitan._open_jitan_dlg.transform);
		jitan._unlock_price = Label("Price", jitan._locked_dlg.transform);
		jitan._items = new JiTanItemControl[3];
		for (int i = 0; i < 3; i++) {
			JiTanItemControl it = Add<JiTanItemControl>("Item" + i, jitan._open_jitan_dlg.transform);
			it._item_tex = Tex("Tex", it.transform);
			it._item_bg = Tex("Bg", it.transform);
			it._item_name = Label("Name", it.transform);
			// Each item's level label sits inside its own LevelBadge object rather than directly
			// under the item.
			it._item_lv = Label("Level", Make("LevelBadge", it.transform).transform);
			it._price = Label("Price", it.transform);
			it._type = Label("Type", it.transform);
			it._lock_mask = Make("LockMask", it.transform);
			jitan._items[i] = it;
		}

		// Chat and detail panels.
		ChatEventControl chat = Add<ChatEventControl>("Chat", panel);
		UILabel unused;
		// ChatEventControl has no description field, so the second label Panel makes goes into a
		// local and is not wired.
		chat._chat_panel = Panel(chat, out chat._chat_label, out unused);
		TeamInfoControl info = Add<TeamInfoControl>("TeamInfo", panel);
		// The team info panel uses Panel's second label as its class label and then gets an extra
		// Level label.
		info._panel = Panel(info, out info._name, out info._class);
		info._level = Label("Level", info._panel.transform);
		SingleHuFuControl sh = Add<SingleHuFuControl>("SingleHuFu", panel);
		sh._panel = Panel(sh, out sh._name, out sh._desc);
		SingleItemShowControl si = Add<SingleItemShowControl>("SingleItem", panel);
		si._panel = Panel(si, out si._name, out si._desc);
		SingleConsumeItemControl sc = Add<SingleConsumeItemControl>("SingleConsume", panel);
		sc._panel = Panel(sc, out sc._name, out sc._desc);
		SinglePetControl sp = Add<SinglePetControl>("SinglePet", panel);
		sp._panel = Panel(sp, out sp._name, out sp._desc);
	}
}
