using System;

/// <summary>
/// Marks the field that names a managed entry (see ManagedEntry.defaultName).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DefaultNameFieldAttribute : Attribute
{
}
