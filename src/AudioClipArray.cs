using UnityEngine;

// A set of clips for one sound cue; users pick one of them.
public class AudioClipArray : MonoBehaviour
{
	public AudioClip[] soundCue;
}
