/*
 * Shows an in-battle status card for one hero: its icon, HP and MP/shield bars, an animated EXP
 * bar and a skill-upgrade hint. Setup activates the card and fills everything. The EXP bar is then
 * driven by iTween through OnExpWidthUpdate. The icon click and RefreshUpgradeSkillState use the
 * hero stored by Setup.
 */
using UnityEngine;

public class HeroStateControl : MonoBehaviour {
	public UITexture _hero_icon;
	public UITexture _hp_progress;
    public UITexture _mp_progress;
	public UITexture _exp_progress;
	public Transform _upgrade_skill_tip;
	public Texture2D _tex2d_mana;
	public Texture2D _tex2d_hudu;
	private CharControl _hero;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}    

	public void Setup(CharControl hero) {
        gameObject.SetActive(true);
        this._hero = hero;
        _hero_icon.mainTexture = _hero._head_icon;
        if (_hero.IsDead()) {
            _hero_icon.color = Color.red;
        } else {
            _hero_icon.color = Color.white;
        }
        // Each bar shrinks by scaling its width and cropping the uvRect width by the same
        // fraction, so the texture is cut off rather than squeezed.
        float hp_per = _hero._charState._hp / _hero.HPMax();
		_hp_progress.transform.localScale = new Vector3(hp_per, 1, 1);
		_hp_progress.uvRect = new Rect(0, _hp_progress.uvRect.y, hp_per, _hp_progress.uvRect.height);

        float mp_per = _hero._charState._mp / _hero.MPMax();
		_mp_progress.transform.localScale = new Vector3(mp_per, 1, 1);
		_mp_progress.uvRect = new Rect(0, _mp_progress.uvRect.y, mp_per, _mp_progress.uvRect.height);

		if(_hero.HasHuDun()) {
			_mp_progress.mainTexture = _tex2d_hudu;
		} else {
			_mp_progress.mainTexture = _tex2d_mana;
		}

		// Integer percent: exp 45.9 truncates to 45, and 4500 / LevelUpExp 200 gives 22.
		int percent = (100 * (int)_hero._charState._exp) /  _hero._charState.LevelUpExp();
		// A new percent more than one point below the bar's current width is treated as a wrap
		// past full. At a width of 0.8 and a percent of 10, 10 < 79, so the bar fills to 100 in
		// 0.25 s and then runs from 0 to 10 after a 0.25 s delay. Otherwise it tweens straight to
		// the percent in 0.5 s.
		if(percent < _exp_progress.uvRect.size.x * 100 - 1) {
			iTween.ValueTo(gameObject, iTween.Hash("from", _exp_progress.uvRect.size.x * 100, "to", 100, "time", 0.25f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnExpWidthUpdate"));
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", percent, "time", 0.25f, "delay", 0.25f,"easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnExpWidthUpdate"));
		} else {
			iTween.ValueTo(gameObject, iTween.Hash("from", _exp_progress.uvRect.size.x * 100, "to", percent, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnExpWidthUpdate"));
		}

		RefreshUpgradeSkillState();
	}

	public void OnClickHeroIcon() {
        TeamInfoControl.Instance.ShowHeroIndex(_hero._char_index);
	}

	private void OnExpWidthUpdate(int value) {
		// Called by iTween with the tweened value. Scale and uv width are capped at 1.
		_exp_progress.transform.localScale = new Vector3(Mathf.Min(1, value / 100f), 1, 1);
        _exp_progress.uvRect = new Rect(0, 0, Mathf.Min(1, value / 100f), 1);
	}

	public void RefreshUpgradeSkillState() {
		// The hint shows only with unspent skill points at level 90 or lower. It is hidden by
		// shrinking it to near-zero scale, not by deactivating it.
		if(_hero._charState._skill_point > 0 && _hero._charState._level <= 90)
			_upgrade_skill_tip.localScale = Vector3.one;
		else
			_upgrade_skill_tip.localScale = new Vector3(0.001f, 0.001f, 1);
	}
}
