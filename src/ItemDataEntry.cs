/*
 * Pairs an item's prefab GameObject with that prefab's Pickup component.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemDataEntry
{
	public GameObject prefab;
	public Pickup pickup;
}
