/*
 * Only holds the rune colour enum, whose first value is None.
 */
using UnityEngine;

public class RuneStone {
	public enum RuneType { None, Red, Yellow, Blue }
}
