/*
 * Runs the altar dialog: three item choices and an unlock price. Show fills the three
 * JiTanItemControl entries from the altar's random items and reveals them only if the altar is
 * unlocked. UnlockJiTan pays the price and reveals them. UseJiTan, called when an item is chosen,
 * opens and saves the altar and closes the dialog. UseJiTan and UnlockJiTan use the altar stored
 * by Show.
 */
using UnityEngine;

public class OpenJiTanControl : MonoBehaviour {
	public static OpenJiTanControl Instance;
	public GameObject _open_jitan_dlg;
	public JiTanItemControl[] _items;
	bool _inited;
	MapJiTanControl _jitan;
    public GameObject _locked_dlg;
    public UILabel _unlock_price;

	public OpenJiTanControl() {
		// The static Instance is set when the component is constructed, so other scripts reach the
		// dialog through it.
		Instance = this;
	}

	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

	public bool IsShowing() {
		return _open_jitan_dlg.activeInHierarchy;
	}

	public void Show(MapJiTanControl jitan) {

        // An altar that is already opened brings up no dialog.
        if (jitan.IsOpened())
            return;
		_jitan = jitan;
        PlayerControl.Instance.ShowTopUI(true);
        _locked_dlg.SetActive(!_jitan.IsUnlocked());
		// Exactly three entries are filled from _random_items, each with price 0.
		for(int i = 0; i < 3; ++i) {
			_items[i].Setup(_jitan._random_items[i], 0);
            if (jitan.IsUnlocked())
            {
			    _items[i].Show();
            }
		}
		_open_jitan_dlg.SetActive(true);
        SoundManager.Instance.PlaySound("interface_popup_small");

        // The unlock price comes from the highest hero level and is cut by the KanJia pet skill
        // percent: 1000 gold with KanJia 20 becomes 800.
        float gold = Economicystem.GetOpenJitanGold(DataControl.Instance.GetHeroMaxLevel());
        if(PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.KanJia) > 0)
            gold = gold * (100 - PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.KanJia)) / 100;
        _unlock_price.text = Utils.GetNumberStr((int)gold);
	}

	public void OnClickClose() {
		_open_jitan_dlg.SetActive(false);
		PlayerControl.Instance.ShowTopUI(false);
	}

	public void UseJiTan() {
		_jitan.SetToOpenState();
		DataControl.Instance.SaveChestState(_jitan._index);
		OnClickClose();
	}

    public void UnlockJiTan()
    {
        float gold = Economicystem.GetOpenJitanGold(DataControl.Instance.GetHeroMaxLevel());
        if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.KanJia) > 0)
            gold = gold * (100 - PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.KanJia)) / 100;
        // The price is recomputed the same way as in Show. The unlock and reveal happen only if
        // the payment succeeds.
        if (DataControl.Instance.AddGold(-(int)gold))
        {
            _jitan.Unlock(true);
            _locked_dlg.SetActive(false);
            for (int i = 0; i < 3; ++i)
            {
                _items[i].Show();
            }
        }
    }
}
