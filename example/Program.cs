/*
 * Builds the item database and a player in code, then runs a scripted inventory session that logs
 * each step. MakeDatabase makes one prefab object per item through MakePrefab and MakeGun, stores
 * them in a LootDatabase, and gives each Pickup its array position as its item index. MakePlayer
 * assembles the player's components, and PickUp adds one copy of an item and equips it in the slot
 * the inventory picks. Main builds the database, then the player, and prints the inventory after
 * most steps.
 */
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Each constant must equal the position of its pickup in the array in MakeDatabase, because
	/// that position becomes m_itemIndex.
	/// </summary>
	public const int Rifle = 0;
	public const int Pistol = 1;
	public const int Ammo = 2;
	public const int Scope = 3;
	public const int Frag = 4;
	public const int Smoke = 5;
	public const int Vest = 6;
	public const int Helmet = 7;

	public static LootDatabase MakeDatabase()
	{
		Pickup ammo = MakePrefab("Ammo", Pickup.EquipSlots.None, Pickup.EquipSlots.None, true);
		// The rifle prefers WeaponSlot01, may also go in 02, and offers Sight and Muzzle points.
		// The pistol also allows 03 but offers only a Muzzle, so a scope has no place on it.
		Pickup rifle = MakeGun("Rifle", Pickup.EquipSlots.WeaponSlot01, Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02, ammo, Pickup.AttatchSlot.Sight, Pickup.AttatchSlot.Muzzle);
		Pickup pistol = MakeGun("Pistol", Pickup.EquipSlots.WeaponSlot02, Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02 | Pickup.EquipSlots.WeaponSlot03, ammo, Pickup.AttatchSlot.Muzzle);
		Pickup scope = MakePrefab("Scope", Pickup.EquipSlots.None, Pickup.EquipSlots.None, false);
		scope.attatchSlot = Pickup.AttatchSlot.Sight;
		Pickup frag = MakePrefab("Frag", Pickup.EquipSlots.ThrowableSlot, Pickup.EquipSlots.ThrowableSlot, true);
		frag.gameObject.AddComponent<Grenade>();
		Pickup smoke = MakePrefab("Smoke", Pickup.EquipSlots.ThrowableSlot, Pickup.EquipSlots.ThrowableSlot, true);
		smoke.gameObject.AddComponent<Grenade>();
		Pickup vest = MakePrefab("Vest", Pickup.EquipSlots.ArmorSlot, Pickup.EquipSlots.ArmorSlot, false);
		// The tests expect equipping to copy these factors into the player's body and head
		// armorFactor.
		vest.gameObject.AddComponent<EquipableGear>().damageFactor = 0.6f;
		Pickup helmet = MakePrefab("Helmet", Pickup.EquipSlots.HeadSlot, Pickup.EquipSlots.HeadSlot, false);
		helmet.gameObject.AddComponent<EquipableGear>().damageFactor = 0.8f;

		Pickup[] pickups = { rifle, pistol, ammo, scope, frag, smoke, vest, helmet };
		// CreateInstance runs Awake at once, so LootDatabase.Instance already points at this
		// object before its entries are filled in.
		LootDatabase database = ScriptableObject.CreateInstance<LootDatabase>();
		database.entries = new ItemDataEntry[pickups.Length];
		for(int i = 0; i < pickups.Length; i++)
		{
			pickups[i].m_itemIndex = i;
			database.entries[i] = new ItemDataEntry { prefab = pickups[i].gameObject, pickup = pickups[i] };
		}

		return database;
	}

	static Pickup MakePrefab(string name, Pickup.EquipSlots prefredSlot, Pickup.EquipSlots equipSlots, bool stackable)
	{
		Pickup pickup = new GameObject(name).AddComponent<Pickup>();
		pickup.prefredSlot = prefredSlot;
		pickup.equipSlots = equipSlots;
		pickup.canExistInInventory = true;
		pickup.stackable = stackable;
		return pickup;
	}

	static Pickup MakeGun(string name, Pickup.EquipSlots prefredSlot, Pickup.EquipSlots equipSlots, Pickup ammo, params Pickup.AttatchSlot[] attatchSlots)
	{
		// Guns are never stackable, and attatchSlots lists the attach points the weapon offers.
		Pickup pickup = MakePrefab(name, prefredSlot, equipSlots, false);
		Gun gun = pickup.gameObject.AddComponent<Gun>();
		gun.ammo = ammo;
		gun.attatchSlots = attatchSlots;
		return pickup;
	}

	public static Player MakePlayer()
	{
		GameObject playerObject = new GameObject("Player");
		// These two are added before Player because AddComponent runs Player.Awake immediately,
		// and Awake looks up the InteractionHandler.
		playerObject.AddComponent<WeaponHandler>();
		playerObject.AddComponent<InteractionHandler>();
		return playerObject.AddComponent<Player>();
	}

	public static void PickUp(Inventory inventory, int index)
	{
		inventory.AddItem(index, 1);
		// Adds one copy, then equips it where GetSlotToEquip says; for example, the rifle goes to
		// WeaponSlot01 when that slot is free.
		inventory.Equip(index, inventory.GetSlotToEquip(inventory.GetPickupFromIndex(index)));
	}

	static void Main()
	{
		MakeDatabase();
		Inventory inventory = MakePlayer().m_inventory;

		Debug.Log("== Pick up");
		PickUp(inventory, Rifle);
		PickUp(inventory, Pistol);
		PickUp(inventory, Vest);
		PickUp(inventory, Helmet);
		inventory.AddItem(Ammo, 60);
		inventory.AddItem(Scope, 1);
		inventory.AddItem(Frag, 3);
		inventory.SetWeaponAmmo(Pickup.EquipSlots.WeaponSlot01, 30);
		InventoryUI.RepaintInventory();

		Debug.Log("== Attach the scope to the rifle");
		inventory.Attatch(Scope, Pickup.EquipSlots.WeaponSlot01);
		InventoryUI.RepaintInventory();

		Debug.Log("== Swap weapons");
		inventory.SwapWeapons(Pickup.EquipSlots.WeaponSlot01, Pickup.EquipSlots.WeaponSlot02);

		Debug.Log("== Two frags in the throw slot");
		inventory.PutObjectsInThrowSlot(Frag, 2);
		InventoryUI.RepaintInventory();

		Debug.Log("== Drop all");
		inventory.DropAllItems();
		InventoryUI.RepaintInventory();
	}
}
