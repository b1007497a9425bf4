/*
 * Component that makes a pickup wearable gear and carries its damage multiplier, such as 0.6 for
 * the vest.
 */
using UnityEngine;

public class EquipableGear : MonoBehaviour
{
	public float damageFactor;
}
