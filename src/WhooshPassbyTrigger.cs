using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider)), RequireComponent(typeof(AudioSource)), AddComponentMenu("Audio/Whoosh Passby Trigger")]
public class WhooshPassbyTrigger : MonoBehaviour
{
	// Token: 0x06001001 RID: 4097 RVA: 0x00062000 File Offset: 0x00060200
	private void Start()
	{
		this.skaterMan = GameObject.FindWithTag("Player");
		if (this.skaterMan != null)
		{
			this.skater = this.skaterMan.GetComponent<Skater>();
		}
		if (this.useLpf)
		{
			this.lpf = base.gameObject.GetComponent<AudioLowPassFilter>();
			if (this.lpf == null)
			{
				this.lpf = base.gameObject.AddComponent<AudioLowPassFilter>();
			}
		}
	}

	// Token: 0x06001002 RID: 4098 RVA: 0x00062078 File Offset: 0x00060278
	private void Update()
	{
		if (!this.init)
		{
			this.Init();
		}
		if (this.inTrigger && base.audio.isPlaying && this.skater != null && this.skater.lState == Skater.Loco.Bailing)
		{
			base.audio.Stop();
		}
	}

	// Token: 0x06001003 RID: 4099 RVA: 0x000620F0 File Offset: 0x000602F0
	private void Init()
	{
		this.skaterMan = GameObject.FindWithTag("Player");
		if (this.skaterMan != null)
		{
			this.skater = this.skaterMan.GetComponent<Skater>();
			this.init = true;
		}
	}

	// Token: 0x06001004 RID: 4100 RVA: 0x00062134 File Offset: 0x00060334
	private void OnTriggerEnter()
	{
		this.inTrigger = true;
		if (this.soundCue != null && this.soundCue.Length > 0)
		{
			base.audio.clip = this.soundCue[UnityEngine.Random.Range(0, this.soundCue.Length)];
			if (this.skater != null && this.skater.speed >= this.speedThreshold)
			{
				if (this.useSkaterVelocity)
				{
					base.audio.volume = Mathf.Clamp(0.8f - 5f / this.skater.speed, 0.3f, 0.7f);
				}
				else
				{
					base.audio.volume = UnityEngine.Random.Range(this.minVol, this.maxVol);
				}
				base.audio.pitch = UnityEngine.Random.Range(this.minPitch, this.maxPitch);
				if (this.useLpf)
				{
					this.lpf.cutoffFrequency = UnityEngine.Random.Range(this.minLpf, this.maxLpf);
				}
				SoundManager.PlayAudioSource(base.audio);
			}
		}
	}

	// Token: 0x06001005 RID: 4101 RVA: 0x000621C1 File Offset: 0x000603C1
	private void OnTriggerExit()
	{
		this.inTrigger = false;
	}

	// Token: 0x04000CB6 RID: 3254
	public bool useSkaterVelocity = true;

	// Token: 0x04000CB7 RID: 3255
	public float speedThreshold = 12f;

	// Token: 0x04000CB8 RID: 3256
	public float minPitch = 1f;

	// Token: 0x04000CB9 RID: 3257
	public float maxPitch = 1f;

	// Token: 0x04000CBA RID: 3258
	public float minVol = 1f;

	// Token: 0x04000CBB RID: 3259
	public float maxVol = 1f;

	// Token: 0x04000CBC RID: 3260
	public bool useLpf;

	// Token: 0x04000CBD RID: 3261
	public float minLpf = 5000f;

	// Token: 0x04000CBE RID: 3262
	public float maxLpf = 22000f;

	// Token: 0x04000CBF RID: 3263
	public AudioClip[] soundCue;

	// Token: 0x04000CC0 RID: 3264
	private AudioLowPassFilter lpf;

	// Token: 0x04000CC1 RID: 3265
	private GameObject skaterMan;

	// Token: 0x04000CC2 RID: 3266
	private Rigidbody rb;

	// Token: 0x04000CC3 RID: 3267
	private Skater skater;

	// Token: 0x04000CC4 RID: 3268
	private bool init;

	// Token: 0x04000CC5 RID: 3269
	private bool inTrigger;
}
