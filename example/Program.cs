using System;
using UnityEngine;

// The start: build the scene, let the first floor load, then walk onto its down ladder.
Scene.Build();
EngineHost.Run(2);
Console.WriteLine(UIControl.Instance._map_info.text);
Console.WriteLine("Enemies: " + UIControl.Instance._enemy_count.text);

foreach (TileControl tile in MapControl.Instance._cur_map.GetComponentsInChildren<TileControl>()) {
	if (tile._type == eTileType.LadderDown) {
		MapControl.Instance._player.localPosition = tile.GetPosInMap();
	}
}
EngineHost.Run(2);
Console.WriteLine(UIControl.Instance._map_info.text);
return 0;
