/*
 * Opens its panel for the hero at an index in DataControl's hero list, showing name, class, and
 * localized ui_level text with the level shown without decimals.
 */
using UnityEngine;

public class TeamInfoControl : MonoBehaviour {
	public static TeamInfoControl Instance;
	public GameObject _panel;
	public UILabel _name;
	public UILabel _class;
	public UILabel _level;

	public TeamInfoControl() {
		Instance = this;
	}

	public void ShowHeroIndex(int index) {
		CharControl hero = DataControl.Instance._heros[index];
		_panel.SetActive(true);
		_name.text = hero.GetName();
		_class.text = hero.GetClass();
		_level.text = Localization.Get("ui_level") + hero._charState._level.ToString("f0");
	}
}
