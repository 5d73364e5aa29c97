using System;

/// <summary>
/// Marks the type of entry or asset that a ref field must name.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RequireTypeAttribute : Attribute
{
	public readonly Type type;

	public RequireTypeAttribute(Type type)
	{
		this.type = type;
	}
}
