using UnityEngine;

/// <summary>
/// Base of the UI controls that MUISystem hits with the screen ray and sends input events to.
/// </summary>
public class MUIElement : Replaceable
{
	public MUIInputFlags inputFlags = MUIInputFlags.Clickable;
	public MUISoundType soundType;
	public AudioClip customSound;
	public string soundEvent;

	public object customData { get; private set; }

	public virtual void Start()
	{
	}

	public bool isClickable()
	{
		return (inputFlags & MUIInputFlags.Clickable) != 0;
	}

	public bool isDraggable()
	{
		return (inputFlags & MUIInputFlags.Draggable) != 0;
	}

	public void SetCustomData(object data)
	{
		customData = data;
	}

	/// <summary>
	/// Sort order of hits, first takes input: an element comes before the elements inside it (a
	/// list before its rows), otherwise the one nearer the UI camera (smaller z) comes first.
	/// </summary>
	public int Compare(MUIElement other)
	{
		if (IsInside(other.transform, transform))
		{
			return -1;
		}
		if (IsInside(transform, other.transform))
		{
			return 1;
		}
		return transform.position.z.CompareTo(other.transform.position.z);
	}

	static bool IsInside(Transform t, Transform ancestor)
	{
		for (Transform p = t.parent; p != null; p = p.parent)
		{
			if (p == ancestor)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Plays the hover and click sounds; returns whether the event was handled, which the base
	/// never does.
	/// </summary>
	public virtual bool DoEvent(MUIEvent ev)
	{
		if ((ev == MUIEvent.Click || ev == MUIEvent.NewMouseOver) && soundType != MUISoundType.Quiet)
		{
			if (soundType == MUISoundType.SoundEvent)
			{
				MUISounds.instance.PlayUISoundEvent(soundEvent);
			}
			else if (ev == MUIEvent.NewMouseOver)
			{
				MUISounds.instance.PlayUISound(MUISounds.instance.uiMouseOver);
			}
			else
			{
				MUISounds.instance.PlayUISound(soundType == MUISoundType.Custom ? customSound : MUISounds.instance.uiSelect);
			}
		}
		return false;
	}
}
