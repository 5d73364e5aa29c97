/*
 * Vertical text alignment choices: Center is zero, then Top, Bottom.
 */
using UnityEngine;

public enum TextVAlignment {Center, Top, Bottom };
