/*
 * Describes an item prefab: its database index, its preferred and allowed equip slots, the attach
 * point it fills, and its inventory flags. Weapon components are looked up on the same object.
 */
using System;
using UnityEngine;

public class Pickup : MonoBehaviour
{
	/// <summary>
	/// Bit flags, so allowed slots combine with |; the rifle's WeaponSlot01 | WeaponSlot02 is 3.
	/// </summary>
	[Flags]
	public enum EquipSlots
	{
		None = 0,
		WeaponSlot01 = 1,
		WeaponSlot02 = 2,
		WeaponSlot03 = 4,
		ArmorSlot = 8,
		HeadSlot = 16,
		ThrowableSlot = 32
	}

	public enum AttatchSlot
	{
		None,
		Sight,
		Muzzle,
		Grip
	}

	public int m_itemIndex;

	public EquipSlots prefredSlot;
	public EquipSlots equipSlots;
	public AttatchSlot attatchSlot;

	public bool canExistInInventory;
	public bool stackable;

	public TABGWeapon TABGWeapon => GetComponent<TABGWeapon>();
	public Gun Gun => GetComponent<Gun>();
}
