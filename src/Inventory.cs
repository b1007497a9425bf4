/*
 * Tracks a player's items as counts per loot-database index, where each unit of an item carries a
 * pair of parallel entries: the equip slot it occupies and the attachment slot it fills. A unit
 * with both entries None sits in the backpack. A unit with only an equip slot is the equipment in
 * that slot, and one with both set is an attachment mounted on the weapon in that equip slot.
 * Initialize must run first to size the item array from the database, and every later query or
 * move scans or rewrites these entries. Ammo, fire mode and weapon object for the three weapon
 * slots are held separately and travel with a weapon when slots are swapped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Inventory
{
	/// <summary>
	/// Shared by every inventory and fetched from LootDatabase.Instance only while unset; item
	/// indexes throughout this class are indexes into it.
	/// </summary>
	public static LootDatabase database;

	/// <summary>
	/// One Item per database entry, at the same index. An Item's m_quanitity must match the length
	/// of its attatchSlots and equipedSlots lists, which AddItem, RemoveItem and RemoveEquipable
	/// keep in step.
	/// </summary>
	public Item[] items;

	public WeaponHandler weaponHandler;
	public Player player;

	/// <summary>
	/// Ammo, fire mode and weapon object for each weapon slot live here rather than on the Item, so
	/// ChangeEquipSlot swaps them explicitly whenever two weapon slots trade contents.
	/// </summary>
	public int weapon01Ammo;
	public int weapon02Ammo;
	public int weapon03Ammo;

	public GameObject weapon01;
	public GameObject weapon02;
	public GameObject weapon03;

	public int weapon01FireMode;
	public int weapon02FireMode;
	public int weapon03FireMode;

	public Pickup.EquipSlots throwableWeapon;

	public bool dualWielding;

	/// <summary>
	/// Database indexes whose prefab has a Grenade component, built once in Initialize so grenade
	/// queries don't scan the whole database.
	/// </summary>
	List<int> m_allGrenades;

	/// <summary>
	/// Every Item is recreated from its index, so earlier slot tags are discarded. Grenade types
	/// are detected from the prefab of each database entry.
	/// </summary>
	public void Initialize(Player player)
	{
		weaponHandler = player.GetComponent<WeaponHandler>();
		this.player = player;

		if(!database)
			database = LootDatabase.Instance;

		m_allGrenades = new List<int>();
		items = new Item[database.ItemCount];
		for(int i = 0; i < items.Length; i++)
		{
			items[i] = new Item(i);

			if(database.GetDataEntry(i).prefab.GetComponent<Grenade>())
				m_allGrenades.Add(i);
		}
	}

	/// <summary>
	/// Looks the Pickup up in the shared database by index; no inventory state is read.
	/// </summary>
	public Pickup GetPickupFromIndex(int index)
	{
		return database.GetDataEntry(index).pickup;
	}

	/// <summary>
	/// Only the three weapon slots hold ammo; any other slot is ignored here and reads back as 0
	/// from GetWeaponAmmo.
	/// </summary>
	public void SetWeaponAmmo(Pickup.EquipSlots weapon, int ammo)
	{
		switch(weapon)
		{
			case Pickup.EquipSlots.WeaponSlot01:
			{
				weapon01Ammo = ammo;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot02:
			{
				weapon02Ammo = ammo;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot03:
			{
				weapon03Ammo = ammo;
				break;
			}
		}
	}

	/// <summary>
	/// The check uses the whole quantity, so a grenade type is listed even when all its units sit
	/// in the throw slot.
	/// </summary>
	public int[] GetAllGrenadeTypesInInventory()
	{
		List<int> res = new List<int>();

		for(int i = 0; i < m_allGrenades.Count; i++)
		{
			if(items[m_allGrenades[i]].m_quanitity > 0)
				res.Add(m_allGrenades[i]);
		}

		return res.ToArray();
	}

	/// <summary>
	/// Drops each equipped slot one unit at a time, except the throw slot, which drops every unit
	/// of its type there, then drops the backpack entries. ItemCount is called only after the
	/// equipment drops have run.
	/// </summary>
	public void DropAllItems()
	{
		// Weapon 01
		Pickup equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot01);
		
		// Weapon 02
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot02);
		
		// Weapon 03
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot03);
		
		// Armor
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.ArmorSlot);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.ArmorSlot);
		
		// Head
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.HeadSlot);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.HeadSlot);
		
		// Throwable
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, GetCountInThrowSlot(equippedweapon.m_itemIndex), true, Pickup.EquipSlots.ThrowableSlot);
		
		// Backpack Items
		Item[] backpackItems = ItemCount();
		// ItemCount excludes equipped and attached units. A non-stackable type appears once per
		// backpack unit, and each entry passes the Item's whole m_quanitity to Drop.
		for(int i = 0; i < backpackItems.Length; i++)
		{
			player.m_interactionHandler.Drop(backpackItems[i].m_index, backpackItems[i].m_quanitity, true);
		}
	}

	public Pickup GetFirstGrenade()
	{
		return GetFirstGrenade(out _);
	}

	/// <summary>
	/// Scans only backpack entries, so a type held entirely in the throw slot isn't found.
	/// quanitity is the Item's total count, including units outside the backpack. Returns null with
	/// 0 when the backpack has no grenade.
	/// </summary>
	public Pickup GetFirstGrenade(out int quanitity)
	{
		Item[] backpackItems = ItemCount();
		for(int i = 0; i < backpackItems.Length; i++)
		{
			if(GetPickupFromIndex(backpackItems[i].m_index).gameObject.GetComponent<Grenade>())
			{
				quanitity = backpackItems[i].m_quanitity;
				return GetPickupFromIndex(backpackItems[i].m_index);
			}
		}

		quanitity = 0;
		return null;
	}

	/// <summary>
	/// Returns false when the throw slot already holds a weapon; otherwise any throwables there go
	/// back to the backpack first, so the slot holds a single type. The weapon's attachments are
	/// detached before its unit is retagged ThrowableSlot, since attachments are matched by equip
	/// slot and would otherwise stay tagged to the emptied weapon slot.
	/// </summary>
	public bool PutWeaponInThrowslot(Pickup.EquipSlots weapon)
	{
		Pickup tmpequippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot);
		if(tmpequippedweapon)
		{
			if(tmpequippedweapon.TABGWeapon)
				return false;

			int throwslottype = GetTypeInThrowSlot();
			RemoveObjectsInThrowSlot(throwslottype, GetCountInThrowSlot(throwslottype));
		}

		int itemindex = GetEquipmentInSlot(weapon).m_itemIndex;
		for(int i = 0; i < items[itemindex].equipedSlots.Count; i++)
		{
			if(items[itemindex].equipedSlots[i] == weapon)
			{
				RemoveAllAttatchmentsFromSlot(weapon);

				items[itemindex].equipedSlots[i] = Pickup.EquipSlots.ThrowableSlot;
				return true;
			}
		}
		
		Debug.LogError("Could not equip weapon in throw slot! -- Did not find weapon");
		return false;
	}

	/// <summary>
	/// Works on Player.localPlayer's inventory, which need not be this instance; each Detatch
	/// returns that unit to the backpack.
	/// </summary>
	public void RemoveAllAttatchmentsFromSlot(Pickup.EquipSlots slot)
	{
		var allAttatched = Player.localPlayer.m_inventory.GetAllAttatchedSlots(slot);
		for(int a = 0; a < allAttatched.Length; a++)
		{
			Player.localPlayer.m_inventory.Detatch(slot, allAttatched[a]);
		}
	}

	/// <summary>
	/// Retags the first unit of the equipped item whose equip slot matches; attachments tagged with
	/// the old slot are left as they are.
	/// </summary>
	public void PutWeaponInHelmetSlot(Pickup.EquipSlots weapon)
	{
		int itemindex = GetEquipmentInSlot(weapon).m_itemIndex;
		for(int i = 0; i < items[itemindex].equipedSlots.Count; i++)
		{
			if(items[itemindex].equipedSlots[i] == weapon)
			{
				items[itemindex].equipedSlots[i] = Pickup.EquipSlots.HeadSlot;
				return;
			}
		}
		
		Debug.LogError("Could not equip weapon in helmet slot! -- Did not find weapon");
	}

	/// <summary>
	/// A throwable goes into WeaponSlot03 only when its preferred slot is WeaponSlot03; otherwise
	/// the call returns with nothing changed and nothing logged.
	/// </summary>
	public void PutThrowableInWeaponSlot(Pickup.EquipSlots slot)
	{
		int itemindex = GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot).m_itemIndex;
		for(int i = 0; i < items[itemindex].equipedSlots.Count; i++)
		{
			if(items[itemindex].equipedSlots[i] == Pickup.EquipSlots.ThrowableSlot)
			{
				if(slot == Pickup.EquipSlots.WeaponSlot03 && GetPickupFromIndex(itemindex).prefredSlot != Pickup.EquipSlots.WeaponSlot03)
					return;

				items[itemindex].equipedSlots[i] = slot;
				return;
			}
		}
		
		Debug.LogError("Could not equip weapon in helmet slot! -- Did not find weapon");
	}

	public int GetWeaponAmmo(Pickup.EquipSlots weapon)
	{
		int res = 0;

		switch(weapon)
		{
			case Pickup.EquipSlots.WeaponSlot01:
			{
				res = weapon01Ammo;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot02:
			{
				res = weapon02Ammo;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot03:
			{
				res = weapon03Ammo;
				break;
			}
		}

		return res;
	}


	/// <summary>
	/// Same slot mapping as the ammo pair: non-weapon slots are ignored, and GetWeaponFireMode
	/// returns 0 for them.
	/// </summary>
	public void SetWeaponFireMode(Pickup.EquipSlots weapon, int mode)
	{
		switch(weapon)
		{
			case Pickup.EquipSlots.WeaponSlot01:
			{
				weapon01FireMode = mode;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot02:
			{
				weapon02FireMode = mode;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot03:
			{
				weapon03FireMode = mode;
				break;
			}
		}
	}

	public int GetWeaponFireMode(Pickup.EquipSlots weapon)
	{
		int res = 0;

		switch(weapon)
		{
			case Pickup.EquipSlots.WeaponSlot01:
			{
				res = weapon01FireMode;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot02:
			{
				res = weapon02FireMode;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot03:
			{
				res = weapon03FireMode;
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Stores the weapon object per weapon slot; other slots are ignored, and GetEquipmentPickup
	/// returns null for them.
	/// </summary>
	public void SetEquipmentPickup(Pickup.EquipSlots slot, GameObject weapon)
	{
		switch(slot)
		{
			case Pickup.EquipSlots.WeaponSlot01:
			{
				weapon01 = weapon;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot02:
			{
				weapon02 = weapon;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot03:
			{
				weapon03 = weapon;
				break;
			}
		}
	}

	public GameObject GetEquipmentPickup(Pickup.EquipSlots slot)
	{
		GameObject res = null;

		switch(slot)
		{
			case Pickup.EquipSlots.WeaponSlot01:
			{
				res = weapon01;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot02:
			{
				res = weapon02;
				break;
			}
			case Pickup.EquipSlots.WeaponSlot03:
			{
				res = weapon03;
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Adds one (None, None) entry pair per unit, so the slot lists stay as long as m_quanitity and
	/// new units land in the backpack. An amount of 0 or less adds no entries.
	/// </summary>
	public void AddItem(int index, int amount)
	{
		try
		{
			items[index].m_quanitity += amount;
		}
		catch
		{
			Debug.Log("NOT WORKING!!! INDEX: " + index);
		}

		for(int i = 0; i < amount; i++)
		{
			items[index].attatchSlots.Add(Pickup.AttatchSlot.None);
			items[index].equipedSlots.Add(Pickup.EquipSlots.None);
		}
	}

	/// <summary>
	/// With no equip slot, removes amount units from the end of the lists, stepping each removal
	/// back past up to three trailing attached units so mounted attachments stay. Example: quantity
	/// 5, amount 2, entry 4 attached: the first pass removes entry 3, and the second starts at 3
	/// (now the attached unit) and removes entry 2, leaving 3. If an index runs out of range, the
	/// catch returns how many were removed; otherwise the result is amount. With an equip slot,
	/// RemoveEquipable runs amount times.
	/// </summary>
	public int RemoveItem(int index, int amount, Pickup.EquipSlots equipSlot = Pickup.EquipSlots.None)
	{
		if(equipSlot == Pickup.EquipSlots.None)
		{
			int originalAmount = items[index].m_quanitity;
			for(int i = originalAmount - 1; i >= originalAmount - amount; i--)
			{
				try
				{
					int j = i;
					if(items[index].attatchSlots[j] != Pickup.AttatchSlot.None)
						j--;
					if(items[index].attatchSlots[j] != Pickup.AttatchSlot.None)
						j--;
					if(items[index].attatchSlots[j] != Pickup.AttatchSlot.None)
						j--;

					items[index].attatchSlots.RemoveAt(j);
					items[index].equipedSlots.RemoveAt(j);
					items[index].m_quanitity--;
				}
				catch
				{
					Debug.LogWarning("Something went wrong removing items. You could be reloading two guns at the same time. If unsure why you get this, please contact your local Robin!" + Environment.NewLine + "Successfuly removed: " + (originalAmount - items[index].m_quanitity));
					return originalAmount - items[index].m_quanitity;
				}
			}
		}
		else
		{
			for(int i = 0; i < amount; i++)
			{
				RemoveEquipable(equipSlot);
			}
		}

		return amount;
	}

	/// <summary>
	/// Removes the first unit of the equipped item tagged with this slot, deleting its entry pair
	/// and one from the count. Does nothing if the slot is empty. Attachments mounted on that slot
	/// keep their tags.
	/// </summary>
	public void RemoveEquipable(Pickup.EquipSlots slot)
	{
		Pickup equippedweapon = GetEquipmentInSlot(slot);
		if(equippedweapon)
		{
			int itemindex = equippedweapon.m_itemIndex;

			for(int i = 0; i < items[itemindex].equipedSlots.Count; i++)
			{
				if(items[itemindex].equipedSlots[i] == slot)
				{
					items[itemindex].equipedSlots.RemoveAt(i);
					items[itemindex].attatchSlots.RemoveAt(i);
					items[itemindex].m_quanitity--;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Takes the first unit with no equip slot among the first m_quanitity entries; if every unit
	/// is already placed, nothing changes. For armor and head slots, the damage factor of the
	/// item's EquipableGear becomes that body part's armor factor, so such gear needs that
	/// component.
	/// </summary>
	public void Equip(int index, Pickup.EquipSlots slot)
	{
		for(int i = 0; i < items[index].m_quanitity; i++)
		{
			if(items[index].equipedSlots[i] == Pickup.EquipSlots.None)
			{
				items[index].equipedSlots[i] = slot;
				if(slot == Pickup.EquipSlots.ArmorSlot)
				{
					player.bodyDamagable.armorFactor = GetPickupFromIndex(index).GetComponent<EquipableGear>().damageFactor;
				}
				else if(slot == Pickup.EquipSlots.HeadSlot)
					player.headDamagable.armorFactor = GetPickupFromIndex(index).GetComponent<EquipableGear>().damageFactor;
				return;
			}
		}
	}

	/// <summary>
	/// type is a database index. Nothing happens unless the slot holds a TABGWeapon whose available
	/// slots include the attachment's attach slot. An attachment already in that attach slot is
	/// first detached to the backpack. Only a fromSlot of None goes on to mount a unit, tagging the
	/// first unit of the type that has no equip slot.
	/// </summary>
	public void Attatch(int type, Pickup.EquipSlots equipSlot, Pickup.EquipSlots fromSlot = Pickup.EquipSlots.None)
	{
		Pickup weapon = GetEquipmentInSlot(equipSlot);
		if(weapon == null)
			return;

		Pickup attatchment = GetPickupFromIndex(type);
		TABGWeapon weaponFromSlot = weapon.TABGWeapon;

		if(!weaponFromSlot)
			return;

		Pickup.AttatchSlot[] availableSlots = weaponFromSlot.GetAllAvailableSlots();
		bool canAttatch = false;
		for(int i = 0; i < availableSlots.Length; i++)
		{
			if(availableSlots[i] == attatchment.attatchSlot)
				canAttatch = true;
		}

		if(!canAttatch)
			return;

		Pickup.AttatchSlot[] allAttatched = GetAllAttatchedSlots(equipSlot);
		for(int i = 0; i < allAttatched.Length; i++)
		{
			if(allAttatched[i] == attatchment.attatchSlot)
			{
				Detatch(equipSlot, attatchment.attatchSlot);
			}
		}

		if(fromSlot == Pickup.EquipSlots.None)
		{
			for(int i = 0; i < items[type].equipedSlots.Count; i++)
			{
				if(items[type].equipedSlots[i] == Pickup.EquipSlots.None)
				{
					items[type].attatchSlots[i] = attatchment.attatchSlot;
					items[type].equipedSlots[i] = equipSlot;
					// If CurrentWeapon is a property, assigning it to itself reruns its setter
					// after the attachment change.
					weaponHandler.CurrentWeapon = weaponHandler.CurrentWeapon;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Returns the pickup that was removed
	/// </summary>
	public Pickup Detatch(Pickup.EquipSlots equipSlot, Pickup.AttatchSlot attatchSlot)
	{
		// Clears the first unit tagged with both slots, which returns it to the backpack; only one
		// unit is cleared per call, and null comes back when nothing matches.
		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].m_quanitity; j++)
			{
				if(items[i].equipedSlots[j] == equipSlot && items[i].attatchSlots[j] == attatchSlot)
				{
					items[i].equipedSlots[j] = Pickup.EquipSlots.None;
					items[i].attatchSlots[j] = Pickup.AttatchSlot.None;

					return GetPickupFromIndex(items[i].m_index);
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns parallel arrays: each attach slot in use on the equip slot and, at the same
	/// position, the database index of the item filling it. Only the first m_quanitity entries of
	/// each item are scanned.
	/// </summary>
	public Pickup.AttatchSlot[] GetAllAttatchedSlots(Pickup.EquipSlots slot, out int[] itemIndexies)
	{
		List<int> indexies = new List<int>();
		List<Pickup.AttatchSlot> list = new List<Pickup.AttatchSlot>();

		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].m_quanitity; j++)
			{
				if(items[i].equipedSlots[j] == slot && items[i].attatchSlots[j] != Pickup.AttatchSlot.None)
				{
					list.Add(items[i].attatchSlots[j]);
					indexies.Add(i);
				}
			}
		}

		itemIndexies = indexies.ToArray();
		return list.ToArray();
	}

	public Pickup.AttatchSlot[] GetAllAttatchedSlots(Pickup.EquipSlots slot)
	{
		return GetAllAttatchedSlots(slot, out _);
	}

	/// <summary>
	/// The parallel index array lets the first attachment in the requested attach slot resolve to
	/// its database Pickup; null if there is none.
	/// </summary>
	public Pickup GetAttatchmentInSlot(Pickup.EquipSlots equipSlot, Pickup.AttatchSlot slot)
	{
		int[] itemIndexies;
		Pickup.AttatchSlot[] slots = GetAllAttatchedSlots(equipSlot, out itemIndexies);

		for(int i = 0; i < slots.Length; i++)
		{
			if(slot == slots[i])
				return GetPickupFromIndex(itemIndexies[i]);
		}

		return null;
	}

	/// <summary>
	/// Counts units without an equip slot, meaning backpack units; equipped, thrown and attached
	/// units all carry an equip slot and are excluded.
	/// </summary>
	public int GetCountOfItemInInventory(int index)
	{
		int count = 0;
		for(int i = 0; i < items[index].m_quanitity; i++)
		{
			if(items[index].equipedSlots[i] == Pickup.EquipSlots.None)
				count++;
		}

		return count;
	}

	/// <summary>
	/// Only one throwable type may occupy the slot, so another type's units first go back to the
	/// backpack. Then up to amount backpack units of this type are tagged, and a type already there
	/// keeps its units and gains more. Example: 5 units with 2 already in the slot and amount 3:
	/// the remaining three are tagged, giving 5. If fewer free units exist, all of them are tagged.
	/// </summary>
	public void PutObjectsInThrowSlot(int index, int amount)
	{
		int currentType = GetTypeInThrowSlot();
		if(currentType != -1 && currentType != index)
			RemoveObjectsInThrowSlot(currentType, GetCountInThrowSlot(currentType));

		int currentCount = 0;
		for(int i = 0; i < items[index].equipedSlots.Count; i++)
		{
			if(currentCount >= amount)
				return;

			if(items[index].equipedSlots[i] == Pickup.EquipSlots.None)
			{
				items[index].equipedSlots[i] = Pickup.EquipSlots.ThrowableSlot;

				currentCount++;
			}
		}
	}

	/// <summary>
	/// Returns up to amount thrown units of this type to the backpack, starting from the front of
	/// the list.
	/// </summary>
	public void RemoveObjectsInThrowSlot(int index, int amount)
	{
		int currentCount = 0;

		for(int i = 0; i < items[index].equipedSlots.Count; i++)
		{
			if(currentCount >= amount)
				return;

			if(items[index].equipedSlots[i] == Pickup.EquipSlots.ThrowableSlot)
			{
				items[index].equipedSlots[i] = Pickup.EquipSlots.None;

				currentCount++;
			}
		}
	}

	/// <summary>
	/// Returns the lowest database index with any unit in the throw slot, or -1; callers rely on
	/// PutObjectsInThrowSlot keeping a single type there.
	/// </summary>
	public int GetTypeInThrowSlot()
	{
		for(int a = 0; a < items.Length; a++)
		{
			for(int b = 0; b < items[a].equipedSlots.Count; b++)
			{
				if(items[a].equipedSlots[b] == Pickup.EquipSlots.ThrowableSlot)
					return a;
			}
		}
		return -1;
	}

	public bool ThrowSlotEmpty() => GetTypeInThrowSlot() == -1;

	/// <summary>
	/// Scans the whole entry list, not just the first m_quanitity entries.
	/// </summary>
	public int GetCountInThrowSlot(int index)
	{	
		int itemCountInThrowSlot = 0;
		for(int i = 0; i < items[index].equipedSlots.Count; i++)
		{
			if(items[index].equipedSlots[i] == Pickup.EquipSlots.ThrowableSlot)
				itemCountInThrowSlot++;
		}

		return itemCountInThrowSlot;
	}

	//********** SWAP FUNCTIONS

	public bool SwapAttatchments(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02, Pickup.AttatchSlot attatchSlot)
	{
		// Both slots must hold equipment. Both attachments are detached before either is mounted,
		// so each becomes a backpack unit that Attatch can take, and neither Attatch call finds
		// the other's attachment still in place. A mount that the receiving weapon doesn't accept
		// leaves the attachment in the backpack, yet true is still returned.
		Pickup equipment1 = GetEquipmentInSlot(slot01);
		Pickup equipment2 = GetEquipmentInSlot(slot02);

		if(!equipment1 || !equipment2)
			return false;

		Pickup attatch1 = GetAttatchmentInSlot(slot01, attatchSlot);
		Pickup attatch2 = GetAttatchmentInSlot(slot02, attatchSlot);

		if(attatch1)
			Detatch(slot01, attatchSlot);

		if(attatch2)
			Detatch(slot02, attatchSlot);

		if(attatch1)
			Attatch(attatch1.m_itemIndex, slot02);
		
		if(attatch2)
			Attatch(attatch2.m_itemIndex, slot01);

		return true;
	}
	
	/// <summary>
	/// Tries, in order: the forced slot if the pickup allows it; a free preferred slot; a free slot
	/// from the pickup's allowed mask, where a result of WeaponSlot01 is replaced by WeaponSlot02
	/// if that is free or by None if not; the current weapon's slot if the pickup allows it;
	/// finally the preferred slot even though it is occupied. Example: the preferred slot is taken,
	/// the first free allowed slot is WeaponSlot01, and WeaponSlot02 is free, so the answer is
	/// WeaponSlot02.
	/// </summary>
	public Pickup.EquipSlots GetSlotToEquip(Pickup pickup, Pickup.EquipSlots forceSlot = Pickup.EquipSlots.None)
	{
		Pickup.EquipSlots slotToEquip = forceSlot; 
		if(slotToEquip != Pickup.EquipSlots.None)
			slotToEquip = CanSwap(forceSlot, pickup.equipSlots);

		if(slotToEquip == Pickup.EquipSlots.None)
		{
			var alreadyEquipedslots = GetAllEquipedSlots();
			slotToEquip = GetEquipSlot(pickup.prefredSlot, alreadyEquipedslots);
			if(slotToEquip == Pickup.EquipSlots.None)
			{
				slotToEquip = GetEquipSlot(pickup.equipSlots, alreadyEquipedslots);
				if(slotToEquip != Pickup.EquipSlots.None && slotToEquip == Pickup.EquipSlots.WeaponSlot01)
					slotToEquip = GetEquipSlot(Pickup.EquipSlots.WeaponSlot02, alreadyEquipedslots);
			}

			if(slotToEquip == Pickup.EquipSlots.None)
			{
				slotToEquip = CanSwap(weaponHandler.CurrentWeapon, pickup.equipSlots);
				if(slotToEquip == Pickup.EquipSlots.None)
					slotToEquip = pickup.prefredSlot;
			}
		}

		return slotToEquip;
	}

	/// <summary>
	/// Calls ReturnBulletsInMag on the equipped gun, passing the current weapon slot and this
	/// inventory, before removing the unit; returns false when the slot is empty.
	/// </summary>
	private bool Replace(Pickup.EquipSlots slotToEquip)
	{
		Pickup currentlyequippedgun = GetEquipmentInSlot(slotToEquip);
		if(currentlyequippedgun)
		{
			var gun = currentlyequippedgun.Gun;
			if(gun)
				gun.ReturnBulletsInMag(weaponHandler.CurrentWeapon, this);

			RemoveEquipable(slotToEquip);
			return true;
		}

		return false;
	}

	/// <summary>
	/// EquipSlots is used as a bit mask here: returns the first enum value, in Enum.GetValues order
	/// (ascending value), that is set in mask and not in equipedSlots, or None.
	/// </summary>
	private Pickup.EquipSlots GetEquipSlot(Pickup.EquipSlots mask, Pickup.EquipSlots equipedSlots)
	{
		foreach(Pickup.EquipSlots e in Enum.GetValues(typeof(Pickup.EquipSlots))) 
		{
            if((mask & e) != Pickup.EquipSlots.None && (equipedSlots & e) == Pickup.EquipSlots.None)
                return e;
        }

		return Pickup.EquipSlots.None;
	}

	/// <summary>
	/// Returns the first enum value set in both masks, or None; currentSlot may itself carry
	/// several bits.
	/// </summary>
	private Pickup.EquipSlots CanSwap(Pickup.EquipSlots currentSlot, Pickup.EquipSlots weaponSlots)
	{
		foreach(Pickup.EquipSlots e in Enum.GetValues(typeof(Pickup.EquipSlots))) 
		{
            if((currentSlot & e) != Pickup.EquipSlots.None && (weaponSlots & e) != Pickup.EquipSlots.None)
                return e;
        }

		return Pickup.EquipSlots.None;
	}

	/// <summary>
	/// ORs together the slots of every equipped non-attachment unit, giving the occupied-slot mask
	/// that GetEquipSlot checks against.
	/// </summary>
	public Pickup.EquipSlots GetAllEquipedSlots()
	{
		Pickup.EquipSlots slots = Pickup.EquipSlots.None;
		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].equipedSlots.Count; j++)
			{
				if(items[i].equipedSlots[j] != Pickup.EquipSlots.None && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
					slots |= items[i].equipedSlots[j];
			}
		}

		return slots;
	}

	/// <summary>
	/// Each weapon present must be allowed in the other slot; an empty slot on either side passes,
	/// so a weapon can move into an empty slot. After ChangeEquipSlot, the current weapon is
	/// reassigned and the inventory UI repainted.
	/// </summary>
	public void SwapWeapons(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02)
	{
		Pickup equipment2 = GetEquipmentInSlot(slot02);
		if(equipment2 && CanSwap(slot01, equipment2.equipSlots) == Pickup.EquipSlots.None)
			return;

		Pickup equipment1 = GetEquipmentInSlot(slot01);
		if(equipment1)
			if(CanSwap(slot02, equipment1.equipSlots) == Pickup.EquipSlots.None)
				return;

		Debug.Log("Should Swap " + slot01 + " : " + slot02);
		ChangeEquipSlot(slot01, slot02);

		weaponHandler.CurrentWeapon = weaponHandler.CurrentWeapon;
		InventoryUI.RepaintInventory();
	}

	/// <summary>
	/// Swaps Pickup.EquipSlots
	/// </summary>
	private void ChangeEquipSlot(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02)
	{
		// Both units are located before either is retagged, so the second search can't find the
		// unit just moved into slot02. When several units match, the last one scanned wins, since
		// the loops don't stop early.
		int equipment1Index = -1;
		int equipment1Slot = -1;

		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].equipedSlots.Count; j++)
			{
				if(items[i].equipedSlots[j] == slot01 && items[i].m_quanitity > 0 && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
				{
					equipment1Index = i;
					equipment1Slot = j;
				}
			}
		}

		int equipment2Index = -1;
		int equipment2Slot = -1;
		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].equipedSlots.Count; j++)
			{
				if(items[i].equipedSlots[j] == slot02 && items[i].m_quanitity > 0 && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
				{
					equipment2Index = i;
					equipment2Slot = j;
				}
			}
		}

		Debug.Log(slot02 + " " + equipment2Index + " : " + equipment2Slot + ".");

		if(equipment1Index != -1)
			items[equipment1Index].equipedSlots[equipment1Slot] = slot02;

		if(equipment2Slot != -1)
			items[equipment2Index].equipedSlots[equipment2Slot] = slot01;

		// Ammo, fire mode and weapon object swap only when both slots are among the three weapon
		// slots; other pairs leave these fields alone.
		int ammo;
		int firemode;
		GameObject weapon;

		switch(slot01)
		{
			case Pickup.EquipSlots.WeaponSlot02:
			{
				ammo = weapon02Ammo;
				firemode = weapon02FireMode;
				weapon = weapon02;
				switch(slot02)
				{
					case Pickup.EquipSlots.WeaponSlot01:
					{
						weapon02Ammo = weapon01Ammo;
						weapon01Ammo = ammo;

						weapon02FireMode = weapon01FireMode;
						weapon01FireMode = firemode;

						weapon02 = weapon01;
						weapon01 = weapon;
						break;
					}
					case Pickup.EquipSlots.WeaponSlot03:
					{
						weapon02Ammo = weapon03Ammo;
						weapon03Ammo = ammo;

						weapon02FireMode = weapon03FireMode;
						weapon03FireMode = firemode;

						weapon02 = weapon03;
						weapon03 = weapon;
						break;
					}
				}
				break;
			}
			case Pickup.EquipSlots.WeaponSlot01:
			{
				ammo = weapon01Ammo;
				firemode = weapon01FireMode;
				weapon = weapon01;
				switch(slot02)
				{
					case Pickup.EquipSlots.WeaponSlot02:
					{
						weapon01Ammo = weapon02Ammo;
						weapon02Ammo = ammo;

						weapon01FireMode = weapon02FireMode;
						weapon02FireMode = firemode;

						weapon01 = weapon02;
						weapon02 = weapon;
						break;
					}
					case Pickup.EquipSlots.WeaponSlot03:
					{
						weapon01Ammo = weapon03Ammo;
						weapon03Ammo = ammo;

						weapon01FireMode = weapon03FireMode;
						weapon03FireMode = firemode;

						weapon01 = weapon03;
						weapon03 = weapon;
						break;
					}
				}
				break;
			}
			case Pickup.EquipSlots.WeaponSlot03:
			{
				ammo = weapon03Ammo;
				firemode = weapon03FireMode;
				weapon = weapon03;
				switch(slot02)
				{
					case Pickup.EquipSlots.WeaponSlot01:
					{
						weapon03Ammo = weapon01Ammo;
						weapon01Ammo = ammo;

						weapon03FireMode = weapon01FireMode;
						weapon01FireMode = firemode;

						weapon03 = weapon01;
						weapon01 = weapon;
						break;
					}
					case Pickup.EquipSlots.WeaponSlot02:
					{
						weapon03Ammo = weapon02Ammo;
						weapon02Ammo = ammo;

						weapon03FireMode = weapon02FireMode;
						weapon02FireMode = firemode;

						weapon03 = weapon02;
						weapon02 = weapon;
						break;
					}
				}
				break;
			}
		}

		// Attachments follow their weapons after the weapon units have swapped.
		SwapAttatchments(slot01, slot02);
	}

	/// <summary>
	/// Collects the attachments on both slots before retagging any, so an attachment moved into
	/// slot02 isn't picked up again and sent back to slot01.
	/// </summary>
	private void SwapAttatchments(Pickup.EquipSlots slot01, Pickup.EquipSlots slot02)
	{
		List<int> indexies1 = new List<int>();
		List<int> slotIndexies1 = new List<int>();

		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].equipedSlots.Count; j++)
			{
				if(items[i].equipedSlots[j] == slot01 && items[i].attatchSlots[j] != Pickup.AttatchSlot.None)
				{
					indexies1.Add(i);
					slotIndexies1.Add(j);
				}
			}
		}

		List<int> indexies2 = new List<int>();
		List<int> slotIndexies2 = new List<int>();

		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].equipedSlots.Count; j++)
			{
				if(items[i].equipedSlots[j] == slot02 && items[i].attatchSlots[j] != Pickup.AttatchSlot.None)
				{
					indexies2.Add(i);
					slotIndexies2.Add(j);
				}
			}
		}

		for(int i = 0; i < indexies1.Count; i++)
		{
			items[indexies1[i]].equipedSlots[slotIndexies1[i]] = slot02;
		}

		for(int i = 0; i < indexies2.Count; i++)
		{
			items[indexies2[i]].equipedSlots[slotIndexies2[i]] = slot01;
		}
	}

	/// <summary>
	/// Items in inventory set in prefab, Items in backpack of item.
	/// </summary>
	public Item[] ItemCount(bool includeEquiped = false)
	{
		// Returns Items rather than a count. With includeEquiped, each Item with units appears
		// once. Otherwise only types that can exist in the inventory and have a backpack unit are
		// listed: stackable types once, and non-stackable types once per backpack unit, repeating
		// the same Item. Example: a non-stackable type with 3 units, 1 equipped, appears twice.
		List<Item> res = new List<Item>();

		for(int i = 0; i < items.Length; i++)
		{
			if(includeEquiped)
			{
				if(items[i].m_quanitity > 0)
					res.Add(items[i]);
			}
			else
			{
				ItemDataEntry data = database.GetDataEntry(i);

				if(items[i].m_quanitity > 0 && data.pickup.canExistInInventory)
				{
					if(data.pickup.stackable)
					{
						if(OneExistsInInventoryOfType(data, i))
							res.Add(items[i]);
					}
					else
					{
						for(int j = 0; j < HowManyExistsInInventoryOfType(i); j++)
						{
							res.Add(items[i]);
						}
					}
				}
			}
		}

		return res.ToArray();
	}

	/// <summary>
	/// Same selection as ItemCount, returned as a List.
	/// </summary>
	public List<Item> ItemCountList(bool includeEquiped = false)
	{
		List<Item> res = new List<Item>();

		for(int i = 0; i < items.Length; i++)
		{
			if(includeEquiped)
			{
				if(items[i].m_quanitity > 0)
					res.Add(items[i]);
			}
			else
			{
				ItemDataEntry data = database.GetDataEntry(i);

				if(items[i].m_quanitity > 0 && data.pickup.canExistInInventory)
				{
					if(data.pickup.stackable)
					{
						if(OneExistsInInventoryOfType(data, i))
							res.Add(items[i]);
					}
					else
					{
						for(int j = 0; j < HowManyExistsInInventoryOfType(i); j++)
						{
							res.Add(items[i]);
						}
					}
				}
			}
		}

		return res;
	}

	/// <summary>
	/// Returns the database Pickup of the first item with a non-attachment unit tagged with the
	/// slot, or null. Attachments share their weapon's slot tag, so the attach-slot check keeps
	/// them out.
	/// </summary>
	public Pickup GetEquipmentInSlot(Pickup.EquipSlots slot)
	{
		for(int i = 0; i < items.Length; i++)
		{
			for(int j = 0; j < items[i].equipedSlots.Count; j++)
			{
				if(items[i].equipedSlots[j] == slot && items[i].m_quanitity > 0 && items[i].attatchSlots[j] == Pickup.AttatchSlot.None)
					return database.GetDataEntry(i).pickup;
			}
		}

		return null;
	}

	/// <summary>
	/// True when any unit of the type is in the backpack, with neither tag set.
	/// </summary>
	private bool OneExistsInInventoryOfType(ItemDataEntry data, int index)
	{
		for(int j = 0; j < items[index].attatchSlots.Count; j++)
		{
			if(items[index].attatchSlots[j] == Pickup.AttatchSlot.None && items[index].equipedSlots[j] == Pickup.EquipSlots.None)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Counts units with neither tag; unlike GetCountOfItemInInventory, it also requires no attach
	/// slot and scans the whole list.
	/// </summary>
	public int HowManyExistsInInventoryOfType(int index)
	{
		int number = 0;
		for(int j = 0; j < items[index].attatchSlots.Count; j++)
		{
			if(items[index].attatchSlots[j] == Pickup.AttatchSlot.None && items[index].equipedSlots[j] == Pickup.EquipSlots.None)
				number++;
		}

		return number;
	}

	/// <summary>
	/// Drops every equipped slot, armor, head and throwables included, the same way DropAllItems
	/// does, but leaves the backpack alone.
	/// </summary>
	public void DropAllGuns()
	{
		// Weapon 01
		Pickup equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot01);
		
		// Weapon 02
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot02);
		
		// Weapon 03
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.WeaponSlot03);
		
		// Armor
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.ArmorSlot);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.ArmorSlot);
		
		// Head
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.HeadSlot);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, 1, true, Pickup.EquipSlots.HeadSlot);
		
		// Throwable
		equippedweapon = GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot);
		
		if(equippedweapon)
			player.m_interactionHandler.Drop(equippedweapon.m_itemIndex, GetCountInThrowSlot(equippedweapon.m_itemIndex), true, Pickup.EquipSlots.ThrowableSlot);
	}
}
