/*
 * An item that only sets its icon name and carries a count.
 */
using UnityEngine;

public class Bread : ItemBase {
	public int _count;
	public Bread()
	{
		_iconName = "bread";
	}
}
