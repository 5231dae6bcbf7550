/*
 * Team setup screen. Start puts in each slot the hero whose saved position matches the slot's, or
 * null, then builds one selection view per hero. Views and heroes sit in two parallel lists filled
 * together, so RefreshHeroList can re-run Setup on each view with its own hero. DropHero gives the
 * slot holding a hero the same call a click on it makes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamSettingControl : MonoBehaviour {
	public static TeamSettingControl Instance;
	public HeroSlotControl[] _slots;
	public GameObject _hero_select_prefab;
	public Transform _hero_list_parent;
	List<HeroSelectControl> _hero_views = new List<HeroSelectControl>();
	List<CharControl> _view_heros = new List<CharControl>();

	public TeamSettingControl() {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		foreach(HeroSlotControl slot in _slots) {
			CharControl slot_hero = null;
			foreach(CharControl hero in DataControl.Instance._heros) {
				// If several heroes share a position, the last one in the list takes the slot.
				if(slot._hero_pos == hero._charState._position)
					slot_hero = hero;
			}
			slot.SetHeroIn(slot_hero);
		}
		foreach(CharControl hero in DataControl.Instance._heros) {
			HeroSelectControl view = Utils.Instance.QuickInstantiate(_hero_select_prefab, _hero_list_parent).GetComponent<HeroSelectControl>();
			view.Setup(hero);
			_hero_views.Add(view);
			_view_heros.Add(hero);
		}
	}

	/// <summary>
	/// True as soon as one slot holds no hero.
	/// </summary>
	public bool HasValidSlot() {
		foreach(HeroSlotControl slot in _slots) {
			if(!slot.ExistHero())
				return true;
		}
		return false;
	}

	public void DropHero(CharControl hero) {
		foreach(HeroSlotControl slot in _slots) {
			if(slot.GetHero() == hero) {
				slot.OnClickHeroPos();
				return;
			}
		}
	}

	public void RefreshHeroList() {
		for(int i = 0; i < _hero_views.Count; i++)
			_hero_views[i].Setup(_view_heros[i]);
	}
}
