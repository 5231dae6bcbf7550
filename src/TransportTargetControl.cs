/*
 * Turns its own game object on or off through SetEnable.
 */
using UnityEngine;

public class TransportTargetControl : MonoBehaviour {
	public void SetEnable(bool enable) {
		gameObject.SetActive(enable);
	}
}
