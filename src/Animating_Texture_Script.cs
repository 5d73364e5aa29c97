/*
 * Plays a sprite-sheet animation by moving the material's main texture window across a grid of
 * uvAnimationTileX by uvAnimationTileY tiles each frame, picking the tile from elapsed game time,
 * the frame rate, an optional reverse and a start frame offset.
 */
using UnityEngine;

[AddComponentMenu("FX/Animating Texture")]
public class Animating_Texture_Script : MonoBehaviour
{
	private void Update()
	{
		float frame = Time.time * this.framesPerSecond;
		// Wraps the running frame count into one cycle; with the default 4 by 2 grid at 10 fps,
		// Time.time 1.25 gives 12.5, which wraps to 4.5.
		frame %= this.uvAnimationTileX * this.uvAnimationTileY;
		if (this.reverse)
		{
			// Mirrors the frame within the cycle, so 4.5 becomes 3.5; a frame of 0 becomes 8,
			// which the wrap on the next line turns back to 0.
			frame = this.uvAnimationTileX * this.uvAnimationTileY - frame;
		}
		frame = (frame + this.startFrame) % (this.uvAnimationTileX * this.uvAnimationTileY);
		// C# % keeps the sign, so a negative startFrame can give a negative frame; the clamp holds
		// it to 0 through tile count minus one.
		frame = Mathf.Max(0f, Mathf.Min(this.uvAnimationTileX * this.uvAnimationTileY - 1f, frame));
		Vector2 size = new Vector2(1f / this.uvAnimationTileX, 1f / this.uvAnimationTileY);
		float column = Mathf.Floor(frame) % this.uvAnimationTileX;
		float row = Mathf.Floor(Mathf.Floor(frame) / this.uvAnimationTileX);
		// Tiles count left to right and then downward from the top edge; frame 4.5 floors to 4,
		// giving column 0, row 1 and offset (0, 0), the bottom-left tile.
		Vector2 offset = new Vector2(column * size.x, 1f - size.y - row * size.y);
		base.renderer.material.SetTextureOffset("_MainTex", offset);
		base.renderer.material.SetTextureScale("_MainTex", size);
	}

	public float startFrame;

	public bool reverse;

	public float uvAnimationTileX = 4f;

	public float uvAnimationTileY = 2f;

	public float framesPerSecond = 10f;
}
