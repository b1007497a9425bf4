/*
 * xUnit tests of Inventory, built through Program's factory methods. The static constructor builds
 * one database that all tests share. xUnit creates a new class instance for each test, so each
 * test gets a fresh player, and that player's Awake makes it localPlayer. Log captures Debug
 * output by redirecting Console, which Debug.Log here writes to. Kit sets up the standard loadout
 * that several tests start from.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class InventoryTests
{
	/// <summary>
	/// Built once, so the item indexes in Program's constants hold for every test.
	/// </summary>
	static readonly LootDatabase database;

	static InventoryTests()
	{
		database = Program.MakeDatabase();
	}

	/// <summary>
	/// This field initializer runs once per test instance, replacing Player.localPlayer each time.
	/// </summary>
	Player m_player = Program.MakePlayer();

	Inventory Inventory => m_player.m_inventory;

	static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			// Restored in finally so that an action that throws does not leave the console
			// redirected for later tests.
			Console.SetOut(console);
		}

		return log.ToString();
	}

	/// <summary>
	/// Trace: the rifle goes to WeaponSlot01, the pistol to 02, the vest to ArmorSlot and the
	/// helmet to HeadSlot. The scope goes onto the rifle's Sight. Of the 3 frags, 2 go into the
	/// throw slot and 1 stays loose. There are 30 loose rounds of ammo.
	/// </summary>
	void Kit()
	{
		Program.PickUp(Inventory, Program.Rifle);
		Program.PickUp(Inventory, Program.Pistol);
		Program.PickUp(Inventory, Program.Vest);
		Program.PickUp(Inventory, Program.Helmet);
		Inventory.AddItem(Program.Scope, 1);
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot01);
		Inventory.AddItem(Program.Frag, 3);
		Inventory.PutObjectsInThrowSlot(Program.Frag, 2);
		Inventory.AddItem(Program.Ammo, 30);
	}

	[Fact]
	public void StartInitializesTheLocalPlayersInventory()
	{
		Assert.Same(m_player, Player.localPlayer);
		Assert.NotNull(m_player.m_interactionHandler);
		// The test expects one Item per database index 0 to 7, in order. Later tests rely on that
		// order when they read items[index].
		Assert.Equal(Enumerable.Range(0, database.ItemCount), Inventory.items.Select(item => item.m_index));

		for(int i = 0; i < database.ItemCount; i++)
		{
			Inventory.AddItem(i, 1);
		}

		// After one of each item is added, only the two items with a Grenade component are
		// expected, in index order.
		Assert.Equal(new[] { Program.Frag, Program.Smoke }, Inventory.GetAllGrenadeTypesInInventory());
	}

	[Fact]
	public void BackpackCountsWhatIsNotEquipedOrAttatched()
	{
		// Trace: the ammo stacks to 40. Of the 3 vests, one is equipped, leaving 2 loose vests
		// listed separately. The equipped rifle is absent from the backpack. Of the 2 scopes, one
		// is attached, leaving 1.
		Inventory.AddItem(Program.Ammo, 30);
		Inventory.AddItem(Program.Ammo, 10);
		Inventory.AddItem(Program.Vest, 3);
		Inventory.Equip(Program.Vest, Pickup.EquipSlots.ArmorSlot);
		Program.PickUp(Inventory, Program.Rifle);
		Inventory.AddItem(Program.Scope, 2);
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot01);

		int[] backpack = { Program.Ammo, Program.Scope, Program.Vest, Program.Vest };
		Assert.Equal(backpack, Inventory.ItemCount().Select(item => item.m_index));
		Assert.Equal(backpack, Inventory.ItemCountList().Select(item => item.m_index));
		// With true, each held type is expected once, including the equipped rifle and vest.
		Assert.Equal(new[] { Program.Rifle, Program.Ammo, Program.Scope, Program.Vest }, Inventory.ItemCount(true).Select(item => item.m_index));
		Assert.Equal(40, Inventory.GetCountOfItemInInventory(Program.Ammo));
		Assert.Equal(1, Inventory.GetCountOfItemInInventory(Program.Scope));
		Assert.Equal(2, Inventory.HowManyExistsInInventoryOfType(Program.Vest));
		Assert.Equal("Vest", Inventory.GetPickupFromIndex(Program.Vest).name);

		// Trace: 40 - 15 = 25 rounds left.
		Assert.Equal(15, Inventory.RemoveItem(Program.Ammo, 15));
		Assert.Equal(25, Inventory.GetCountOfItemInInventory(Program.Ammo));

		Assert.Equal(1, Inventory.RemoveItem(Program.Scope, 1));
		Assert.Equal(0, Inventory.GetCountOfItemInInventory(Program.Scope));
		// Removing the only loose scope leaves the attached one in place.
		Assert.Equal("Scope", Inventory.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Sight).name);
	}

	[Fact]
	public void RemovingMoreThanIsHeldWarnsAndReturnsWhatWasHeld()
	{
		Inventory.AddItem(Program.Ammo, 3);
		int removed = 0;

		// Asking for 5 when 3 are held is expected to remove 3 and log a warning, not to throw.
		string log = Log(() => removed = Inventory.RemoveItem(Program.Ammo, 5));

		Assert.Equal(3, removed);
		Assert.Contains("Warning: Something went wrong removing items", log);
		Assert.Equal(0, Inventory.items[Program.Ammo].m_quanitity);

		Program.PickUp(Inventory, Program.Rifle);
		Program.PickUp(Inventory, Program.Rifle);
		Inventory.AddItem(Program.Scope, 2);
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot01);
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot02);
		// Detaching the scope from WeaponSlot01 is expected to make it loose again, so 1 is loose
		// and 1 is attached to WeaponSlot02.
		Inventory.Detatch(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Sight);

		log = Log(() => removed = Inventory.RemoveItem(Program.Scope, 2));

		Assert.Equal(1, removed);
		Assert.Contains("Successfuly removed: 1", log);
		// m_quanitity is still 1 after the loose scope is removed, so the test expects it to count
		// the copy attached to WeaponSlot02 as well.
		Assert.Equal(1, Inventory.items[Program.Scope].m_quanitity);
		Assert.NotNull(Inventory.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.Sight));
	}

	[Fact]
	public void EquipPicksASlotAndSetsArmor()
	{
		Pickup rifle = Inventory.GetPickupFromIndex(Program.Rifle);
		Pickup vest = Inventory.GetPickupFromIndex(Program.Vest);
		Inventory.AddItem(Program.Rifle, 3);
		Inventory.AddItem(Program.Vest, 2);

		// The test expects the first free allowed slot; when 01 and 02 are both taken, it expects
		// the preferred 01. Passing 02 as the second argument is expected to return 02.
		Assert.Equal(Pickup.EquipSlots.WeaponSlot01, Inventory.GetSlotToEquip(rifle));
		Inventory.Equip(Program.Rifle, Pickup.EquipSlots.WeaponSlot01);
		Assert.Equal(Pickup.EquipSlots.WeaponSlot02, Inventory.GetSlotToEquip(rifle));
		Inventory.Equip(Program.Rifle, Pickup.EquipSlots.WeaponSlot02);
		Assert.Equal(Pickup.EquipSlots.WeaponSlot01, Inventory.GetSlotToEquip(rifle));
		Assert.Equal(Pickup.EquipSlots.WeaponSlot02, Inventory.GetSlotToEquip(rifle, Pickup.EquipSlots.WeaponSlot02));

		Inventory.Equip(Program.Vest, Inventory.GetSlotToEquip(vest));
		Assert.Equal(Pickup.EquipSlots.ArmorSlot, Inventory.GetSlotToEquip(vest));
		Program.PickUp(Inventory, Program.Helmet);
		// The vest's and helmet's damageFactor values are expected on the matching Damagable.
		Assert.Equal(0.6f, m_player.bodyDamagable.armorFactor);
		Assert.Equal(0.8f, m_player.headDamagable.armorFactor);

		Assert.Same(vest, Inventory.GetEquipmentInSlot(Pickup.EquipSlots.ArmorSlot));
		// Flags: 1 | 2 | 8 | 16 = 27.
		Assert.Equal(Pickup.EquipSlots.WeaponSlot01 | Pickup.EquipSlots.WeaponSlot02 | Pickup.EquipSlots.ArmorSlot | Pickup.EquipSlots.HeadSlot, Inventory.GetAllEquipedSlots());

		Inventory.RemoveEquipable(Pickup.EquipSlots.WeaponSlot02);
		Assert.Equal(1, Inventory.RemoveItem(Program.Rifle, 1, Pickup.EquipSlots.WeaponSlot01));
		Assert.Null(Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01));
		Assert.Null(Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02));
		// Of 3 rifles, 2 were equipped. The expected 1 left means that neither RemoveEquipable nor
		// RemoveItem with a slot puts its rifle back into the backpack.
		Assert.Equal(1, Inventory.GetCountOfItemInInventory(Program.Rifle));
	}

	[Fact]
	public void EachWeaponSlotKeepsItsOwnState()
	{
		Pickup.EquipSlots[] slots = { Pickup.EquipSlots.WeaponSlot01, Pickup.EquipSlots.WeaponSlot02, Pickup.EquipSlots.WeaponSlot03 };
		for(int i = 0; i < slots.Length; i++)
		{
			// Distinct values per slot (ammo 10, 11, 12 and fire modes 0, 1, 2) show that no slot
			// overwrites another.
			Inventory.SetWeaponAmmo(slots[i], 10 + i);
			Inventory.SetWeaponFireMode(slots[i], i);
			Inventory.SetEquipmentPickup(slots[i], new GameObject("Weapon" + i));
		}

		for(int i = 0; i < slots.Length; i++)
		{
			Assert.Equal(10 + i, Inventory.GetWeaponAmmo(slots[i]));
			Assert.Equal(i, Inventory.GetWeaponFireMode(slots[i]));
			Assert.Equal("Weapon" + i, Inventory.GetEquipmentPickup(slots[i]).name);
		}

		// A slot that was never set is expected to give null.
		Assert.Null(Inventory.GetEquipmentPickup(Pickup.EquipSlots.ArmorSlot));
	}

	[Fact]
	public void AttatchmentsGoOnlyWhereAWeaponHasThePoint()
	{
		Pickup scope = Inventory.GetPickupFromIndex(Program.Scope);
		Program.PickUp(Inventory, Program.Rifle);
		Program.PickUp(Inventory, Program.Rifle);
		Inventory.AddItem(Program.Pistol, 1);
		Inventory.Equip(Program.Pistol, Pickup.EquipSlots.WeaponSlot03);
		Inventory.AddItem(Program.Scope, 2);

		// The pistol in WeaponSlot03 has no Sight point, so this attach is expected to change
		// nothing.
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot03);
		Assert.Empty(Inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot03));

		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot01);
		// The second attach is expected to do nothing because Sight is already taken, which leaves
		// one scope loose.
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot01);
		Assert.Equal(new[] { Pickup.AttatchSlot.Sight }, Inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot01));
		Assert.Same(scope, Inventory.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Sight));
		Assert.Equal(1, Inventory.GetCountOfItemInInventory(Program.Scope));

		Assert.True(Inventory.SwapAttatchments(Pickup.EquipSlots.WeaponSlot01, Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.Sight));
		Assert.Null(Inventory.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot01, Pickup.AttatchSlot.Sight));
		Assert.Same(scope, Inventory.GetAttatchmentInSlot(Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.Sight));
		// Armor has no attach points, so moving a Sight there is expected to be refused with
		// false.
		Assert.False(Inventory.SwapAttatchments(Pickup.EquipSlots.WeaponSlot02, Pickup.EquipSlots.ArmorSlot, Pickup.AttatchSlot.Sight));

		Assert.Same(scope, Inventory.Detatch(Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.Sight));
		// A detach from an empty point is expected to return null.
		Assert.Null(Inventory.Detatch(Pickup.EquipSlots.WeaponSlot02, Pickup.AttatchSlot.Sight));
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot01);
		Inventory.RemoveAllAttatchmentsFromSlot(Pickup.EquipSlots.WeaponSlot01);
		Assert.Empty(Inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot01));
		// Both scopes are expected to be loose again: one from the detach and one from
		// RemoveAllAttatchmentsFromSlot.
		Assert.Equal(2, Inventory.GetCountOfItemInInventory(Program.Scope));
	}

	[Fact]
	public void SwapWeaponsMovesEverythingOfBothSlots()
	{
		Kit();
		GameObject rifleObject = new GameObject("RifleObject");
		// Distinct ammo (30 and 12), a fire mode and an equipment object are set on both slots, so
		// the test can check that each of them moves across.
		Inventory.SetWeaponAmmo(Pickup.EquipSlots.WeaponSlot01, 30);
		Inventory.SetWeaponFireMode(Pickup.EquipSlots.WeaponSlot01, 2);
		Inventory.SetEquipmentPickup(Pickup.EquipSlots.WeaponSlot01, rifleObject);
		Inventory.SetWeaponAmmo(Pickup.EquipSlots.WeaponSlot02, 12);

		string log = Log(() => Inventory.SwapWeapons(Pickup.EquipSlots.WeaponSlot01, Pickup.EquipSlots.WeaponSlot02));

		Assert.Equal("Pistol", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).name);
		Assert.Equal("Rifle", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02).name);
		Assert.Equal(12, Inventory.GetWeaponAmmo(Pickup.EquipSlots.WeaponSlot01));
		Assert.Equal(30, Inventory.GetWeaponAmmo(Pickup.EquipSlots.WeaponSlot02));
		Assert.Equal(2, Inventory.GetWeaponFireMode(Pickup.EquipSlots.WeaponSlot02));
		Assert.Same(rifleObject, Inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot02));
		Assert.Null(Inventory.GetEquipmentPickup(Pickup.EquipSlots.WeaponSlot01));
		Assert.Empty(Inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot01));
		Assert.Equal(new[] { Pickup.AttatchSlot.Sight }, Inventory.GetAllAttatchedSlots(Pickup.EquipSlots.WeaponSlot02));
		// The active weapon slot is expected to stay at 01 after the swap.
		Assert.Equal(Pickup.EquipSlots.WeaponSlot01, Inventory.weaponHandler.CurrentWeapon);
		// The log is expected to contain a repaint, so SwapWeapons is expected to redraw the
		// inventory itself.
		Assert.Contains("WeaponSlot02: Rifle + Scope", log);
	}

	[Fact]
	public void SwapWeaponsRefusesASlotTheWeaponCantGoInAndFillsAnEmptyOne()
	{
		Program.PickUp(Inventory, Program.Rifle);
		Inventory.AddItem(Program.Pistol, 1);
		Inventory.Equip(Program.Pistol, Pickup.EquipSlots.WeaponSlot03);

		// The rifle's allowed slots exclude 03, so this swap is expected to be refused and leave
		// both weapons in place.
		Inventory.SwapWeapons(Pickup.EquipSlots.WeaponSlot03, Pickup.EquipSlots.WeaponSlot01);

		Assert.Equal("Rifle", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).name);
		Assert.Equal("Pistol", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03).name);

		// WeaponSlot02 is empty and allowed for the pistol, so the pistol is expected to simply
		// move there.
		Inventory.SwapWeapons(Pickup.EquipSlots.WeaponSlot03, Pickup.EquipSlots.WeaponSlot02);

		Assert.Equal("Pistol", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02).name);
		Assert.Null(Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03));
	}

	[Fact]
	public void ThrowSlotHoldsOneTypeOrOneWeapon()
	{
		Inventory.AddItem(Program.Frag, 3);
		Inventory.AddItem(Program.Smoke, 2);
		Assert.True(Inventory.ThrowSlotEmpty());

		Inventory.PutObjectsInThrowSlot(Program.Frag, 2);
		Assert.Equal(Program.Frag, Inventory.GetTypeInThrowSlot());
		Assert.Equal(2, Inventory.GetCountInThrowSlot(Program.Frag));
		Assert.Equal(1, Inventory.GetCountOfItemInInventory(Program.Frag));

		// Putting in a second grenade type is expected to replace the first and return the 2
		// frags, giving 3 loose frags.
		Inventory.PutObjectsInThrowSlot(Program.Smoke, 1);
		Assert.Equal(Program.Smoke, Inventory.GetTypeInThrowSlot());
		Assert.Equal(3, Inventory.GetCountOfItemInInventory(Program.Frag));
		Inventory.RemoveObjectsInThrowSlot(Program.Smoke, 1);
		Assert.True(Inventory.ThrowSlotEmpty());

		Program.PickUp(Inventory, Program.Rifle);
		Program.PickUp(Inventory, Program.Rifle);
		Inventory.AddItem(Program.Scope, 1);
		Inventory.Attatch(Program.Scope, Pickup.EquipSlots.WeaponSlot01);
		Inventory.PutObjectsInThrowSlot(Program.Frag, 1);

		// Moving the rifle into the throw slot is expected to return its scope and the 1 frag
		// there to the backpack.
		Assert.True(Inventory.PutWeaponInThrowslot(Pickup.EquipSlots.WeaponSlot01));
		Assert.Equal("Rifle", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.ThrowableSlot).name);
		Assert.Null(Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01));
		Assert.Equal(1, Inventory.GetCountOfItemInInventory(Program.Scope));
		Assert.Equal(3, Inventory.GetCountOfItemInInventory(Program.Frag));
		// The throw slot is expected to refuse a second weapon while the rifle is in it.
		Assert.False(Inventory.PutWeaponInThrowslot(Pickup.EquipSlots.WeaponSlot02));

		// The rifle may not go in WeaponSlot03, so this is expected to leave that slot empty.
		Inventory.PutThrowableInWeaponSlot(Pickup.EquipSlots.WeaponSlot03);
		Assert.Null(Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot03));
		Inventory.PutThrowableInWeaponSlot(Pickup.EquipSlots.WeaponSlot01);
		Assert.Equal("Rifle", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot01).name);
		Assert.True(Inventory.ThrowSlotEmpty());
	}

	[Fact]
	public void WeaponGoesInTheHelmetSlot()
	{
		Program.PickUp(Inventory, Program.Pistol);

		Inventory.PutWeaponInHelmetSlot(Pickup.EquipSlots.WeaponSlot02);

		Assert.Equal("Pistol", Inventory.GetEquipmentInSlot(Pickup.EquipSlots.HeadSlot).name);
		Assert.Null(Inventory.GetEquipmentInSlot(Pickup.EquipSlots.WeaponSlot02));
	}

	[Fact]
	public void FirstGrenadeComesWithItsCount()
	{
		int count;
		// With no grenades held, the test expects null and a count of 0.
		Assert.Null(Inventory.GetFirstGrenade(out count));
		Assert.Equal(0, count);

		Inventory.AddItem(Program.Ammo, 10);
		Inventory.AddItem(Program.Smoke, 2);

		// Ammo has no Grenade component, so smoke is expected as the only grenade type and also as
		// the first grenade.
		Assert.Equal(new[] { Program.Smoke }, Inventory.GetAllGrenadeTypesInInventory());
		Assert.Equal("Smoke", Inventory.GetFirstGrenade(out count).name);
		Assert.Equal(2, count);
	}

	[Fact]
	public void DropAllItemsEmptiesTheInventoryIntoTheWorld()
	{
		Kit();

		string log = Log(Inventory.DropAllItems);

		Assert.Empty(Inventory.ItemCount(true));
		// The dropped names carry "(Clone)" because Instantiate appends it. The throw slot's two
		// frags are expected to appear together as one drop line.
		Assert.Contains("Dropped 1 Rifle(Clone)", log);
		Assert.Contains("Dropped 1 Scope(Clone)", log);
		Assert.Contains("Dropped 2 Frag(Clone)", log);
		Assert.Contains("Dropped 30 Ammo(Clone)", log);
	}

	[Fact]
	public void DropAllGunsKeepsTheBackpack()
	{
		Kit();

		Inventory.DropAllGuns();

		// Every slot is expected to be empty afterward, including armor, head and throw.
		Assert.Equal(Pickup.EquipSlots.None, Inventory.GetAllEquipedSlots());
		// The attached scope is expected back in the backpack. Only the loose frag remains, along
		// with the 30 rounds.
		Assert.Equal(new[] { Program.Ammo, Program.Scope, Program.Frag }, Inventory.ItemCount().Select(item => item.m_index));
		Assert.Equal(30, Inventory.GetCountOfItemInInventory(Program.Ammo));
		Assert.Equal(1, Inventory.GetCountOfItemInInventory(Program.Frag));
	}

	[Fact]
	public void InventoryScreenShowsSlotsAndBackpack()
	{
		Kit();

		string log = Log(InventoryUI.RepaintInventory);

		Assert.Contains("WeaponSlot01: Rifle + Scope", log);
		// An empty slot prints "-".
		Assert.Contains("WeaponSlot03: -", log);
		Assert.Contains("ThrowableSlot: Frag", log);
		// Only the loose frag is counted, because the other 2 frags sit in the throw slot.
		Assert.Contains("Backpack: Frag x1", log);
		Assert.Contains("Backpack: Ammo x30", log);
	}
}
