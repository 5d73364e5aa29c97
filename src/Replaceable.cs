using UnityEngine;

/// <summary>
/// A part of a UI prefab that Util.DoReplacements fills by key. Here a bool, "mui_show" or
/// "mui_hide" shows or hides the object; subclasses take text, pictures and callbacks.
/// </summary>
public class Replaceable : MonoBehaviour
{
	public string replacementKey;

	public virtual void Replace(string keyIn, object replacement)
	{
		if (keyIn == replacementKey && IsToggle(replacement))
		{
			gameObject.SetActive(replacement is bool ? (bool)replacement : (string)replacement == "mui_show");
		}
	}

	protected static bool IsToggle(object replacement)
	{
		return replacement is bool || (replacement as string) == "mui_show" || (replacement as string) == "mui_hide";
	}
}
