/*
 * Declares five callback signatures for UI element events, each receiving the MUIElement the event
 * concerns.
 */
using UnityEngine;

public delegate void MUICallback(MUIElement element);
public delegate void MUIMouseOverCallback(MUIElement element);
public delegate void MUIMouseLeaveCallback(MUIElement element);
public delegate void MUIDragBeginCallback(MUIElement element);
public delegate void MUIDragEndCallback(MUIElement element);
