/*
 * Weapon base holding the attach points it offers; GetAllAvailableSlots returns that same array.
 */
using UnityEngine;

public class TABGWeapon : MonoBehaviour
{
	public Pickup.AttatchSlot[] attatchSlots;

	public Pickup.AttatchSlot[] GetAllAvailableSlots()
	{
		return attatchSlots;
	}
}
