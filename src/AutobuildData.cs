using System;

/// <summary>
/// Data that nothing in the game reads.
/// </summary>
[Serializable]
public class AutobuildData
{
}
