/*
 * Plays map feedback: a kill effect at a map position, and pickup animations spawned under the
 * player for gold, diamonds, experience and pet experience. Each pickup shows a "+count" label
 * that rises and is destroyed after one second. Gold and both experience pickups also send an
 * effect flying to a fixed point, destroyed after two seconds. Only the gold and diamond pickups
 * credit anything, through DataControl; the two experience methods are visual only. Other code
 * reaches the component through the static Instance.
 */
using UnityEngine;

public class MapEffectControl : MonoBehaviour {
	public static MapEffectControl Instance;
	public Transform _map_parent;
	public Transform _player;
	public GameObject _map_kill_enemy_effect;
	public GameObject _map_getgold_effect;
	public GameObject _map_getgold_show;
	public GameObject _map_getexp_effect;
	public GameObject _map_getexp_show;
	public GameObject _map_getpetexp_effect;
	public GameObject _map_getpetexp_show;
	public GameObject _map_getdiamond_show;
	public GameObject _shader_yellow_obj;
	public GameObject _shader_purple_obj;

	public string[] _tile_ground_names;
	public string[] _tile_wall_names;

	public MapEffectControl()
	{
		// Instance is set in the constructor, so it points at the most recently constructed
		// component and exists before Awake or Start run.
		Instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowMapKillEnemy(Vector2 pos)
	{
		GameObject effect_go = Utils.Instance.QuickInstantiate(_map_kill_enemy_effect, _map_parent);
		// pos is read in _map_parent's local space, with z flattened to 0.
		effect_go.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
	}

	public void MapGetGold(int gold_count)
	{
		GameObject go = Utils.Instance.QuickInstantiate (_map_getgold_effect, _player);
		// The coordinates are local to _player, the new object's parent; the 0.8 s flight ends
		// well before the 2 s destroy below.
		iTween.MoveTo (go, iTween.Hash ("x", -618, "y", 370, "time", 0.8f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		GameObject show_go = Utils.Instance.QuickInstantiate (_map_getgold_show, _player);
		UILabel show_label = show_go.GetComponentInChildren<UILabel> ();
		show_label.text = "+" + gold_count;
		// The label starts at the prefab's own local offset under the player, then rises to local
		// y 110.
		show_go.transform.localPosition = _map_getgold_show.transform.localPosition;
		iTween.MoveTo (show_go, iTween.Hash ("y", 110, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeOutSine));

		GameObject.Destroy (go, 2f);
		GameObject.Destroy (show_go, 1f);

		// The gold is credited at once, not when the animation ends.
		DataControl.Instance.AddGold (gold_count);
	}

	public void MapGetDiamond(int diamond_count)
	{
		GameObject show_go = Utils.Instance.QuickInstantiate (_map_getdiamond_show, _player);
		UILabel show_label = show_go.GetComponentInChildren<UILabel> ();
		show_label.text = "+" + diamond_count;
		show_go.transform.localPosition = _map_getdiamond_show.transform.localPosition;
		iTween.MoveTo (show_go, iTween.Hash ("y", 110, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeOutSine));
		
		GameObject.Destroy (show_go, 1f);
		
		DataControl.Instance.AddDiamond (diamond_count);
	}

	public void MapGetExp(int exp_count)
	{
		GameObject go = Utils.Instance.QuickInstantiate (_map_getexp_effect, _player);
		// The same flight as the gold effect, but to local (-600, 280); no currency is added here.
		iTween.MoveTo (go, iTween.Hash ("x", -600, "y", 280, "time", 0.8f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		GameObject show_go = Utils.Instance.QuickInstantiate (_map_getexp_show, _player);
		UILabel show_label = show_go.GetComponentInChildren<UILabel> ();
		show_label.text = "+" + exp_count;
		show_go.transform.localPosition = _map_getexp_show.transform.localPosition;
		iTween.MoveTo (show_go, iTween.Hash ("y", 110, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeOutSine));
		
		GameObject.Destroy (go, 2f);
		GameObject.Destroy (show_go, 1f);
	}

	public void MapGetPetExp(int exp_count)
	{
		GameObject go = Utils.Instance.QuickInstantiate (_map_getpetexp_effect, _player);
		iTween.MoveTo (go, iTween.Hash ("x", -600, "y", 280, "time", 0.8f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
		GameObject show_go = Utils.Instance.QuickInstantiate (_map_getpetexp_show, _player);
		UILabel show_label = show_go.GetComponentInChildren<UILabel> ();
		show_label.text = "+" + exp_count;
		show_go.transform.localPosition = _map_getpetexp_show.transform.localPosition;
		iTween.MoveTo (show_go, iTween.Hash ("y", 110, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeOutSine));
		
		GameObject.Destroy (go, 2f);
		GameObject.Destroy (show_go, 1f);
	}
}
