/*
 * After _delay seconds, a texture grows up into place from 50 units below over 0.5 s; Hide plays
 * the same motion in reverse.
 */
using UnityEngine;

public class ZhaLanAppare : MonoBehaviour {
	UITexture _draw;
	public float _delay = 1f;
	public bool _autoset_depth = true;
	// Use this for initialization
	void Start () {
		UITexture draw = GetComponent<UITexture>();
		if (_autoset_depth) {
			// The depth is keyed to the texture's lower edge, in the parent's y, plus 10.
			draw.depth = Utils.GetMapItemDepth(transform.parent.localPosition.y - draw.height / 2f + 10, false);
		}
		// Invoke and the onupdate callbacks find methods by name, so renaming Appare or
		// OnValueChanged breaks them.
		Invoke("Appare", _delay);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Appare()
	{
		_draw = GetComponent<UITexture>();
		if (_draw == null) {
			return;
		}
		iTween.ValueTo(gameObject, iTween.Hash (
			"from", 0, 
			"to", 1,
			"time", 0.5f, 
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "OnValueChanged",
			"onupdatetarget", gameObject
			));
	}
	
	void OnValueChanged(float value)
	{
		if (_draw == null) {
			return;
		}
		// At value 0.5, y is -25, the vertical scale is 0.51, and the UV rect shows the top half
		// of the texture; the 0.01 keeps the scale above zero.
		_draw.transform.localPosition = new Vector3(0, -50 + value * 50, 0);
		_draw.transform.localScale = new Vector3(1, value + 0.01f, 1);
		_draw.uvRect = new Rect(0, 1 - value, 1, value);
	}

	public void Hide()
	{
		_draw = GetComponent<UITexture>();
		if (_draw == null) {
			return;
		}
		iTween.ValueTo(gameObject, iTween.Hash (
			"from", 1, 
			"to", 0,
			"time", 0.5f, 
			"easetype", iTween.EaseType.easeInOutSine,
			"onupdate", "OnValueChanged",
			"onupdatetarget", gameObject
			));
	}
}
