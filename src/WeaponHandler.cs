/*
 * Tracks the active weapon slot, starting at WeaponSlot01.
 */
using UnityEngine;

public class WeaponHandler : MonoBehaviour
{
	public Pickup.EquipSlots CurrentWeapon { get; set; } = Pickup.EquipSlots.WeaponSlot01;
}
