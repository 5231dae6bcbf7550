/*
 * An item that only sets its icon name and carries a count.
 */
using UnityEngine;

public class ExpBook : ItemBase {
	public int _count;
	public ExpBook()
	{
		_iconName = "exp_book";
	}
}
