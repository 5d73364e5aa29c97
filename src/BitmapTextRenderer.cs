using UnityEngine;

/// <summary>
/// A UI text in the bitmap font: its string and colour. Replace takes a string or a localised
/// string ref.
/// </summary>
public class BitmapTextRenderer : Replaceable
{
	public string text = string.Empty;
	public Color color = Color.white;

	public void SetText(string textIn)
	{
		text = textIn ?? string.Empty;
	}

	public void SetText(int localisedId)
	{
		SetText(Util.GetLocalizedString(localisedId));
	}

	public override void Replace(string keyIn, object replacement)
	{
		if (keyIn == replacementKey && replacement is ManagedEntryRef)
		{
			SetText(Util.GetLocalizedString((ManagedEntryRef)replacement));
		}
		else if (keyIn == replacementKey && replacement is string && !IsToggle(replacement))
		{
			SetText((string)replacement);
		}
		else
		{
			base.Replace(keyIn, replacement);
		}
	}
}
