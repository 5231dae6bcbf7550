using UnityEngine;

public class HuFu : ItemBase {
	public enum HuFuType { HuiFuYaoJi, MoFaGuoZhi, ShengMingLvYe }

	public HuFuType _type;
	public int _star;
	// Percent of the charm's effect.
	public float _value;
}
