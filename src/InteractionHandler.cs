/*
 * Drops an item. It clears a slot's attachments first, optionally takes the amount out of the
 * inventory, and then spawns a single copy of the prefab and logs the count.
 */
using UnityEngine;

public class InteractionHandler : MonoBehaviour
{
	public void Drop(int index, int amount, bool removeFromInventory, Pickup.EquipSlots slot = Pickup.EquipSlots.None)
	{
		Inventory inventory = GetComponent<Player>().m_inventory;
		if(slot != Pickup.EquipSlots.None)
			inventory.RemoveAllAttatchmentsFromSlot(slot);

		if(removeFromInventory)
			amount = inventory.RemoveItem(index, amount, slot);

		if(amount <= 0)
			return;

		GameObject dropped = Instantiate(Inventory.database.GetDataEntry(index).prefab);
		Debug.Log("Dropped " + amount + " " + dropped.name);
	}
}
