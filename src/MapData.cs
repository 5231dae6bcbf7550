/*
 * Places the player when a map loads: at _player_init_pos when the flag is true, else one tile
 * size lower in y than the map's LadderDown tile.
 */
using UnityEngine;

public class MapData : MonoBehaviour {
	public GameObject _map_item_parent;
	public Vector2 _player_init_pos;
	public string[] _chats = new string[0];

	public void InitMap(bool fromup_or_down) {
		if (fromup_or_down) {
			MapControl.Instance._player.localPosition = _player_init_pos;
			return;
		}
		// With several LadderDown tiles the last one found wins; with none the player is not
		// moved.
		foreach (TileControl tile in GetComponentsInChildren<TileControl>()) {
			if (tile._type == eTileType.LadderDown) {
				MapControl.Instance._player.localPosition = tile.GetPosInMap() - new Vector2(0, TileControl._tile_pixel_size);
			}
		}
	}
}
