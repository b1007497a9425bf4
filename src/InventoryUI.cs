/*
 * Prints the local player's inventory as log rows. Each equip slot gets one row with its item name
 * or "-", followed by " + " and each attachment. After that comes one backpack row per entry from
 * ItemCount.
 */
using System;
using UnityEngine;

public static class InventoryUI
{
	public static void RepaintInventory()
	{
		Inventory inventory = Player.localPlayer.m_inventory;
		foreach(Pickup.EquipSlots slot in Enum.GetValues(typeof(Pickup.EquipSlots)))
		{
			// None is the zero flag and is not a real slot, so it is skipped.
			if(slot == Pickup.EquipSlots.None)
				continue;

			Pickup equipment = inventory.GetEquipmentInSlot(slot);
			string row = slot + ": " + (equipment ? equipment.name : "-");

			int[] itemIndexies;
			inventory.GetAllAttatchedSlots(slot, out itemIndexies);
			for(int i = 0; i < itemIndexies.Length; i++)
			{
				row += " + " + inventory.GetPickupFromIndex(itemIndexies[i]).name;
			}

			Debug.Log(row);
		}

		Item[] items = inventory.ItemCount();
		for(int i = 0; i < items.Length; i++)
		{
			Pickup pickup = inventory.GetPickupFromIndex(items[i].m_index);
			// Non-stackable items appear once per copy in ItemCount (the tests expect Vest twice),
			// so each of their rows shows x1.
			Debug.Log("Backpack: " + pickup.name + " x" + (pickup.stackable ? inventory.GetCountOfItemInInventory(items[i].m_index) : 1));
		}
	}
}
