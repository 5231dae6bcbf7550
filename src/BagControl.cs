/*
 * Keeps the bag's item list in a lazily created singleton. AddItem either adds a stacking
 * consumable onto a matching stack or appends the item as a new entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class BagControl {
	const int BAG_SIZE = 40;

	static BagControl _instance;
	public static BagControl Instance {
		get {
			if (_instance == null) _instance = new BagControl();
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	public List<ItemBase> _items = new List<ItemBase>();

	// A stacking consumable joins one of its type already there; otherwise it needs a free place.
	public bool AddItem(ItemBase item) {
		ConsumeItem consume = item as ConsumeItem;
		if (consume != null && consume._overlap) {
			foreach (ItemBase have in _items) {
				ConsumeItem same = have as ConsumeItem;
				if (same != null && same._overlap && same._type == consume._type) {
					same._count += consume._count;
					return true;
				}
			}
		}
		// Only new entries count against the 40 places; a merge into an existing stack succeeds
		// even when the bag is full.
		if (_items.Count >= BAG_SIZE) {
			return false;
		}
		_items.Add(item);
		return true;
	}
}
