using UnityEngine;

public class MapHpMpControl : MapItemControlBase {
	public eMapItemType _type;
	public float _delay_effect;

	// Use this for initialization
	void Start () {
		base.Start();
	}

	// Update is called once per frame
	void Update () {
		if (_delay_effect > 0) {
			_delay_effect -= Time.deltaTime;
			return;
		}
		CustomUpdate();
	}

	protected override void OnMeetPlayer () {
		MapControl.Instance.OnMeetMapItem(_type);
		Destroy(gameObject);
	}
}
