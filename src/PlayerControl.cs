/*
 * Registers itself as Instance when constructed, gives the player's local x and y, and shows or
 * hides the top UI while remembering which.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {
	public static PlayerControl Instance;
	public Transform _player;
	public GameObject _top_ui;
	bool _showing_ui;

	public PlayerControl() {
		Instance = this;
	}

	public Vector2 GetPlayerPos() {
		return new Vector2(_player.localPosition.x, _player.localPosition.y);
	}

	public void ShowTopUI(bool show) {
		_top_ui.SetActive(show);
		_showing_ui = show;
	}

	public bool IsShowingUI() {
		return _showing_ui;
	}
}
