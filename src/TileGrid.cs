/*
 * Holds a block of tiles and looks each one up by its _tile_pos.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileGrid : MonoBehaviour {
	public static int _grid_size = 5;
	public Vector2 _grid_pos = Vector2.zero;
	Dictionary<Vector2, TileControl> _tiles = new Dictionary<Vector2, TileControl>();
	// Use this for initialization
	void Start () {
		TileControl[] cs = transform.GetComponentsInChildren<TileControl> ();
		foreach (TileControl tc in cs) {
			// Two tiles with the same _tile_pos make Add throw.
			_tiles.Add(tc._tile_pos, tc);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Delete()
	{
		Destroy(gameObject);
	}

	public TileControl GetTile(Vector2 pos)
	{
		// A lookup needs an exact Vector2 match, and finds nothing before Start has run.
		if (_tiles.ContainsKey (pos)) {
			return _tiles[pos];
		}
		return null;
	}
}
