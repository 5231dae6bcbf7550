/*
 * Game enums whose numeric order matters: Scene casts loop indexes to the trap and map item types.
 */
using UnityEngine;

public enum eMapType { NormalMaps, HongLian, MuRunYuNiao }

public enum eTileType { Normal, Wall, GroundBlock, LadderDown, LadderUp }

public enum eTrapType { CutHP, CutMP, CutHPMP }

public enum eMapItemType { Hp, Mp }

public enum eMapBuffType { AddAtk, AddDef, AddMoveSpeed, ShowTrap, Invisible }

public enum eBattleChestType { Blue, Purple, Green, Yellow }
