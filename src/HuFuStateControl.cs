/*
 * Shows one talisman (HuFu) slot: its icon, up to five stars, a locked look, selection by
 * background texture, and a dimmed material marking. Setup is a coroutine that stores the talisman
 * and draws it after an optional delay. A click opens SingleHuFuControl for this slot and reports
 * it to HuFuManager.
 */
using UnityEngine;
using System.Collections;

public class HuFuStateControl : MonoBehaviour {
	public UITexture _hufu_texture;
	public UITexture _bg;
	public bool _locked;
	public int _index;
	public Texture2D _lock_tex;
	public Texture2D _normal_bg_tex;
	public Texture2D _sel_bg_tex;
	public GameObject[] _stars;

	public bool _current_effect;
	private HuFu _hufu;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

	public void RefreshLockedState() {
		// A locked slot shows the lock texture at half background alpha. An unlocked slot keeps
		// its texture unless it holds no talisman, and its alpha goes back to 1.
		if(_locked) {
			_hufu_texture.mainTexture = _lock_tex;
			_bg.color = new Color(_bg.color.r, _bg.color.g, _bg.color.b, 0.5f);
		} else {
			if(_hufu == null)
				_hufu_texture.mainTexture = null;
			_bg.color = new Color(_bg.color.r, _bg.color.g, _bg.color.b, 1f);
		}
	}

	public IEnumerator Setup(HuFu hufu, float delay) {
		_hufu = hufu;
		
		// For the current-effect slot, every hero's attributes are reset at once, before the
		// delay. The icon and stars change only after the delay.
		if(_current_effect)
		{
			foreach(CharControl hero in DataControl.Instance._heros)
			{
				hero.ResetAttribute();
			}
		}

		if(delay > 0)
			yield return new WaitForSeconds(delay);


		if(_hufu == null) {
			_hufu_texture.mainTexture = null;
		} else {
			_hufu_texture.mainTexture = Resources.Load<Texture2D>("HuFu/" + _hufu._iconName);
		}

		if(_hufu != null)
		{
			// Star i is shown when _star is greater than i, so _star 3 lights the first three
			// stars.
			_stars[0].SetActive(_hufu._star > 0);
			_stars[1].SetActive(_hufu._star > 1);
			_stars[2].SetActive(_hufu._star > 2);
			_stars[3].SetActive(_hufu._star > 3);
			_stars[4].SetActive(_hufu._star > 4);
		}
		else
		{
			_stars[0].SetActive(false);
			_stars[1].SetActive(false);
			_stars[2].SetActive(false);
			_stars[3].SetActive(false);
			_stars[4].SetActive(false);
		}
	}

	public HuFu GetHuFu() {
		return _hufu;
	}

	public bool IsSelected() {
		// Selection has no separate flag; it is read back from which background texture is set.
		return _bg.mainTexture == _sel_bg_tex;
	}

	public void SetSelected(bool sel) {
		if(sel) {
			_bg.mainTexture = _sel_bg_tex;
		} else {
			_bg.mainTexture = _normal_bg_tex;
		}
	}

	public void OnClicked() {
        // An empty slot ignores clicks unless it is the current-effect slot.
        if (!_current_effect && _hufu == null)
            return;
        SetSelected(true);
		SingleHuFuControl.Instance.Show(_hufu, EquipmentItemControl.EquipmentItemShowType.Select, _locked, _index, _current_effect);
		HuFuManager.Instance.SetHuFuSelected(this);
	}

    public void SetForMaterial(bool mat)
    {
        if (mat)
        {
            // Material marking tints icon and background reddish and halves the icon alpha. False
            // restores white at full alpha.
            _hufu_texture.color = new Color(0.9f, 0.5f, 0.5f);
            _hufu_texture.alpha = 0.5f;
            _bg.color = new Color(0.9f, 0.5f, 0.5f);
        }
        else
        {
            _hufu_texture.color = Color.white;
            _hufu_texture.alpha = 1f;
            _bg.color = Color.white;
        }
    }
}
