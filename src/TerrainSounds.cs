/*
 * Holds the audio clips for one terrain: single clips for rolling and grinding, and arrays of
 * variants for other events.
 */
using UnityEngine;

[AddComponentMenu("Audio/Terrain Sounds")]
public class TerrainSounds : MonoBehaviour {
	public AudioClip roll;
	public AudioClip boardGrind;
	public AudioClip[] turnSweetener;
	public AudioClip[] deckLand;
	public AudioClip[] powerSlide;
	public AudioClip[] powerSlideLong;
	public AudioClip[] boardBailDeck;
	public AudioClip[] boardBounce;
	public AudioClip[] bodyfallHeavy;
}
