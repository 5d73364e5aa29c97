/*
 * Plays a random whoosh clip when something enters this trigger while the player skater moves at
 * or above a speed threshold, and stops it if the skater bails while inside. Volume follows skater
 * speed or a random range; pitch, and an optional low-pass cutoff, are randomised per pass.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider)), RequireComponent(typeof(AudioSource)), AddComponentMenu("Audio/Whoosh Passby Trigger")]
public class WhooshPassbyTrigger : MonoBehaviour
{
	private void Start()
	{
		this.skaterMan = GameObject.FindWithTag("Player");
		if (this.skaterMan != null)
		{
			this.skater = this.skaterMan.GetComponent<Skater>();
		}
		// The low-pass filter is added only when missing, so one set up in the scene is reused.
		if (this.useLpf)
		{
			this.lpf = base.gameObject.GetComponent<AudioLowPassFilter>();
			if (this.lpf == null)
			{
				this.lpf = base.gameObject.AddComponent<AudioLowPassFilter>();
			}
		}
	}

	private void Update()
	{
		// Init retries every frame until an object tagged Player exists.
		if (!this.init)
		{
			this.Init();
		}
		// Stops the sound when the skater bails while still in the trigger.
		if (this.inTrigger && base.audio.isPlaying && this.skater != null && this.skater.lState == Skater.Loco.Bailing)
		{
			base.audio.Stop();
		}
	}

	private void Init()
	{
		this.skaterMan = GameObject.FindWithTag("Player");
		if (this.skaterMan != null)
		{
			this.skater = this.skaterMan.GetComponent<Skater>();
			this.init = true;
		}
	}

	private void OnTriggerEnter()
	{
		this.inTrigger = true;
		if (this.soundCue != null && this.soundCue.Length > 0)
		{
			// Random.Range with ints excludes the upper bound, so every clip in the array can be
			// chosen.
			base.audio.clip = this.soundCue[UnityEngine.Random.Range(0, this.soundCue.Length)];
			if (this.skater != null && this.skater.speed >= this.speedThreshold)
			{
				if (this.useSkaterVelocity)
				{
					// Faster skaters are louder: speed 12 gives 0.8 - 0.42 = 0.38 and speed 25
					// gives 0.6; the result is clamped to 0.3 through 0.7.
					base.audio.volume = Mathf.Clamp(0.8f - 5f / this.skater.speed, 0.3f, 0.7f);
				}
				else
				{
					base.audio.volume = UnityEngine.Random.Range(this.minVol, this.maxVol);
				}
				base.audio.pitch = UnityEngine.Random.Range(this.minPitch, this.maxPitch);
				if (this.useLpf)
				{
					// A random cutoff between minLpf and maxLpf, in hertz, changes how muffled
					// each pass sounds.
					this.lpf.cutoffFrequency = UnityEngine.Random.Range(this.minLpf, this.maxLpf);
				}
				SoundManager.PlayAudioSource(base.audio);
			}
		}
	}

	private void OnTriggerExit()
	{
		this.inTrigger = false;
	}

	public bool useSkaterVelocity = true;

	public float speedThreshold = 12f;

	public float minPitch = 1f;

	public float maxPitch = 1f;

	public float minVol = 1f;

	public float maxVol = 1f;

	public bool useLpf;

	public float minLpf = 5000f;

	public float maxLpf = 22000f;

	public AudioClip[] soundCue;

	private AudioLowPassFilter lpf;

	private GameObject skaterMan;

	private Rigidbody rb;

	private Skater skater;

	private bool init;

	private bool inTrigger;
}
