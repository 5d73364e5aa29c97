using System;

/// <summary>
/// Something the inventory counts by id.
/// </summary>
[Serializable]
public class Item : ManagedEntry
{
}
