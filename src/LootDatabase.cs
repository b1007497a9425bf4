/*
 * Holds the item entries, indexed by item index; Awake stores the instance in the static Instance.
 */
using UnityEngine;

public class LootDatabase : ScriptableObject
{
	public static LootDatabase Instance;

	public ItemDataEntry[] entries;

	public int ItemCount => entries.Length;

	void Awake()
	{
		Instance = this;
	}

	public ItemDataEntry GetDataEntry(int index)
	{
		// An index outside entries throws IndexOutOfRangeException.
		return entries[index];
	}
}
