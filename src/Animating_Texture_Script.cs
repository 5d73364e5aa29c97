using UnityEngine;

// Token: 0x0200020A RID: 522
[AddComponentMenu("FX/Animating Texture")]
public class Animating_Texture_Script : MonoBehaviour
{
	// Token: 0x060011EC RID: 4588 RVA: 0x000685A8 File Offset: 0x000667A8
	private void Update()
	{
		float frame = Time.time * this.framesPerSecond;
		frame %= this.uvAnimationTileX * this.uvAnimationTileY;
		if (this.reverse)
		{
			frame = this.uvAnimationTileX * this.uvAnimationTileY - frame;
		}
		frame = (frame + this.startFrame) % (this.uvAnimationTileX * this.uvAnimationTileY);
		frame = Mathf.Max(0f, Mathf.Min(this.uvAnimationTileX * this.uvAnimationTileY - 1f, frame));
		Vector2 size = new Vector2(1f / this.uvAnimationTileX, 1f / this.uvAnimationTileY);
		float column = Mathf.Floor(frame) % this.uvAnimationTileX;
		float row = Mathf.Floor(Mathf.Floor(frame) / this.uvAnimationTileX);
		Vector2 offset = new Vector2(column * size.x, 1f - size.y - row * size.y);
		base.renderer.material.SetTextureOffset("_MainTex", offset);
		base.renderer.material.SetTextureScale("_MainTex", size);
	}

	// Token: 0x04000FDE RID: 4062
	public float startFrame;

	// Token: 0x04000FDF RID: 4063
	public bool reverse;

	// Token: 0x04000FE0 RID: 4064
	public float uvAnimationTileX = 4f;

	// Token: 0x04000FE1 RID: 4065
	public float uvAnimationTileY = 2f;

	// Token: 0x04000FE2 RID: 4066
	public float framesPerSecond = 10f;
}
