/*
 * Serializable array of plain Item entries, counted by id.
 */
using System;

[Serializable]
public class GenericItemData
{
	public Item[] entries;
}
