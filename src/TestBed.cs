/*
 * A shared instance holding a trap count percent, 1 by default.
 */
using UnityEngine;

public class TestBed : MonoBehaviour {
	public static TestBed Instance;
	public float _trap_count_percent = 1;

	public TestBed() {
		Instance = this;
	}
}
