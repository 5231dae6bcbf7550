/*
 * Holds only enums for how and where equipment items show.
 */
using UnityEngine;

public class EquipmentItemControl : MonoBehaviour {
	public enum EquipmentItemShowType { None, Select }
	public enum EquipmentItemType { Bag }
}
