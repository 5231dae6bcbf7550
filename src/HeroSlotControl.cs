/*
 * Shows one team position as either a hero image or an empty placeholder. A dead hero gets a red
 * background, a black image and the dead marker. SetHeroIn is the one place the slot's hero
 * changes, and it always ends by refreshing the team list. Clicking a filled slot removes its hero
 * unless that would leave no placed hero.
 */
using UnityEngine;

public class HeroSlotControl : MonoBehaviour {
	public int _hero_pos;
	public UITexture _hero_draw;
	public GameObject _empty_show;
    public UITexture _bg;
    public GameObject _dead;
	private CharControl _hero;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetHeroIn(CharControl hero) {
        _hero = hero;
        if (_hero == null)
        {
			_hero_draw.gameObject.SetActive(false);
			_empty_show.SetActive(true);
            _bg.color = new Color(0.8f, 0.8f, 0.8f);
            _dead.SetActive(false);
        }
        else
        {
            _hero_draw.gameObject.SetActive(true);
            _hero_draw.mainTexture = _hero._img;
            _empty_show.SetActive(false);
        }

		// The image is moved back to the slot centre on every call, which also undoes any offset
		// left by dragging.
		_hero_draw.transform.localPosition = Vector3.zero;
        if (hero != null)
        {
            if (hero.IsDead())
            {
                _bg.color = new Color(1, 0.5f, 0.5f);
                _hero_draw.color = Color.black;
                _dead.SetActive(true);
            }
            else
            {
                _bg.color = new Color(0.8f, 0.8f, 0.8f);
                _hero_draw.color = Color.white;
                _dead.SetActive(false);
            }
        }
		TeamSettingControl.Instance.RefreshHeroList();
	}

	public void OnClickHeroPos() {
		if(_hero != null) {
            // Counts unlocked heroes whose position is 0 or more across all heroes. If this is 1
            // or less, removal is refused with a tip and the slot keeps its hero.
            int cur_team_num = 0;
            foreach(CharControl c in DataControl.Instance._heros)
            {
                if (c._charState._unlocked && c._charState._position >= 0)
                    cur_team_num++;
            }
            if (cur_team_num <= 1)
            {
                Utils.Instance.ShowTip(Localization.Get("tip_one_hero_atleast"), 0);
                return;
            }
			// Position -1 marks the hero as unplaced, which matches the 0-or-more test used for
			// placed heroes.
			_hero.SetPosition(-1);
			SetHeroIn(null);
		}
		TeamSettingControl.Instance.RefreshHeroList();
	}

	public bool ExistHero() {
		return _hero != null;
	}

	public CharControl GetHero() {
		return _hero;
	}
}
