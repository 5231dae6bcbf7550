/*
 * Base for map items that react to the player: subclasses call CustomUpdate each frame, which
 * fires OnMeetPlayer once when the player comes within 50 units and OnLeavePlayer once when the
 * player moves away.
 */
using UnityEngine;

public class MapItemControlBase : MonoBehaviour {
	bool _meet = false;

	// Use this for initialization
	protected void Start () {
		// Lower items get a higher depth, so they draw over items above them.
		GetComponent<UIWidget>().depth = Utils.GetMapItemDepth(transform.localPosition.y + transform.parent.localPosition.y, false);
	}

	protected void CustomUpdate () {
		Vector2 pos = new Vector2(transform.localPosition.x + transform.parent.localPosition.x,
		                          transform.localPosition.y + transform.parent.localPosition.y);
		bool near = (PlayerControl.Instance.GetPlayerPos() - pos).magnitude <= 50;
		if (near && !_meet) {
			_meet = true;
			OnMeetPlayer();
		} else if (!near && _meet) {
			_meet = false;
			OnLeavePlayer();
		}
	}

	protected virtual void OnMeetPlayer () {
	}

	protected virtual void OnLeavePlayer () {
	}
}
