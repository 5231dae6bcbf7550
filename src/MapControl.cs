/*
 * Runs the dungeon map scene. LoadMap replaces the map prefab under _map_parent, gathers the
 * living enemies and sets the up and down passage flags, with normal floors and honglian floors
 * each using their own index, level tables and difficulty tables. RemoveEnemy reports each enemy
 * death back, updating those flags, the UI counters and the honglian finish check. Drop methods
 * first credit rewards to DataControl, BagControl, PetManager or HuFuManager and then spawn a
 * bouncing pickup near a source, keeping rejected hufu and items in lists. GoDown, GoUp, GoToMap
 * and GoToHongLian all move the player by starting LoadMap as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapControl : MonoBehaviour
{
    /// <summary>
    /// Compared with _cur_honglian_map_index, so index 15, the sixteenth honglian floor, is the
    /// floor whose clearing ends the run instead of opening the way onward.
    /// </summary>
    private const int HONGLIAN_MAP_MAX = 15;
    /// <summary>
    /// Set in the constructor so other scripts can reach the controller statically;
    /// OnMeetResetPoint also reads its own map index through it.
    /// </summary>
    public static MapControl Instance;
    //当前地图类型
    public eMapType _cur_map_type = eMapType.NormalMaps;
    public Transform _player;
    public Transform _map_player_draw;
    public GameObject _player_hint;
    public Transform _map_parent;
    /// <summary>
    /// A value of -1 makes Start load the saved index from DataControl; any other serialized value
    /// is used unchanged.
    /// </summary>
    public int _cur_map_index;
    /// <summary>
    /// Indexes the three honglian tables below; GoToHongLian resets it to 0 and GoDown advances it
    /// one floor at a time.
    /// </summary>
    public int _cur_honglian_map_index;
    public GameObject _hufudrop_obj;
    public GameObject _petdrop_obj;
    public GameObject _equipmentdrop_obj;
    public GameObject _breaddrop_obj;
    public GameObject _runestonedrop_obj;
    public GameObject _addrop_obj;
    public Transform _topui_all;
    public GameObject _label_show_obj;

    public GameObject _pet_btn;
    public GameObject _hero_btn;
    public GameObject _ad_btn;
    public GameObject _bag_btn;
    public Transform _drop_thing_parent;
    public GameObject[] _trap_objs;
    public GameObject[] _item_objs;
    public GameObject _buffpoint_obj;
    public GameObject _player_buff_obj;

    /// <summary>
    /// MapData of the prefab instance now under _map_parent, replaced on every LoadMap; its
    /// _map_item_parent holds enemies, chests, NPCs and the barrier.
    /// </summary>
    public MapData _cur_map;
    public GameObject _big_chest_equip;
    public GameObject _big_chest_item;
    public GameObject _big_chest_honglian;
    /// <summary>
    /// Indexed by the integer value of eBattleChestType in DropBattleChestToMap, so the prefab
    /// order must match the enum order.
    /// </summary>
    public GameObject[] _battle_chests;
    //地图传送点
    public TransportTargetControl[] _transport_targets;

    /// <summary>
    /// LoadMap recomputes this, and RemoveEnemy sets it to true when a boss dies on a normal map.
    /// </summary>
    public bool _can_go_down = false;
    
    public GameObject _zhalan;
    /// <summary>
    /// On honglian maps this becomes true only after every enemy of a non-final floor is gone.
    /// </summary>
    public bool _can_go_up = false;
    /// <summary>
    /// Barrier spawned above the start position on uncleared honglian floors and hidden through
    /// ZhaLanAppare once the floor is cleared.
    /// </summary>
    GameObject _cur_zhalan;

    /// <summary>
    /// Hufu pickups that were not auto-equipped; RemoveHuFuOnMap takes entries out again, and a
    /// missing entry is ignored.
    /// </summary>
    public List<GameObject> _hufu_on_map = new List<GameObject>();
    /// <summary>
    /// Equipment and consumable pickups the bag refused; RemoveItemOnMap takes entries out again.
    /// </summary>
    public List<GameObject> _item_on_map = new List<GameObject>();

    public bool _firstLoadCurrentMap = true;
    /// <summary>
    /// Traps spawned by GenerateTrap on the current map, kept so RefreshTrapShowState can reach
    /// them; LoadMap empties it when the old map is destroyed.
    /// </summary>
    private List<MapTrapControl> _trap_list = new List<MapTrapControl>();

    //普通关卡双周目怪物难度
    float[] _map_difficult = new float[] {
        0.31f,0.32f,0.33f,0.34f,
        0.40f,0.43f,0.45f,0.47f,0.49f,0.50f,
        0.55f,0.57f,0.59f,0.60f,0.61f,0.62f,0.63f,0.64f,0.65f,0.66f,
        0.70f,0.71f,0.72f,0.73f,0.74f,0.75f,0.76f,0.77f,0.78f,0.79f,
        0.86f,0.87f,0.88f,0.89f,0.90f,0.91f,0.92f,0.93f,0.94f,0.95f,
        1.00f,1.01f,1.02f,1.03f,1.04f,1.05f,1.06f,1.07f,1.08f,1.09f,
        1.00f,1.01f,1.02f,1.03f,1.04f,1.05f,1.06f,1.07f,1.08f,1.09f
    };
    /// <summary>
    /// Base enemy level per normal floor, read by GetEnemyLevel with _cur_map_index; like
    /// _map_difficult it has 60 entries, one for each index from 0 to 59.
    /// </summary>
    int[] _map_level = new int[] {
        1,2,3,4,
        5,6,7,8,9,10,
        10,11,12,13,14,15,16,17,18,18,
        19,20,21,22,23,24,25,25,26,26,
        28,29,30,30,31,31,32,32,33,33,
        34,35,36,36,37,37,38,38,39,40,
        41,42,43,44,45,46,47,48,49,50
    };
    /// <summary>
    /// Honglian enemy level per floor index, which GetEnemyLevel returns directly with no zhoumu
    /// adjustment.
    /// </summary>
    int[] _map_level_honglian = new int[]{
        25,27,33,40,
        53,57,60,
        73,77,80,80,80,80,80,80,80,80,80,
    };
    /// <summary>
    /// Equipment level for honglian chests, read through GetHonglianChestEquipLevel.
    /// </summary>
    int[] _map_level_honglian_chest = new int[]{
        25,27,33,40,
        53,57,60,
        73,77,80,82,84,86,88,90,90,90,90,
    };
    /// <summary>
    /// Honglian difficulty per floor index, which GetEnemyDifficult returns unchanged.
    /// </summary>
    float[] _map_difficult_honglian = new float[]{
        0.7f,0.8f,0.95f,1.1f,//1,2,3,4,
        1.8f,1.95f,2.1f,//5,6,7,
        2.8f,2.95f,3.1f,3.3f,3.5f,3.7f,3.9f,4.1f,4.3f,//8,9,10,11,12,13,14,15,16,
    };
    
    /// <summary>
    /// Seconds left in the loading window: LoadMap sets it to 1.5, Update counts it down and
    /// LoadingMap reports true while it is above zero.
    /// </summary>
    private float _loading_map = 0;

    /// <summary>
    /// Living enemies of the current map, filled by LoadMap and reduced by RemoveEnemy; its count
    /// decides whether honglian floors and reset points open.
    /// </summary>
    public List<MapEnemyControl> _map_enemys = new List<MapEnemyControl>();

    public MapControl() {
        Instance = this;
    }

    void Start() { 
        if (_cur_map_index == -1) {
            _cur_map_index = DataControl.Instance.GetCurMapIndex();
        }

        // The map type is always reread from saved data, so a saved honglian run resumes on its
        // own floor index instead of _cur_map_index.
        _cur_map_type = DataControl.Instance.GetCurrentMapType();
        if (_cur_map_type == eMapType.HongLian) {
            _cur_honglian_map_index = DataControl.Instance.GetCurHongLianMapIndex();
            UIControl.Instance.SetupHongLianChestTip();
            StartCoroutine(LoadMap(_cur_honglian_map_index, false, eMapType.HongLian));
        } else {
            StartCoroutine(LoadMap(_cur_map_index));
        }
    }

    void Update() {
        // Counts down by frame time and can end slightly below zero, which LoadingMap still reads
        // as finished.
        if (_loading_map > 0) {
            _loading_map -= Time.deltaTime;
        }
    }

    //怪物攻击频率,单位为秒
    public float GetEnemyReduceTime() {
        // On normal maps only the zhoumu value matters: 1 gives 20, 2 gives 50 and any other value
        // gives 0.
        if (_cur_map_type == eMapType.NormalMaps) {
            int zhoumu = DataControl.Instance.GetZhoumu();
            if (zhoumu == 1) {
                return 20;
            } else if (zhoumu == 2) {
                return 50;
            }
            return 0;
        } else {
            // Honglian floors step up by index: 0 to 3 give 0, 4 to 6 give 20, and 7 or higher
            // give 50.
            if (_cur_honglian_map_index > 6) {
                return 50;
            } else if (_cur_honglian_map_index > 3) {
                return 20;
            }
            return 0;
        }
    }

    public int GetEnemyLevel() {
        if (_cur_map_type == eMapType.NormalMaps) {
            int zhoumu = DataControl.Instance.GetZhoumu();
            int level = _map_level[_cur_map_index];
            // For bases up to 40, integer division halves the base before the offset is added;
            // bases above 40 get only a flat offset. Index 10 has base 10, so zhoumu 1 gives 45
            // and zhoumu 2 gives 65. Index 55 has base 46, so zhoumu 1 gives 66 and zhoumu 2 gives
            // 86. Zhoumu 0 keeps the base.
            if (level <= 40) {
                if (zhoumu == 1) {
                    level = level / 2 + 40;
                } else if (zhoumu == 2) {
                    level = level / 2 + 60;
                }
            } else {
                if (zhoumu == 1) {
                    level = level + 20;
                } else if (zhoumu == 2) {
                    level = level + 40;
                }
            }
            return level;
        } else {
            return _map_level_honglian[_cur_honglian_map_index];
        }
    }
    
    public float GetEnemyDifficult() {
        if (_cur_map_type == eMapType.NormalMaps) {
            float value = _map_difficult[_cur_map_index];
            int zhoumu = DataControl.Instance.GetZhoumu();
            // With zhoumu 0, floors from index 50 up lose 0.1, so index 50 gives 1.00 - 0.1 = 0.9.
            if (zhoumu == 0) {
                if (_cur_map_index >= 50) {
                    value = value - 0.1f;
                }
            } else if (zhoumu == 1) {
                // The bonus starts at 0.5, grows 0.02 per floor and is capped at 1.0 from index 25
                // on. Index 10 (base 0.55) gives 0.55 + 0.7 = 1.25, index 30 (base 0.86) gives
                // 1.86, and floors from 50 up then lose 0.3.
                float num = Mathf.Min(1.0f, 0.5f + _cur_map_index * 0.5f / 25.0f);
                value += num;
                if (_cur_map_index >= 50) {
                    value -= 0.3f;
                }
            }
            else if (zhoumu == 2) {
                // Uses the same ramp plus a flat 1.0, and floors from 50 up gain 0.2 instead of
                // losing 0.3, so index 10 gives 0.55 + 1.7 = 2.25.
                float num = 1.0f + Mathf.Min(1.0f, 0.5f + _cur_map_index * 0.5f / 25.0f);
                value += num;
                if (_cur_map_index >= 50) {
                    value += 0.2f;
                }
            }
            return value;
        }
        else {
            return _map_difficult_honglian[_cur_honglian_map_index];
        }
    }

    public int GetHonglianChestEquipLevel(int index) {
        // Any index outside the table, including a negative one, returns level 1 instead of
        // throwing.
        if (index >= 0 && index < _map_level_honglian_chest.Length) {
            return _map_level_honglian_chest[index];
        }
        return 1;
    }

    private void RefreshTransportTargetsState() {
        // Target i unlocks when the reached index is at least i*10; a reached index of 25 enables
        // targets 0, 1 and 2. Every call rewrites every target, so a lower reached index also
        // switches targets off again.
        for (int i = 0; i < _transport_targets.Length; i++) {
            _transport_targets[i].SetEnable(DataControl.Instance._reached_map_index >= i * 10);
        }
        // Runs after the loop because the loop would otherwise switch target 5 back off; below
        // reached index 50 it opens that target once the enemy recorded under "e_49_39" is dead.
        // It needs at least six targets.
        if (DataControl.Instance._reached_map_index < 50 && DataControl.Instance.IsEnemyDead("e_49_39")) {
            _transport_targets[5].SetEnable(true);
        }
    }

    public IEnumerator LoadMap(int index, bool fromup_or_down = true, eMapType type = eMapType.NormalMaps) {
        // Marks the map as loading for 1.5 seconds from the start, which covers the 0.75-second
        // wait below.
        _loading_map = 1.5f;
        _cur_map_type = type;
        
        if (_cur_map_type == eMapType.NormalMaps) {
            // Only normal maps record the last index and refresh the teleporters; going up is
            // allowed from every floor except index 0.
            DataControl.Instance.SetLastMapIndex(index);
            RefreshTransportTargetsState();
            _can_go_up = index > 0;
        } else if (_cur_map_type == eMapType.HongLian) {
            DataControl.Instance.SetCurHongLianMapIndex(index);
            // Honglian floors start closed upward, and the enemy check further down can open them.
            _can_go_up = false;
        }

        // Normal floors whose number is a multiple of five (index 4, 9, 14 and so on) start with
        // the way down closed, and honglian maps always do. The enemy scan below reopens normal
        // floors whose boss is already dead.
        if (_cur_map_type == eMapType.HongLian || (index + 1) % 5 == 0) {
            _can_go_down = false;
        } else {
            _can_go_down = true;
        }

        // Fades the player out and raises the mask, then waits 0.75 seconds before the old map is
        // destroyed, so the swap happens out of sight. When alpha returns, an active invisibility
        // buff gets the 0.2 alpha of SetPlayerInvisible instead of full alpha.
        TweenAlpha.Begin(_map_player_draw.gameObject, 0.5f, 0);
        UIControl.Instance.ShowMask(0.25f, true);
        yield return new WaitForSeconds(0.75f);
        if (IsPlayerInvisible()) {
            SetPlayerInvisible(true);
        } else {
            TweenAlpha.Begin(_map_player_draw.gameObject, 0.5f, 1);
        }

        // Destroys the previous map; the trap list is cleared with it because its entries belonged
        // to that map.
        Utils.ClearChildren(_map_parent);
        
        _trap_list.Clear();
        // Prefab names are one-based: index 0 loads "Map/Map1" on normal floors or "Map/hl1" on
        // honglian floors.
        string mapname = "Map/Map" + (index + 1);
        if (_cur_map_type == eMapType.HongLian) {
            mapname = "Map/hl" + (index + 1);
        }
        GameObject mapobj = (GameObject)Resources.Load(mapname);
        GameObject map = Utils.Instance.QuickInstantiate(mapobj, _map_parent);
        
        _cur_map = map.GetComponent<MapData>();
        _cur_map.InitMap(fromup_or_down);
        
        // Lets the frame end after InitMap before the enemy components are gathered.
        yield return new WaitForEndOfFrame();
        
        //初始化地图上怪物
        
        _map_enemys.Clear();
        // Only living enemies are tracked. A dead boss on a normal map reopens the way down
        // instead, so floors at multiples of five stay passable after their boss was beaten
        // before.
        MapEnemyControl[] enemys = _cur_map._map_item_parent.GetComponentsInChildren<MapEnemyControl>();
        foreach (MapEnemyControl enemy in enemys) {
            if (!enemy.IsDead()) {
                _map_enemys.Add(enemy);
            } else if (enemy.IsDead() &&
                       enemy._type == MapEnemyControl.MapEnemyType.Boss &&
                       _cur_map_type == eMapType.NormalMaps) {
                _can_go_down = true;
            }
        }

        // A cleared honglian floor ends the run if it is the last index and otherwise opens upward
        // at once. An uncleared floor stays shut behind a barrier placed 85 units above the player
        // start, and the last floor gets no barrier.
        if (_cur_map_type == eMapType.HongLian) {
            //红莲序列不可跳关，打到哪层就是哪层
            if (_map_enemys.Count == 0) {
                if (_cur_honglian_map_index == HONGLIAN_MAP_MAX) {
                    UIControl.Instance.HongLianOver(true);
                } else {
                    _can_go_up = true;
                }
            } else {
                _can_go_up = false;
                if (_cur_honglian_map_index < HONGLIAN_MAP_MAX) {
                    _cur_zhalan = Utils.Instance.QuickInstantiate(_zhalan, _cur_map._map_item_parent.transform);
                    _cur_zhalan.transform.localPosition = _cur_map._player_init_pos + new Vector2(0, 85);
                }
            }
        }
        
        // Normal maps show how many enemies remain; honglian progress is reported from RemoveEnemy
        // instead.
        if (_cur_map_type == eMapType.NormalMaps)
            UIControl.Instance.RefreshEnemyCount(_map_enemys.Count);

        {
            string mapinfo = string.Empty;
            if (_cur_map_type == eMapType.NormalMaps) {
                // The area name key uses index / 10, so index 23 reads "level_name_2", and the
                // floor label shows index + 1, here 24.
                mapinfo = Localization.Get("level_name_" + (index / 10)) + " " +
                    string.Format(Localization.Get("level_floor_after"), index + 1);
                UIControl.Instance.RefreshMiniMapShow(index);
            } else if (_cur_map_type == eMapType.HongLian) {
                mapinfo = Localization.Get("ui_honglian_name") +
                    string.Format(Localization.Get("level_floor_after"), index + 1);

                // Honglian maps use their own name key and minimap refresh but share the floor
                // label format.
                UIControl.Instance.RefreshMiniMapHongLian(index);
            }
            UIControl.Instance.SetMapInfo(mapinfo);
        }
        
        UIControl.Instance.ShowMask(0.25f, false);
        // Map chats play only when fromup_or_down is true and the floor is not below the reached
        // index, so going back to earlier floors does not replay them.
        if (_cur_map._chats.Length > 0 && index >= DataControl.Instance._reached_map_index && fromup_or_down) {
            ChatEventControl.Instance.ShowEvent(_cur_map._chats, _cur_map.gameObject);
        }

        // Music follows blocks of ten indices for both map types, so index 23 plays "back2".
        SoundManager.Instance.PlayBackGround("back" + (index / 10));
        if (_cur_map_type == eMapType.NormalMaps) {
            UIControl.Instance.ShowMapChestTip();
        } else if (_cur_map_type == eMapType.HongLian) {
            UIControl.Instance.ShowHongLianChestTip();
        }
    }

    //掉落符石到当前地图中
    public void DropRandomRuneStoneToMap(int count, Transform source) {

        RuneStone.RuneType runeType = RuneStone.RuneType.None;

        // Random.Range with int arguments excludes 100, so 0 to 39 gives red (40%), 40 to 79 gives
        // yellow (40%) and 80 to 99 gives blue (20%).
        int random = Random.Range(0, 100);
        if (random < 40) {
            runeType = RuneStone.RuneType.Red;
        } else if (random < 80) {
            runeType = RuneStone.RuneType.Yellow;
        } else {
            runeType = RuneStone.RuneType.Blue;
        }

        DropRuneStoneToMap(count, source, runeType);
    }

    public void DropRuneStoneToMap(int count, Transform source, RuneStone.RuneType runeType) {
        // The stones are credited before anything spawns, so the pickups only show a reward
        // already added.
        DataControl.Instance.AddSkillRune(runeType, count);

        // A null source falls back to the player. Pickups are parented to the source's parent so
        // the local offset stays in the source's space.
        if (source == null) {
            source = _player;
        }
        // Spawns one pickup per stone, each with a count of 1, while the bread and exp book drops
        // spawn a single pickup holding the whole count.
        for (int i = 0; i < count; i++) {
            GameObject itemObj = Utils.Instance.QuickInstantiate(_runestonedrop_obj, source.parent);
            // Placed up to 80 units to either side and 50 above, then tweened down 60 with a
            // bounce, so it lands 10 below the source height.
            itemObj.transform.localPosition = source.localPosition + new Vector3(Random.Range(-80f, 80f), 50, 0);

            TweenAlpha.Begin(itemObj, 0.5f, 1);
            iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
                "easetype", iTween.EaseType.easeOutBounce));
            
            RuneStoneItem item = new RuneStoneItem(runeType);
            item._count = 1;
            itemObj.GetComponent<ItemDropControl>().Setup(item, true);
        }
    }

    //掉落面包到当前地图中
    public void DropBreadToMap(int count, Transform source) {
        DataControl.Instance.AddBread(count);

        if (source == null) {
            source = _player;
        }
        GameObject itemObj = Utils.Instance.QuickInstantiate(_breaddrop_obj, source.parent);
        itemObj.transform.localPosition = source.localPosition + new Vector3(Random.Range(-80f, 80f), 50, 0);

        TweenAlpha.Begin(itemObj, 0.5f, 1);
        iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBounce));

        Bread item = new Bread();
        item._count = count;
        itemObj.GetComponent<ItemDropControl>().Setup(item, true);
    }

    public void DropPotionToMap(Transform source) {
        if (source == null) {
            source = _player;
        }
        // Integer ranges give offsets from -100 to 99 on both axes.
        Vector3 pos = source.localPosition +
            new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), 0);
        // Random.Range(0, 2) picks only entry 0 or 1. Parenting to _map_parent means the potion is
        // destroyed with the map.
        GameObject itemObj = Utils.Instance.QuickInstantiate(_item_objs[Random.Range(0, 2)], _map_parent);
        itemObj.GetComponent<MapHpMpControl>()._delay_effect = 1;
        itemObj.transform.localPosition = pos;
    }

    public void DropExpBookToMap(int count, Transform source) {
        DataControl.Instance.AddExpBook(count);

        if (source == null) {
            source = _player;
        }
        GameObject itemObj = Utils.Instance.QuickInstantiate(_breaddrop_obj, source.parent);
        itemObj.transform.localPosition = source.localPosition + new Vector3(Random.Range(-80f, 80f), 50, 0);

        TweenAlpha.Begin(itemObj, 0.5f, 1);
        iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBounce));

        ExpBook item = new ExpBook();
        item._count = count;
        itemObj.GetComponent<ItemDropControl>().Setup(item, true);
    }

    public void DropHuFuToMap(HuFu hufu, bool is_auto_equip, Vector3 source_pos) {
        // A zero vector means no source and is replaced by the player position, so a real source
        // at the origin is handled the same way; the later drop methods follow the same rule.
        if (source_pos == Vector3.zero) source_pos = _player.localPosition;

        int index = -1;
        bool new_add = true;
        // Auto-equip is tried only with a non-null hufu. A negative index from AddHuFu turns it
        // off, and the pickup then goes into _hufu_on_map.
        if (is_auto_equip && hufu != null) {
            index = HuFuManager.Instance.AddHuFu(hufu, 2.5f, -1, out new_add, true, true);
            is_auto_equip = index >= 0;
        }
        
        GameObject itemObj = Utils.Instance.QuickInstantiate(_hufudrop_obj, _drop_thing_parent);
        itemObj.transform.localPosition = source_pos + new Vector3(Random.Range(-80f, 80f), 50, 0);

        TweenAlpha.Begin(itemObj, 0.5f, 1);
        iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBounce));
        // Tells the pickup whether the hufu was placed, at which index, and the negation of the
        // new_add flag that AddHuFu returned.
        itemObj.GetComponent<ItemDropControl>().Setup(hufu, index >= 0, index, !new_add);

        if (!is_auto_equip) {
            _hufu_on_map.Add(itemObj);
        }
    }

    public bool DropPetToMap(Pet pet, Vector3 source_pos, bool generate_dropitem = true) {
        bool add = false;
        // A full pet list still produces a pickup, marked as not added, plus a tip.
        if (PetManager.Instance.GetPetList().Count < PetManager.PET_MAX_COUNT) {
            PetManager.Instance.AddPetToList(pet);
            add = true;
        } else {
            Utils.Instance.ShowTip(Localization.Get("tip_max_pet"), 0);
        }
        
        // A negative current pet index is reset to 0, and the list is saved whether or not the new
        // pet was added.
        if (PetManager.Instance.GetCurPetIndex() < 0) {
            PetManager.Instance.SetCurPet(0, false);
        }

        DataControl.Instance.SavePet(PetManager.Instance.GetPetList(), 
            PetManager.Instance.GetCurPetIndex());

        // Passing false credits the pet without spawning a pickup; the return value tells callers
        // whether the pet fit.
        if (generate_dropitem) {
            if (source_pos == Vector3.zero) source_pos = _player.localPosition;
            GameObject itemObj = Utils.Instance.QuickInstantiate(_petdrop_obj, _drop_thing_parent);
            itemObj.transform.localPosition = source_pos + new Vector3(Random.Range(-80f, 80f), 50, 0);
            
            TweenAlpha.Begin(itemObj, 0.5f, 1);
            iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
                "easetype", iTween.EaseType.easeOutBounce));

            itemObj.GetComponent<ItemDropControl>().Setup(pet, add);
        }
        return add;
    }

    public void DropEquipmentToMap(Equipment equipment, Vector3 source_pos) {
        if (source_pos == Vector3.zero) source_pos = _player.localPosition;

        // The bag decides whether the equipment fits. Refused items stay in _item_on_map until
        // RemoveItemOnMap is called for them.
        bool add = BagControl.Instance.AddItem(equipment);
        
        GameObject itemObj = Utils.Instance.QuickInstantiate(_equipmentdrop_obj, _drop_thing_parent);
        itemObj.transform.localPosition = source_pos + new Vector3(Random.Range(-80f, 80f), 50, 0);
        
        TweenAlpha.Begin(itemObj, 0.5f, 1);
        iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBounce));
        itemObj.GetComponent<ItemDropControl>().Setup(equipment, add);

        if (!add) {
            _item_on_map.Add(itemObj);
        }
    }

    public void DropItemToMap(ConsumeItem item, Vector3 source_pos) {
        if (source_pos == Vector3.zero) source_pos = _player.localPosition;

        bool add = BagControl.Instance.AddItem(item);

        // Consumables use the same pickup prefab as equipment.
        GameObject itemObj = Utils.Instance.QuickInstantiate(_equipmentdrop_obj, _drop_thing_parent);
        itemObj.transform.localPosition = source_pos + new Vector3(Random.Range(-80f, 80f), 50, 0);

        TweenAlpha.Begin(itemObj, 0.5f, 1);
        iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBounce));
        itemObj.GetComponent<ItemDropControl>().Setup(item, add);

        if (!add) {
            _item_on_map.Add(itemObj);
        }
    }

    public void DropItemToMap(ItemBase item, bool is_auto_equip, Vector3 source_pos) {
        if (source_pos == Vector3.zero) source_pos = _player.localPosition;

        // Checks HuFu first, then Equipment, then ConsumeItem, and ignores any other item type.
        // The zero-vector position is already resolved before dispatch.
        if (item is HuFu) {
            DropHuFuToMap(item as HuFu, is_auto_equip, source_pos);
        } else if (item is Equipment) {
            DropEquipmentToMap(item as Equipment, source_pos);
        } else if (item is ConsumeItem) {
            DropItemToMap(item as ConsumeItem, source_pos);
        }
    }

    public void DropAdItemToMap() {
        // Always spawns next to the player and credits nothing here; SetupAsAd sets up the pickup.
        GameObject itemObj = Utils.Instance.QuickInstantiate(_addrop_obj, _drop_thing_parent);
        itemObj.transform.localPosition = _player.localPosition + new Vector3(Random.Range(-80f, 80f), 50, 0);

        TweenAlpha.Begin(itemObj, 0.5f, 1);
        iTween.MoveTo(itemObj, iTween.Hash("y", itemObj.transform.localPosition.y - 60, "islocal", true, "time", 0.5f,
            "easetype", iTween.EaseType.easeOutBounce));
        itemObj.GetComponent<ItemDropControl>().SetupAsAd();
    }


    public void RemoveHuFuOnMap(GameObject go) {
        if (_hufu_on_map.Contains(go)) {
            _hufu_on_map.Remove(go);
        }
    }

    public void RemoveItemOnMap(GameObject go) {
        if (_item_on_map.Contains(go)) {
            _item_on_map.Remove(go);
        }
    }

    public void GoDown() {
        // On normal maps the move goes through GoToMap, which saves the index and grants
        // first-arrival rewards. Honglian floors load directly and run the recovery routine on
        // every step down.
        if (_cur_map_type == eMapType.NormalMaps) {
            _cur_map_index++;
            GoToMap(_cur_map_index, true);
        } else if (_cur_map_type == eMapType.HongLian) {
            _cur_honglian_map_index++;
            StartCoroutine(LoadMap(_cur_honglian_map_index, false, eMapType.HongLian));
            StartCoroutine(RecoverWithHufuAndPet());
        }
    }

    public void GoUp() {
        // Only the normal index moves. Callers should check _can_go_up, which LoadMap sets to
        // false at index 0.
        _cur_map_index--;
        GoToMap(_cur_map_index, false);
    }

    public void GoToHongLian() {
        // Clears leftover pickups, restarts at honglian floor 0 and wipes the saved honglian enemy
        // and reward records before the first floor loads.
        Utils.ClearChildren(_drop_thing_parent);
        _cur_honglian_map_index = 0;
        DataControl.Instance.SetCurrentMapType(eMapType.HongLian);
        DataControl.Instance.ClearHongLianEnemyState();
        DataControl.Instance.ClearHongLianRewardState();

        UIControl.Instance.SetupHongLianChestTip();
        StartCoroutine(LoadMap(_cur_honglian_map_index, false, eMapType.HongLian));
    }

    public void GoToMap(int index, bool fromup_or_down = true) {
        // Pickups from the previous floor are destroyed before loading.
        Utils.ClearChildren(_drop_thing_parent);
        // Only a floor beyond the reached index triggers recovery and pet experience; with reached
        // index 12, moving to 13 qualifies but moving back to 12 does not.
        bool need_refill_hp = index > DataControl.Instance._reached_map_index;

        _cur_map_index = index;
        DataControl.Instance.SetCurMapIndex(_cur_map_index);
        StartCoroutine(LoadMap(_cur_map_index, fromup_or_down));
        if (need_refill_hp) {
            StartCoroutine(RecoverWithHufuAndPet());
            // Pet experience is looked up for index - 1, the floor just left when stepping down
            // one floor.
            BattleAwardControl.Instance.AddPetExp(Economicystem.GetMapPetExp(_cur_map_index - 1));
        }
    }

    IEnumerator RecoverWithHufuAndPet() {
        // Waits one second so the effects appear after LoadMap's 0.75-second masked wait.
        yield return new WaitForSeconds(1.0f);
        //进入新关卡，执行回忆药剂逻辑
        if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HuiFuYaoJi) > 0) {
            // Each hero gains Life times the hufu value as a percent, so Life 500 with value 10
            // adds 50 HP. Every hero in _heros is included, unlike in the trap handler.
            foreach (CharControl hero in DataControl.Instance._heros) {
                hero.SetHp(hero._charState._hp + hero._charAttribute.Life *
                    HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.HuiFuYaoJi) / 100.0f);
            }
            ShowPlayerBuff(new Color(0, 1, 0.5f));
            SoundManager.Instance.PlaySound("sound_eff_impact_heal");
            // The short pause keeps the HP and MP buff flashes apart.
            yield return new WaitForSeconds(0.2f);
        }

        if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.MoFaGuoZhi) > 0) {
            foreach (CharControl hero in DataControl.Instance._heros) {
                hero.SetMp(hero._charState._mp + hero._charAttribute.Mana *
                    HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.MoFaGuoZhi) / 100.0f);
            }

            ShowPlayerBuff(new Color(0, 1, 1));
            SoundManager.Instance.PlaySound("sound_eff_impact_heal");
        }

        //进入新关卡，执行宠物探索逻辑
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TanSuo) > 0) {
            // The skill value is cut to an int before the experience is added asynchronously.
            StartCoroutine(BattleAwardControl.Instance.AddExpAsyc(
                (int)PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TanSuo)));
        }
        //进入新关卡，执行宠物冲刺逻辑
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ChongCi) > 0) {
            MapBuffManager.Instance.GetBuff(eMapBuffType.AddMoveSpeed, true,
                PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ChongCi));
        }
        
        // Refreshes the hero panels once, after all HP and MP changes.
        UIControl.Instance.SetupHeroState();
        yield return null;
    }

    public Vector3 GetBagBtnPos() {
        // Sums the localPosition of the button and its three ancestors, giving a position in the
        // space of the fourth ancestor's parent. Scale and rotation are ignored, and the sum must
        // match the real hierarchy depth.
        return _bag_btn.transform.localPosition + _bag_btn.transform.parent.localPosition +
               _bag_btn.transform.parent.parent.localPosition + _bag_btn.transform.parent.parent.parent.localPosition;
    }

    public Vector3 GetPetBtnPos() {
        // Same sum for the pet button over five levels; the hero button also uses five levels, and
        // the ad button uses six plus a fixed (-5, 11, 0) offset.
        return _pet_btn.transform.localPosition + _pet_btn.transform.parent.localPosition +
               _pet_btn.transform.parent.parent.localPosition +
               _pet_btn.transform.parent.parent.parent.localPosition +
               _pet_btn.transform.parent.parent.parent.parent.localPosition;
    }

    public Vector3 GetHuFuBtnPos(int index, bool inbag = false) {
        //符石按钮的位置在计算的时候要考虑是否已经选中，即有无放大
        return HuFuManager.Instance.GetHuFuBtnPos(index, inbag);
    }
    

    public Vector3 GetHeroBtnPos() {
        return _hero_btn.transform.localPosition + _hero_btn.transform.parent.localPosition +
               _hero_btn.transform.parent.parent.localPosition +
               _hero_btn.transform.parent.parent.parent.localPosition +
               _hero_btn.transform.parent.parent.parent.parent.localPosition;
    }

    public Vector3 GetAdBtnPos() {
        return _ad_btn.transform.localPosition + _ad_btn.transform.parent.localPosition +
               _ad_btn.transform.parent.parent.localPosition + _ad_btn.transform.parent.parent.parent.localPosition +
               _ad_btn.transform.parent.parent.parent.parent.localPosition+
               _ad_btn.transform.parent.parent.parent.parent.parent.localPosition+
               new Vector3(-5, 11, 0);
    }

    public int GetCurMapIndex() {
        return _cur_map_index;
    }

    //地图上生成一个陷阱
    public void GenerateTrap(Vector3 pos) {
        // Picks a random trap prefab and registers its MapTrapControl so RefreshTrapShowState
        // covers it.
        GameObject trap = Utils.Instance.QuickInstantiate(_trap_objs[Random.Range(0, _trap_objs.Length)], _map_parent);
        trap.transform.localPosition = pos;
        _trap_list.Add(trap.GetComponent<MapTrapControl>());
    }

    //地图上生成一个物品
    public void GenerateItem(Vector3 pos) {
        // Items are not tracked; they disappear with _map_parent on the next load.
        GameObject item = Utils.Instance.QuickInstantiate(_item_objs[Random.Range(0, _item_objs.Length)], _map_parent);
        item.transform.localPosition = pos;
    }

    //地图上生成一个buff,掉buff
    public void GenerateBuffPoint(Vector3 pos) {
        GameObject item = Utils.Instance.QuickInstantiate(_buffpoint_obj, _map_parent);
        item.transform.localPosition = pos;
    }

    public void OnMeetTrap(eTrapType type) {
        SoundManager.Instance.PlaySound("trap");

        // The TiaoYue value is a percent chance to avoid the trap: value 30 needs a roll from 0 to
        // 99 below 30, which is 30%. The trap sound plays even when the trap is avoided.
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TiaoYue) > 0 &&
            Random.Range(0, 100) < PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.TiaoYue)) {
            return;
        }

        // Each trap type removes 5 percent; types not listed do nothing.
        switch (type) {
            case eTrapType.CutHP:
                CutAllHeroHPMP(0.05f, 0);
                break;
            case eTrapType.CutMP:
                CutAllHeroHPMP(0, 0.05f);
                break;
            case eTrapType.CutHPMP:
                CutAllHeroHPMP(0.05f, 0.05f);
                break;
        }
    }

    void CutAllHeroHPMP(float hp_percent, float mp_percent) {
        foreach (CharControl hero in DataControl.Instance._heros) {
            // Skips locked heroes, heroes with no position and dead heroes.
            if (!hero._charState._unlocked || hero._charState._position < 0 ||
                hero.IsDead()) {
                continue;
            }
            if (hp_percent > 0) {
                // The loss is a share of Life or Mana and never leaves less than 1, so traps
                // cannot kill. Life 400 at 5% costs 20, and a hero at 10 HP is left at 1.
                float num = hero._charAttribute.Life * hp_percent;
                float hpvalue = Mathf.Max(1, hero._charState._hp - num);
                hero.SetHp(hpvalue);
            }
            if (mp_percent > 0) {
                float num = hero._charAttribute.Mana * mp_percent;
                float mpvalue = Mathf.Max(1, hero._charState._mp - num);
                hero.SetMp(mpvalue);
            }
        }

        UIControl.Instance.SetupHeroState();
        //show tips
        GameObject itemObj = Utils.Instance.QuickInstantiate(_label_show_obj, _topui_all);
        UILabel label = itemObj.GetComponentInChildren<UILabel>();
        string str = string.Empty;
        // The label shows each percentage cut to an int, with MP after HP when both apply.
        if (hp_percent > 0) {
            str += Localization.Get("ui_lost_hp") + (int)(hp_percent * 100) + "%";
        }
        if (mp_percent > 0) {
            str += "  " + Localization.Get("ui_lost_mp") + (int)(mp_percent * 100) + "%";
        }
        label.text = str;
        label.color = Color.red;

        iTween.MoveTo(itemObj, iTween.Hash(
                "y",
                itemObj.transform.localPosition.y + 50,
                "islocal",
                true,
                "time",
                1));
        // The label is destroyed after 1 second, when its one-second tween ends.
        Object.Destroy(itemObj, 1);
    }

    public void OnMeetMapItem(eMapItemType type) {
        switch (type) {
            case eMapItemType.Hp:
                OnGetMapHp();
                break;
            case eMapItemType.Mp:
                OnGetMapMp();
                break;
        }
    }

    void OnGetMapHp() {
        // Starts at 5% of max HP. A ShengMingLvYe value v multiplies it by 1 + v/100 and a ZiYang
        // value s by (100 + s)/100, so v 20 and s 10 give 0.05 * 1.2 * 1.1 = 0.066.
        float hp_per = 0.05f;
        if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.ShengMingLvYe) > 0) {
            hp_per = hp_per *
                     (1 + HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.ShengMingLvYe) /
                      100.0f);
        }
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ZiYang) > 0) {
            hp_per = hp_per *
                     (100 + PetManager.Instance.
                      GetPetSkillCurrentValue(PetSkill.SkillType.ZiYang)) / 100;
        }
        foreach (CharControl hero in DataControl.Instance._heros) {
            float hp_per_cur = hp_per;
            // A hero's Life_potion raises only that hero's share; 50 turns 0.066 into 0.099.
            // Healing is based on HPMax and applies to every listed hero.
            if (hero._charAttribute.Life_potion > 0) {
                hp_per_cur *= 1.0f + hero._charAttribute.Life_potion / 100.0f;
            }
            hero.SetHp(hero._charState._hp +
                       hero.HPMax() * hp_per_cur);
        }
        SoundManager.Instance.PlaySound("sound_eff_impact_heal");

        ShowPlayerBuff(new Color(0f, 1f, 0.6f));

        int exp_pet = Economicystem.GetPotionPetExp();
        BattleAwardControl.Instance.AddPetExp(exp_pet);

        UIControl.Instance.SetupHeroState();
        //show tips
        GameObject itemObj = Utils.Instance.QuickInstantiate(_label_show_obj, _topui_all);
        UILabel label = itemObj.GetComponentInChildren<UILabel>();
        // The label shows the shared rate without the per-hero potion bonus, and format "0" rounds
        // it, so 0.066 shows as 7%.
        label.text = Localization.Get("ui_restore_hp") + (hp_per * 100).ToString("0") + "%";
        label.color = Color.green;

        iTween.MoveTo(itemObj, iTween.Hash(
                "y",
                itemObj.transform.localPosition.y + 50,
                "islocal",
                true,
                "time",
                1));
        Object.Destroy(itemObj, 1);

        // A positive QinHe value is passed to AddBuffTime together with 3600.
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.QinHe) > 0) {
            MapBuffManager.Instance.AddBuffTime(
                PetManager.Instance.
                GetPetSkillCurrentValue(PetSkill.SkillType.QinHe), 3600);
        }
    }

    void OnGetMapMp() {
        // Follows the HP pickup step by step, scaling the 5% MP base by the ShengMingLvYe hufu and
        // ZiYang skill, then by each hero's Mana_potion against MPMax.
        float mp_per = 0.05f;
        if (HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.ShengMingLvYe) > 0) {
            mp_per = mp_per *
                     (1 + HuFuManager.Instance.GetHufuValue(HuFu.HuFuType.ShengMingLvYe) /
                      100.0f);
        }
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ZiYang) > 0) {
            mp_per = mp_per *
                     (100 + PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.ZiYang)) / 100;
        }
        foreach (CharControl hero in DataControl.Instance._heros) {
            float mp_per_cur = mp_per;
            if (hero._charAttribute.Mana_potion > 0) {
                mp_per_cur *= 1.0f + hero._charAttribute.Mana_potion / 100.0f;
            }

            hero.SetMp(hero._charState._mp +
                       hero.MPMax() * mp_per_cur);
        }
        SoundManager.Instance.PlaySound("sound_eff_impact_heal");

        ShowPlayerBuff(new Color(0f, 1f, 1f));

        int exp_pet = Economicystem.GetPotionPetExp();
        BattleAwardControl.Instance.AddPetExp(exp_pet);

        UIControl.Instance.SetupHeroState();
        //show tips
        GameObject itemObj = Utils.Instance.QuickInstantiate(_label_show_obj, _topui_all);
        UILabel label = itemObj.GetComponentInChildren<UILabel>();
        label.text = Localization.Get("ui_restore_mp") + (mp_per * 100).ToString("0") + "%";
        label.color = new Color(0, 0.5f, 1);

        iTween.MoveTo(itemObj, iTween.Hash(
                "y",
                itemObj.transform.localPosition.y + 50,
                "islocal",
                true,
                "time",
                1));
        Object.Destroy(itemObj, 1);

        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.QinHe) > 0) {
            MapBuffManager.Instance.AddBuffTime(
                PetManager.Instance.
                GetPetSkillCurrentValue(PetSkill.SkillType.QinHe), 3600);
        }

    }

    public void ShowPlayerBuff(Color color) {
        // The tinted effect is parented to the player drawing, so it moves with the player sprite.
        GameObject go = Utils.Instance.QuickInstantiate(_player_buff_obj, _map_player_draw);
        go.GetComponent<UITexture>().color = color;
    }
    
    public void BattleBegin() {
        // Hides enemies and the player for battle. BattleEnd fades in only the enemies still
        // listed, so enemies removed during battle stay faded out.
        foreach (MapEnemyControl enemy in _map_enemys) {
            enemy.FadeOut();
        }
        TweenAlpha.Begin(_map_player_draw.gameObject, 0.5f, 0);
    }

    public void BattleEnd() {
        foreach (MapEnemyControl enemy in _map_enemys) {
            enemy.FadeIn();
        }
        TweenAlpha.Begin(_map_player_draw.gameObject, 0.5f, 1);
    }

    public void OnMeetResetPoint() {
        // Resetting works only on a cleared floor. It clears the saved enemy records and reloads
        // the same index with fromup_or_down true, so chats can replay if the index is not below
        // the reached index.
        if (_map_enemys.Count > 0) {
            Utils.Instance.ShowTip(Localization.Get("tip_resetpoint_invalid"), 0);
            return;
        }
        //清除RecordMap中本地图所有怪物记录点
        DataControl.Instance.ClearMapState(false, Instance._cur_map_index);
        StartCoroutine(LoadMap(_cur_map_index));
    }

    public void RemoveEnemy(MapEnemyControl enemy) {
        // Only listed enemies change the count or honglian progress, so a repeat call adds no
        // extra progress.
        if (_map_enemys.Contains(enemy)) {
            _map_enemys.Remove(enemy);
            if (_cur_map_type == eMapType.NormalMaps)
                UIControl.Instance.RefreshEnemyCount(_map_enemys.Count);
            else if (_cur_map_type == eMapType.HongLian) {
                UIControl.Instance.AddHongLianProgress(
                    Economicystem.GetHongLianSingleEnemyProgress(
                        _cur_honglian_map_index));
            }
        }

        // The boss check runs even for an enemy that was not listed.
        if (_cur_map_type == eMapType.NormalMaps) {
            if (enemy._type == MapEnemyControl.MapEnemyType.Boss) {
                _can_go_down = true;
            }
        } else if (_cur_map_type == eMapType.HongLian) {
            // The last honglian floor finishes after a 0.5-second delay; any other cleared floor
            // opens the way and hides the barrier if one was spawned.
            if (_map_enemys.Count == 0) {
                if (_cur_honglian_map_index == HONGLIAN_MAP_MAX) {
                    StartCoroutine(HongLianOver());
                } else {
                    _can_go_up = true;

                    if (_cur_zhalan != null) {
                        _cur_zhalan.GetComponentInChildren<ZhaLanAppare>().Hide();
                    }
                }
            }
        }
    }

    IEnumerator HongLianOver() {
        yield return new WaitForSeconds(0.5f);
        UIControl.Instance.HongLianOver(true);
    }

    public int GetEnemyCount() {
        return _map_enemys.Count;
    }

    public void SetPlayerInvisible(bool invisible) {
        if (invisible) {
            // Invisible means 0.2 alpha, not fully hidden, and both directions fade over 0.15
            // seconds.
            TweenAlpha.Begin(_map_player_draw.gameObject, 0.15f, 0.2f);
        } else {
            TweenAlpha.Begin(_map_player_draw.gameObject, 0.15f, 1);
        }
    }

    public bool LoadingMap() {
        return _loading_map > 0;
    }

    public bool IsPlayerInvisible() {
        if (MapBuffManager.Instance.HasBuff(eMapBuffType.Invisible)) {
            return true;
        }
        return false;
    }

    //寻找一定距离范围内的怪物
    public List<MapEnemyControl> FindEnemys(float distance) {
        List<MapEnemyControl> enemys = new List<MapEnemyControl>();
        foreach (MapEnemyControl enemy in _map_enemys) {
            // Adds the parent's localPosition to bring the enemy into the same frame as
            // _player.localPosition. The range check includes the boundary, and a new list is
            // returned on each call.
            if ((enemy.transform.localPosition +
                 enemy.transform.parent.localPosition -
                 _player.localPosition).magnitude <= distance) {
                enemys.Add(enemy);
            }
        }
        return enemys;
    }

    //掉落红莲箱子
    public void DropHongLianChestToMap(Vector3 pos, int level) {
        // Parented to the map's item root so the chest is destroyed with the map.
        GameObject go = Utils.Instance.QuickInstantiate(_big_chest_honglian, _cur_map._map_item_parent.transform);
        if (pos == Vector3.zero) pos = _player.localPosition;
        go.transform.localPosition = pos;

        MapChestControl chest = go.GetComponent<MapChestControl>();
        chest._chestType = MapChestControl.ChestType.Honglian;
        chest._honglianLevel = level;
        chest.DropToGround();
    }

    //掉落战斗宝箱
    public void DropBattleChestToMap(eBattleChestType type, Vector3 pos, int level) {
        // The prefab comes from the enum value, and the level is stored in _honglianLevel for
        // every battle chest type.
        GameObject go = Utils.Instance.QuickInstantiate(_battle_chests[(int)type], _cur_map._map_item_parent.transform);
        if (pos == Vector3.zero) pos = _player.localPosition;
        go.transform.localPosition = pos;

        MapChestControl chest = go.GetComponent<MapChestControl>();
        switch (type) {
            case eBattleChestType.Blue:
                chest._chestType = MapChestControl.ChestType.BattleChestBlue;
                break;
            case eBattleChestType.Purple:
                chest._chestType = MapChestControl.ChestType.BattleChestPurple;
                break;
            case eBattleChestType.Green:
                chest._chestType = MapChestControl.ChestType.BattleChestGreen;
                break;
            case eBattleChestType.Yellow:
                chest._chestType = MapChestControl.ChestType.BattleChestYellow;
                break;
        }
        chest._honglianLevel = level;
        chest.DropToGround();
    }

    //掉落箱子
    public void DropBigChestToMap(Vector3 pos) {
        // UIControl._equip_or_item chooses the prefab: true gives the equipment chest, false the
        // item chest.
        GameObject go = Utils.Instance.QuickInstantiate(UIControl.Instance._equip_or_item?_big_chest_equip:_big_chest_item, _cur_map._map_item_parent.transform);
        if (pos == Vector3.zero) pos = _player.localPosition;
        go.transform.localPosition = pos;

        MapChestControl chest = go.GetComponent<MapChestControl>();
        chest.DropToGround();
        UIControl.Instance.SetMapChestOpen(true);
    }

    public void PlayerDead() {
        // Returns to the first floor of the current block of ten, so index 37 goes to 30; GoToMap
        // gives recovery only if that floor is beyond the reached index.
        GoToMap((_cur_map_index / 10) * 10, true);
    }

    public void RefreshTrapShowState() {
        foreach (MapTrapControl mtc in _trap_list) {
            mtc.RefreshShowState();
        }
    }

    public void SetSpriteSpringActive(bool active) {
        // Only NPCs flagged with _sprite_spring have their MapSpriteSpring effect switched.
        MapNPCControl[] mncs = _cur_map._map_item_parent.GetComponentsInChildren<MapNPCControl>();
        foreach (MapNPCControl mnc in mncs) {
            if (mnc._sprite_spring) {
                mnc.GetComponent<MapSpriteSpring>().SetEffect(active);
            }
        }
    }
}
