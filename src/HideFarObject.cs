/*
 * Every half second of accumulated fixed-step time, shows the UISprites under this object that lie
 * within 2 units of the player and hides those farther away. Sprites 500 or more wide or high are
 * left alone. Children are gathered once in Start.
 */
using UnityEngine;

public class HideFarObject : MonoBehaviour {

	private float _refresh_cd;

	private UISprite[] _children;

	// Use this for initialization
	void Start () {
		_children = transform.GetComponentsInChildren<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate(){
		_refresh_cd += Time.deltaTime;

		if (_refresh_cd >= 0.5f) {
			_refresh_cd -= 0.5f;
				
			if(_children != null)
			{
				foreach(UISprite sprite in _children)
				{
					if(sprite == null || sprite.width >= 500 || sprite.height >= 500)
					{
						continue;
					}
					if((sprite.transform.position-PlayerControl.Instance._player.position).magnitude <= 2)
					{
						if (!sprite.enabled)
						{
							sprite.enabled = true;
						}
					}
					if((sprite.transform.position-PlayerControl.Instance._player.position).magnitude > 2)
					{
						if (sprite.enabled)
						{
							sprite.enabled = false;
						}
					}
				}
			}
		}

	}

}
