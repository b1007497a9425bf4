/*
 * Holds an armor multiplier that starts at 1; equipping a vest or helmet is tested to change it.
 */
using System;

[Serializable]
public class Damagable
{
	public float armorFactor = 1f;
}
