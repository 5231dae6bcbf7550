/*
 * Shared item fields; each new instance starts with a price of 20.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemBase  {
	public string _iconName;
	public string _descname;
	public bool _isnew;

	public bool _locked;

	public int _price;

	public ItemBase(){
		_price = 20;
	}

}
