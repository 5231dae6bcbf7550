/*
 * Marks a map NPC with one flag, _sprite_spring.
 */
using UnityEngine;

public class MapNPCControl : MonoBehaviour {
	public bool _sprite_spring;
}
