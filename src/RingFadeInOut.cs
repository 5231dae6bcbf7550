/*
 * Pulses the first child forever: over 2 s it grows to 1.3 and fades to alpha 0.2, then over 2 s
 * it returns to full size and opacity.
 */
using UnityEngine;
using System.Collections;

public class RingFadeInOut : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Transform trans = transform.GetChild (0);
		if (trans != null) {
			StartCoroutine(TweenAlphaLoop(trans.gameObject));
		}
	}

	IEnumerator TweenAlphaLoop(GameObject go)
	{
		while (true) {
			iTween.ScaleTo (go, iTween.Hash ("scale", new Vector3 (1.3f, 1.3f, 1f), "islocal", true, "time", 2, "easetype", iTween.EaseType.easeInOutSine));
			TweenAlpha.Begin (go, 2, 0.2f);
			// Each wait matches the tween time, so one phase ends as the next starts.
			yield return new WaitForSeconds(2);
			iTween.ScaleTo (go, iTween.Hash ("scale", new Vector3 (1f, 1f, 1f), "islocal", true, "time", 2, "easetype", iTween.EaseType.easeInOutSine));
			TweenAlpha.Begin(go, 2, 1);
			yield return new WaitForSeconds(2);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
