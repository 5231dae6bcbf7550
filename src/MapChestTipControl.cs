/*
 * Shows a "chest obtained" popup and then flies the chest icon to the HUD chest position. Setup
 * picks the equipment or talisman chest and its text and starts the coroutine. The coroutine waits
 * while other UI is open, fades in, holds, fades out while Update moves the chest and iTween
 * shrinks it, then destroys the popup.
 */
using UnityEngine;
using System.Collections;

public class MapChestTipControl : MonoBehaviour {

	public GameObject _chest_equpment;
	public GameObject _chest_hufu;
	private GameObject _cur_chest;
	public UILabel _chest_info;

	float _move_time;
	bool _startmove;
	Vector3 _orig_pos;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        if (_startmove)
        {
			// The lerp factor goes from 0 to 1 over 0.5 s and then holds at the target.
			_move_time += Time.deltaTime * 2;
			_move_time = Mathf.Min(_move_time, 1);
            _cur_chest.transform.position = Vector3.Lerp(_orig_pos, UIControl.Instance._map_chest_pos.position, _move_time);
        }
	}

	public void Setup(bool equipbox_or_hufubox) {
		_chest_equpment.SetActive(equipbox_or_hufubox);
		_chest_hufu.SetActive(!equipbox_or_hufubox);
		_cur_chest = equipbox_or_hufubox ? _chest_equpment : _chest_hufu;
		_chest_info.text = Localization.Get(equipbox_or_hufubox ? "ui_getequipbox" : "ui_getitembox");
		StartCoroutine(ShowMapChestTipAsyc());
	}

    IEnumerator ShowMapChestTipAsyc()
    {
        yield return new WaitForSeconds(1);
        // While player UI is showing, this is polled every 0.5 s, so the popup can be postponed
        // indefinitely.
        while (PlayerControl.Instance.IsShowingUI())
        {
            yield return new WaitForSeconds(0.5f);
        }
		TweenAlpha.Begin(gameObject, 0.5f, 1);
		yield return new WaitForSeconds(2f);
		TweenAlpha.Begin(gameObject, 0.5f, 0);
        _startmove = true;
        // The start position is taken in the same step as the flag, before any frame where Update
        // can read it.
        _orig_pos = _cur_chest.transform.position;
        iTween.ScaleTo(_cur_chest, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds(2f);
		// The object is destroyed 2 s after the move starts.
		Destroy(gameObject);
    }
}
