/*
 * Turns its effect object on or off through SetEffect.
 */
using UnityEngine;

public class MapSpriteSpring : MonoBehaviour {
	public GameObject _effect;

	public void SetEffect(bool on) {
		_effect.SetActive(on);
	}
}
