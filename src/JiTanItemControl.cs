/*
 * Shows one of an altar's item choices and handles picking it. Setup draws the icon, colors and
 * type label, but hides the name as "????" under a lock mask. Show reveals the name and removes
 * the mask. OnChoose pays the price, drops the item at the player's map position, marks the altar
 * used, and grants pet EXP and pet-skill buffs.
 */
using UnityEngine;

public class JiTanItemControl : MonoBehaviour {
	public UITexture _item_tex;
	public UITexture _item_bg;
	public UILabel _item_name;
	public UILabel _item_lv;
	public UILabel _price;
    public UILabel _type;
	private ItemBase _item;
	private int _price_value;

    public GameObject _lock_mask;

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

	public void Setup(ItemBase item, int price) {
        // The mask goes on with every Setup, so a reused entry starts hidden until Show is called.
        _lock_mask.SetActive(true);
		_item = item;
		_price_value = price;

        // The price and level badge are cleared first; only the Equipment branch turns the badge
        // back on.
        _price.text = string.Empty;
		_item_lv.transform.parent.gameObject.SetActive(false);

		if(_item is HuFu) {
			_item_tex.mainTexture = Resources.Load<Texture2D>("HuFu/" + _item._iconName);
			_item_bg.color = Color.yellow;
            _item_name.color = Color.yellow;
            _type.text = Localization.Get("ui_hufu_title");
            _type.color = Color.yellow;
		} else if(_item is Equipment) {
			_item_tex.mainTexture = Resources.Load<Texture2D>("Equipments/" + _item._iconName);
			var equip = _item as Equipment;
			// An equipment's color depends on its style and star, and is applied to both the name
			// and the background.
			_item_name.color = _item_bg.color = Equipment.GetColor(equip._style, equip._star);
            _item_lv.text = "lv" + equip._level;
            _item_lv.transform.parent.gameObject.SetActive(true);
            _type.text = Localization.Get("ui_equip");
            _type.color = Color.green;

		} else if(_item is ConsumeItem) {
			_item_tex.mainTexture = Resources.Load<Texture2D>("Items/" + _item._iconName);
			var consume = _item as ConsumeItem;
			_item_name.color = _item_bg.color = Color.white;
            // The stack count is written, but its badge stays hidden.
            _item_lv.text = "" + consume._count;
            _item_lv.transform.parent.gameObject.SetActive(false);
            _type.text = Localization.Get("ui_jitan_item");
            _type.color = Color.white;
		}
        // The name is hidden for every item type until Show.
        _item_name.text = "????";

        // The type label is hidden entirely when the language is English.
        if (Localization.language == "English")
        {
            _type.gameObject.SetActive(false);
        }
	}

    public void Show()
    {
        _item_name.text = _item._descname;
        _lock_mask.SetActive(false);
    }

	public void OnChoose() {
		// AddGold takes a negative amount here, and everything after it runs only if it returns
		// true. OpenJiTanControl.Show passes a price of 0.
		if(DataControl.Instance.AddGold(-_price_value)) {
			MapControl.Instance.DropItemToMap(_item, true, MapControl.Instance._player.localPosition);
			// UseJiTan opens the altar, saves its chest state and closes the dialog.
			OpenJiTanControl.Instance.UseJiTan();
            // Pet EXP comes from the current enemy level and is truncated to an int.
            float exp = Economicystem.GetChestPetExp(MapControl.Instance.GetEnemyLevel());
            BattleAwardControl.Instance.AddPetExp((int)exp);

            // Each pet skill with a value above 0 grants a map buff carrying that value.
            if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HaoZhan) > 0)
                MapBuffManager.Instance.GetBuff(eMapBuffType.AddAtk, true, PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.HaoZhan));
            if (PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FangBei) > 0)
                MapBuffManager.Instance.GetBuff(eMapBuffType.AddDef, true, PetManager.Instance.GetPetSkillCurrentValue(PetSkill.SkillType.FangBei));
		}
	}

	public void OnClickItem() {
		// Opens the detail viewer that matches the item type; with no item this does nothing.
		if(_item != null) {
			if(_item is Equipment) {
				SingleItemShowControl.Instance.Show(_item as Equipment, EquipmentItemControl.EquipmentItemShowType.None, EquipmentItemControl.EquipmentItemType.Bag, -1);
			} else if(_item is ConsumeItem) {
				SingleConsumeItemControl.Instance.Show(_item as ConsumeItem, EquipmentItemControl.EquipmentItemShowType.None);
			} else if(_item is HuFu) {
				SingleHuFuControl.Instance.Show(_item as HuFu, EquipmentItemControl.EquipmentItemShowType.None, true);
			}
		}
	}
}
