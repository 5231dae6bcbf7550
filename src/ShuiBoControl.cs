/*
 * Repeatedly drifts this object left 40 to 120 units while fading it in and out, then puts it back
 * near its start with a small random offset.
 */
using UnityEngine;
using System.Collections;

public class ShuiBoControl : MonoBehaviour {
	Vector3 _init_pos;
	// Use this for initialization
	void Start () {
		_init_pos = transform.localPosition;
		StartCoroutine(ShowLoop());
	}

	IEnumerator ShowLoop()
	{
		// A random first delay keeps several copies out of step.
		yield return new WaitForSeconds(Random.Range(0.3f, 5f));
		while (true) {
			iTween.MoveTo(gameObject, iTween.Hash("x", _init_pos.x - Random.Range(40f, 120f), "time", 4, "islocal", true, "easetype", iTween.EaseType.linear));
			TweenAlpha.Begin(gameObject, 2, 1);
			yield return new WaitForSeconds(2);
			TweenAlpha.Begin(gameObject, 2, 0);
			// The waits total 4.2 to 6 s, so the 4 s drift ends before the reset.
			yield return new WaitForSeconds(Random.Range(2.2f, 4f));
			transform.localPosition = _init_pos + new Vector3(Random.Range(-10f, 10f), Random.Range(-4f, 4f), 0f);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
