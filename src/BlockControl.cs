using UnityEngine;

public class BlockControl : MonoBehaviour {
	/// <summary>
	/// Static, so it is one value shared by every block.
	/// </summary>
	public static int _block_grid_size = 8;

	public string _grid_name;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
