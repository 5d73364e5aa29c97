using UnityEngine;

/// <summary>
/// Holds the rig's bone mirroring table; the rider clones it and binds it to its own bones.
/// </summary>
public class AnimMirrorData : MonoBehaviour
{
	public BoneTable BoneTable = new BoneTable();
}
