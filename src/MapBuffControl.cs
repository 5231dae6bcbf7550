/*
 * Shows a timed map buff's icon and a mm:ss countdown, and ends the buff at zero. Setup takes the
 * icon and default duration from MapBuffManager tables indexed by buff type. Update counts down
 * and, on reaching 0, removes the buff from the manager and destroys this widget.
 */
using UnityEngine;

public class MapBuffControl : MonoBehaviour {
	public UITexture _icon;
	public UILabel _left_time_label;
	public eMapBuffType _type;
	public float _left_time;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Dividing by timeScale (at least 0.1) makes the countdown follow real time. At timeScale
		// 2, a delta of 0.04 takes off 0.02.
		_left_time -= Mathf.Max(0, Time.deltaTime / Mathf.Max(0.1f, Time.timeScale));
		_left_time = Mathf.Max(0, _left_time);
        // Whole seconds as minutes and zero-padded seconds: 125.7 shows "2:05".
        _left_time_label.text = ((int)_left_time / 60).ToString("f0") + ":" + ((int)_left_time % 60).ToString("f0").PadLeft(2, '0');

		if(_left_time <= 0) {
			MapBuffManager.Instance.RemoveBuff(_type);
			Destroy(gameObject);
		}
	}

	public void Setup(eMapBuffType type) {
		_type = type;
		_icon.mainTexture = MapBuffManager.Instance._mapbuff_icons[(int)_type];
		_left_time = MapBuffManager.Instance._mapbuff_durations[(int)_type];
        _left_time_label.text = ((int)_left_time / 60).ToString("f0") + ":" + ((int)_left_time % 60).ToString("f0").PadLeft(2,'0');

	}


	public void RefreshDuration(bool add_or_reset, float duration = -1) {
		// True adds the given duration, or the default when duration is 0 or less. False raises
		// the time to at least the default without shortening it.
		if(add_or_reset) {
			if(duration > 0)
				_left_time += duration;
			else
				_left_time += MapBuffManager.Instance._mapbuff_durations[(int)_type];
		} else {
			_left_time = Mathf.Max(_left_time, MapBuffManager.Instance._mapbuff_durations[(int)_type]);
		}
	}
}
