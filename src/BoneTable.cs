using UnityEngine;

/// <summary>
/// Left/right bone pairs of a rig and the planes each is mirrored across; a bone on the centre line is its own pair.
/// Bones are named in the data and bound to a rig's transforms with SetBoneTransforms.
/// </summary>
[System.Serializable]
public class BoneTable
{
	[System.Serializable]
	public class BonePair
	{
		public string leftName;
		public string rightName;
		public FlipAxis LeftToRightFlipPosition = FlipAxis.YZ;
		public FlipAxis LeftToRightFlipRotation = FlipAxis.YZ;
		public FlipAxis RightToLeftFlipPosition = FlipAxis.YZ;
		public FlipAxis RightToLeftFlipRotation = FlipAxis.YZ;
		internal Transform BoneLeft;
		internal Transform BoneRight;
		
		internal BonePair Copy()
		{
			return (BonePair)MemberwiseClone();
		}
	}
	
	public BonePair[] pairs = new BonePair[0];
	
	public BonePair this[int i]
	{
		get { return pairs[i]; }
	}
	
	public int GetNumElements()
	{
		return pairs.Length;
	}
	
	public BoneTable Clone()
	{
		BoneTable copy = new BoneTable();
		copy.pairs = new BonePair[pairs.Length];
		for (int i = 0; i < pairs.Length; i++)
		{
			copy.pairs[i] = pairs[i].Copy();
		}
		return copy;
	}
	
	public void SetBoneTransforms(Transform root)
	{
		for (int i = 0; i < pairs.Length; i++)
		{
			pairs[i].BoneLeft = FindBone(root, pairs[i].leftName);
			pairs[i].BoneRight = FindBone(root, pairs[i].rightName);
			if (pairs[i].BoneLeft == null || pairs[i].BoneRight == null)
				GeneratedPlugin.DebugLogError("BoneTable: missing bone " + pairs[i].leftName + " / " + pairs[i].rightName);
		}
	}
	
	private static Transform FindBone(Transform t, string boneName)
	{
		if (t.name == boneName)
			return t;
		foreach (Transform child in t)
		{
			Transform found = FindBone(child, boneName);
			if (found != null)
				return found;
		}
		return null;
	}
}
