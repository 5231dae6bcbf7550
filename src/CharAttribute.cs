/*
 * Numeric hero attributes; CharControl.ResetAttribute fills Life, Mana and Gs.
 */
using UnityEngine;

public class CharAttribute {
	public float Gs;
	public float Life;
	public float Mana;
	public float Mana_shield;
	public float Life_potion;
	public float Mana_potion;
}
