using System;

/// <summary>
/// Which input a UI element takes from MUISystem.
/// </summary>
[Flags]
public enum MUIInputFlags
{
	Clickable = 1,
	Draggable = 2
}
