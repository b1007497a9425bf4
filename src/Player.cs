/*
 * Player component that owns an inventory and separate body and head Damagable values. Awake makes
 * it localPlayer and initializes the inventory with it.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public static Player localPlayer;

	public Inventory m_inventory = new Inventory();
	public InteractionHandler m_interactionHandler;

	public Damagable bodyDamagable = new Damagable();
	public Damagable headDamagable = new Damagable();

	void Awake()
	{
		localPlayer = this;
		// This returns null unless InteractionHandler was added to the object before Player.
		m_interactionHandler = GetComponent<InteractionHandler>();
		m_inventory.Initialize(this);
	}
}
