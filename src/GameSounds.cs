using UnityEngine;

public class GameSounds : MonoBehaviour
{
	// Token: 0x170000A7 RID: 167
	// (get) Token: 0x06000F6B RID: 3947 RVA: 0x0005D477 File Offset: 0x0005B677
	public static GameSounds instance
	{
		get
		{
			return Singleton<GameSounds>.instance;
		}
	}

	// Token: 0x06000F6C RID: 3948 RVA: 0x0005D480 File Offset: 0x0005B680
	public static void PlayClip(AudioClip clip)
	{
		if (clip)
		{
			SoundManager.data.clip = clip;
			SoundManager.data.pos = Camera.main.transform.position;
			SoundManager.data.minDistance = 499f;
			SoundManager.data.maxDistance = 500f;
			SoundManager.data.volume = 1f;
			SoundManager.data.bypassFx = true;
			SoundManager.PlayOneShot();
		}
	}

	// Token: 0x04000B6B RID: 2923
	public AudioClip barricadeSmash;

	// Token: 0x04000B6C RID: 2924
	public AudioClip jumpLanded;

	// Token: 0x04000B6D RID: 2925
	public AudioClip outOfBoundsBonk;

	// Token: 0x04000B6E RID: 2926
	public AudioClip gateCashHit;

	// Token: 0x04000B6F RID: 2927
	public AudioClip gateMultiplierHit;

	// Token: 0x04000B70 RID: 2928
	public AudioClip gateScoreHit;

	// Token: 0x04000B71 RID: 2929
	public AudioClip gamePaused;

	// Token: 0x04000B72 RID: 2930
	public AudioClip gameUnPaused;

	// Token: 0x04000B73 RID: 2931
	public AudioClip goalComplete;

	// Token: 0x04000B74 RID: 2932
	public AudioClip quickComboHit;

	// Token: 0x04000B75 RID: 2933
	public AudioClip quickComboLost;

	// Token: 0x04000B76 RID: 2934
	public AudioClip respawn;

	// Token: 0x04000B77 RID: 2935
	public AudioClip runCompleteBronze;

	// Token: 0x04000B78 RID: 2936
	public AudioClip runCompleteSilver;

	// Token: 0x04000B79 RID: 2937
	public AudioClip runCompleteGold;

	// Token: 0x04000B7A RID: 2938
	public AudioClip runStart;

	// Token: 0x04000B7B RID: 2939
	public AudioClip trickButtonPressed;

	// Token: 0x04000B7C RID: 2940
	public AudioClip trickInputConfirmed;

	// Token: 0x04000B7D RID: 2941
	public AudioClip trickNailed;
}
