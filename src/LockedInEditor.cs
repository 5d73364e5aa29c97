/*
 * Marker attribute with no members. It can be placed on classes, constructors, methods, properties
 * and fields, several times on the same target.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Constructor | System.AttributeTargets.Method | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = true)]
public class LockedInEditor : System.Attribute {}
