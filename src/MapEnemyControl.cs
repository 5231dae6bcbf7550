/*
 * A map enemy that fades in or out over 0.5 seconds and asks saved data whether it is dead, by a
 * key built from the map and its _index.
 */
using UnityEngine;

public class MapEnemyControl : MonoBehaviour {
	public enum MapEnemyType { Normal, Boss }
	public MapEnemyType _type;
	public int _index;

	public bool IsDead() {
		if (MapControl.Instance._cur_map_type == eMapType.HongLian) {
			// E.g. HongLian map 2, enemy 5 gives the key h_2_5; other map types use e_ with
			// _cur_map_index.
			return DataControl.Instance.IsEnemyDead("h_" + MapControl.Instance._cur_honglian_map_index + "_" + _index);
		}
		return DataControl.Instance.IsEnemyDead("e_" + MapControl.Instance._cur_map_index + "_" + _index);
	}

	public void FadeOut() {
		TweenAlpha.Begin(gameObject, 0.5f, 0);
	}

	public void FadeIn() {
		TweenAlpha.Begin(gameObject, 0.5f, 1);
	}
}
