/*
 * Fills one hero row of a team-selection list and lets a click place that hero into a team slot or
 * take it out. Setup stores the hero and copies its level, power, HP, MP or shield, and EXP into
 * the labels and bars. RefreshState and both click handlers read the stored hero, so Setup must
 * run first. A click on an unplaced hero uses the first empty slot in TeamSettingControl's list,
 * and HeroSlotControl.SetHeroIn then refreshes that list.
 */
using UnityEngine;

public class HeroSelectControl : MonoBehaviour {
    public GameObject _inbattle;

	public UITexture _hero_draw;
	public UILabel _hero_name;
	public UILabel _lv;
	public UILabel _class;
	public UILabel _power;
	public UILabel _hp;
	public UILabel _mp;
	public UILabel _exp;
	public UITexture _hp_bar;
	public UITexture _mp_bar;
	public UITexture _exp_bar;
	private CharControl _hero;
    public GameObject _lock;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Setup(CharControl hero) {
		_hero = hero;
		_hero_draw.mainTexture = hero._head_icon;
		_hero_name.text = hero.GetName();
		_lv.text = Localization.Get("ui_level") + hero._charState._level.ToString("f0");
		_class.text = hero.GetClass();
		_power.text = Localization.Get("attr_zhanli") + hero._charAttribute.Gs.ToString("f0");
		_hp.text = Localization.Get("ui_hp") + ":" + hero._charState._hp.ToString("f0") + "/" + hero.HPMax().ToString("f0");
		if(_hero.HasHuDun()) {
			// With a shield, the current and max values are both scaled by Mana_shield:
			// Mana_shield 2, mp 30 and Mana 50 show "60/100". The bar below still uses the raw
			// mp/MPMax ratio.
			_mp.text = Localization.Get("ui_hudun") + ":" + (hero._charAttribute.Mana_shield * hero._charState._mp).ToString("f0") + "/" + (hero._charAttribute.Mana_shield * hero._charAttribute.Mana).ToString("f0");
		} else {
			_mp.text = Localization.Get("ui_mp") + ":" + hero._charState._mp.ToString("f0") + "/" + hero.MPMax().ToString("f0");
		}
        if(hero._charState.CanLevelUp()) 
		    _exp.text = Localization.Get("ui_exp") + ":" + hero._charState._exp.ToString("f0") + "/" + hero._charState.LevelUpExp().ToString("f0");
        else
            _exp.text = Localization.Get("ui_exp") + ": [ffdd00]MAX";
		// The exp is truncated to an int before the float division, so 45.7 of 100 fills the bar
		// to 45%.
		Utils.SetUITexturePercent(_exp_bar, (int)hero._charState._exp / (float)hero._charState.LevelUpExp());
		Utils.SetUITexturePercent(_hp_bar, hero._charState._hp / hero.HPMax());
		Utils.SetUITexturePercent(_mp_bar, hero._charState._mp / hero.MPMax());
        _lock.SetActive(!_hero._charState._unlocked);
        RefreshState();
		if(_hero.HasHuDun())
		{
			_mp_bar.color = new Color(1, 0.5f, 0);
		}
		else
		{
			_mp_bar.color = new Color(0, 0.55f, 1);
		}
	}

	public void RefreshState() {
		// A position of 0 or more means the hero sits in a team slot, and a negative one means it
		// is unplaced. Both branches reset the tint to white, so an earlier dead tint is cleared
		// before the dead check below.
		if(_hero._charState._position >= 0) {
			_hero_draw.color = Color.white;
			_inbattle.SetActive(true);
		} else {
			_hero_draw.color = Color.white;
			_inbattle.SetActive(false);
		}
		if(_hero.IsDead()) {
			_hero_draw.color = new Color(1, 0.5f, 0.5f);
		}
	}

	public void OnClickSelect() {
        // Locked heroes open the detail view and are not placed.
        if(!_hero._charState._unlocked)
        {
            OnClickShowDetail();
            return;
        }
		if(_hero._charState._position < 0) {
			if(TeamSettingControl.Instance.HasValidSlot()) {
				// Slots are scanned in list order and the first empty one is taken. SetPosition
				// runs before SetHeroIn, so the hero already has its slot position when SetHeroIn
				// triggers the team-list refresh.
				foreach(HeroSlotControl slot in TeamSettingControl.Instance._slots) {
					if(!slot.ExistHero()) {
                        _hero.SetPosition(slot._hero_pos);
						RefreshState();
						slot.SetHeroIn(_hero);
						break;
					}
				}
			} else {
				Utils.Instance.ShowTip(Localization.Get("tip_failed_shangzhen"), 0);
			}
		} else {
			// A hero that is already placed is taken out of the team through the team-setting
			// controller.
			TeamSettingControl.Instance.DropHero(_hero);
		}
	}

	public void OnClickShowDetail() {
        TeamInfoControl.Instance.ShowHeroIndex(_hero._char_index);
	}
}
