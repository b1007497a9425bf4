/// <summary>
/// A weapon tied to an ammo item; ReturnBulletsInMag adds the slot's loaded rounds to the inventory
/// as that ammo, then sets the slot's ammo to zero.
/// </summary>
public class Gun : TABGWeapon
{
	public Pickup ammo;

	public void ReturnBulletsInMag(Pickup.EquipSlots slot, Inventory inventory)
	{
		inventory.AddItem(ammo.m_itemIndex, inventory.GetWeaponAmmo(slot));
		inventory.SetWeaponAmmo(slot, 0);
	}
}
