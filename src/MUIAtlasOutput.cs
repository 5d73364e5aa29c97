/*
 * Generate's result: atlas textures plus parallel per-texture rect and atlas-index arrays.
 */
using UnityEngine;

public class MUIAtlasOutput
{
	public Texture2D[] textures;

	public Texture2D[] atlases;

	public int[] atlasPerTexture;

	public Rect[] texCoords;
}
