/*
 * Inventory record for one item index: its quantity plus lists of attach points and equip slots.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Item
{
	public int m_index;
	public int m_quanitity;

	public List<Pickup.AttatchSlot> attatchSlots = new List<Pickup.AttatchSlot>();
	public List<Pickup.EquipSlots> equipedSlots = new List<Pickup.EquipSlots>();

	public Item(int index)
	{
		m_index = index;
	}
}
