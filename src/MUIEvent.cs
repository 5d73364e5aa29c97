/*
 * Input events a UI element can react to, from clicks and hovers to scrolling and dragging.
 */
using UnityEngine;

public enum MUIEvent
{
	Click,
	DoubleClick,
	MouseDown,
	MouseUp,
	MouseOver,
    NewMouseOver,
    MouseLeave,
	ScrollDown,
	ScrollUp,
	DragBegin,
	DragEnd
}
