/*
 * A pet popup that fades its child textures to transparent, optionally rises 200 units, and
 * destroys itself after _show_duration seconds.
 */
using UnityEngine;

public class BattlePet : MonoBehaviour {
	public UITexture _pet_tex;
	public GameObject _pet_label;
	public float _show_duration = 4f;
	bool _moveUp = true;

	// Use this for initialization
	void Start () {
		UITexture[] texs = GetComponentsInChildren<UITexture>();
		foreach (UITexture tex in texs) {
			TweenAlpha.Begin(tex.gameObject, _show_duration, 0f);
		}
		// Setup has to run before Start for its moveUp choice to count here.
		if (_moveUp) {
			iTween.MoveTo(gameObject, iTween.Hash("y", transform.localPosition.y + 200f, "islocal", true, "time", _show_duration));
		}
		Destroy(gameObject, _show_duration);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Setup(string pet_iconname, bool moveUp, string message)
	{
		_moveUp = moveUp;
		_pet_tex.mainTexture = Resources.Load<Texture2D> ("Pet/" + pet_iconname);
		// A null or empty message hides the label.
		if (message != null && message.Length > 0) {
			_pet_label.SetActive (true);
			_pet_label.GetComponent<UILabel> ().text = message;
		} else {
			_pet_label.SetActive (false);
		}
	}
}
