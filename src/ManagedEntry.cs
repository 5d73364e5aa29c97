using System;
using System.Reflection;

/// <summary>
/// A data entry whose id is unique across all entries; JsonManager catalogues it by id under its
/// type and each base type.
/// </summary>
[Serializable]
public class ManagedEntry
{
	public int id;

	/// <summary>
	/// The value of the field marked [DefaultNameField], which names the entry; null when none.
	/// </summary>
	internal object defaultName
	{
		get
		{
			foreach (FieldInfo f in GetType().GetFields())
			{
				if (f.IsDefined(typeof(DefaultNameFieldAttribute), true))
				{
					return f.GetValue(this);
				}
			}
			return null;
		}
	}
}
