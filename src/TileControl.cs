/*
 * One map tile, whose type sets its sprite size, depth, and whether it counts as ground or
 * walkable. On start, a Normal tile may roll to spawn a trap, an item or a buff point through
 * MapControl. Each physics step, a ladder tile whose box holds the player moves the map down or up
 * once. Every tile shows its sprite only within 2 world units of the player.
 */
using UnityEngine;

public class TileControl : MonoBehaviour {
	public eTileType _type;
	public Vector2 _tile_pos = Vector2.zero;
	/// <summary>
	/// A tile's size in map pixels, and the size of the ladder trigger box in FixedUpdate.
	/// </summary>
	public static int _tile_pixel_size = 100;

	bool _used = false;
	UISprite _sprite;

	// Use this for initialization
	void Start () {
		_sprite = GetComponent<UISprite>();
		if (_type == eTileType.Wall) {
			_sprite.width = 102;
			_sprite.height = 135;
		}
		if (_type == eTileType.Normal) {
			// The rolls are independent and scaled by the trap percent, checked in order. At a
			// percent of 1: a trap 2% of the time, else an item 0.5% (MuRunYuNiao only), else a
			// buff point 0.01%.
			if (Random.Range (0f, 1f) <= 0.02f * TestBed.Instance._trap_count_percent) {
				// 出现陷阱
				MapControl.Instance.GenerateTrap(GetPosInMap() - new Vector2(0, 10));
			} else if (Random.Range (0f, 1f) <= 0.005f * TestBed.Instance._trap_count_percent) {
				if (MapControl.Instance._cur_map_type == eMapType.MuRunYuNiao) {
					MapControl.Instance.GenerateItem(GetPosInMap() - new Vector2(0, 20));
				}
			} else  if (Random.Range (0f, 1f) <= 0.0001f * TestBed.Instance._trap_count_percent) {
				MapControl.Instance.GenerateBuffPoint(GetPosInMap() - new Vector2(0, 20));
			}
		}
		if (_type == eTileType.LadderDown) {
			if (!MapControl.Instance._can_go_down) {
				// The locked name marks a ladder that can't be used yet; FixedUpdate strips it
				// once going down is allowed.
				_sprite.spriteName += "locked";
			} else {
				_sprite.spriteName = _sprite.spriteName.Replace("locked", string.Empty);
			}
		}

		SetDepth ();
	}

	public void SetDepth()
	{
		UISprite sprite = GetComponent<UISprite>();
		// Ground tiles sit 1000 below items at the same height, GroundBlock a further 1000 down,
		// and down-ladders 11 above plain ground.
		sprite.depth = Utils.GetMapItemDepth(transform.localPosition.y + transform.parent.localPosition.y, IsGround()) - (IsGround() ? 1000 : 0);
		if (_type == eTileType.GroundBlock) {
			sprite.depth -= 1000;
		} else if (_type == eTileType.LadderDown) {
			sprite.depth += 11;
		}
	}

	public bool IsGround()
	{
		return _type == eTileType.Normal || _type == eTileType.GroundBlock || _type == eTileType.LadderDown;
	}

	public bool CanGo()
	{
		// GroundBlock counts as ground but is never walkable; LadderUp is walkable only while
		// going up is allowed.
		return _type == eTileType.Normal || _type == eTileType.LadderDown || (_type == eTileType.LadderUp && MapControl.Instance._can_go_up);
	}

	public Vector2 GetPosInMap()
	{
		// Adds the grid's local offset, giving the position in the space of the grid's parent.
		return new Vector2(transform.localPosition.x + transform.parent.localPosition.x, 
		                   transform.localPosition.y + transform.parent.localPosition.y);
	}

	void FixedUpdate()
	{
		// _used makes a ladder fire only once, and nothing fires while a map is loading.
		if (!_used) {
			if (_type == eTileType.LadderDown || _type == eTileType.LadderUp) {
				Vector2 pos = GetPosInMap();
				// The trigger is a tile-sized box centred on the tile.
				if (new Rect(pos.x - _tile_pixel_size / 2f, pos.y - _tile_pixel_size / 2f, _tile_pixel_size, _tile_pixel_size).Contains(PlayerControl.Instance.GetPlayerPos())) {
					if (_type == eTileType.LadderDown && MapControl.Instance._can_go_down && !MapControl.Instance.LoadingMap()) {
						_used = true;
						MapControl.Instance.GoDown();
					} else if (_type == eTileType.LadderUp && MapControl.Instance._can_go_up && !MapControl.Instance.LoadingMap()) {
						_used = true;
						// On the HongLian map, an up-ladder also leads down.
						if (MapControl.Instance._cur_map_type == eMapType.HongLian) {
							MapControl.Instance.GoDown();
						} else {
							MapControl.Instance.GoUp();
						}
					}
				}
			}
		}

		if (_type == eTileType.LadderDown && MapControl.Instance._can_go_down && _sprite != null && _sprite.spriteName.Contains("locked") && !MapControl.Instance.LoadingMap()) {
			_sprite.spriteName = _sprite.spriteName.Replace("locked", string.Empty);
		}

		// The sprite is enabled within 2 world units of the player and disabled beyond; it is
		// toggled only when its state must change.
		if ((transform.position - PlayerControl.Instance._player.position).magnitude <= 2f && !_sprite.enabled) {
			_sprite.enabled = true;
		} else if ((transform.position - PlayerControl.Instance._player.position).magnitude > 2f && _sprite.enabled) {
			_sprite.enabled = false;
		}
	}
}
