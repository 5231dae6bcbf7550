using UnityEngine;

public class AutoRotate : MonoBehaviour {
	public Vector3 _rotate_speed;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is in degrees per second on each axis, scaled by frame time so the spin rate does
		// not depend on frame rate.
		transform.localEulerAngles += new Vector3 (_rotate_speed.x * Time.deltaTime, _rotate_speed.y * Time.deltaTime, _rotate_speed.z * Time.deltaTime);
	}
}
