/*
 * Tests for the texture atlas packer and for the lookups that read its output. Each case builds
 * solid-colour textures, registers them with an `MUIAtlasGenerator` in argument order and checks
 * the packed result. The checks cover sheet sizes, per-texture pixel rectangles and copied pixels.
 * They also cover the three-unit gap between neighbours and the treatment of a fully transparent
 * pixel. The first test also feeds the result into `MUIAtlasData` and `MUITextureAsset` and checks
 * the normalised coordinates and atlas name they return.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AtlasTests
{
	/// <summary>
	/// Every pixel gets colour c except (0,0), which is white with zero alpha, so each texture
	/// carries one hidden colour for the packer to keep or clear.
	/// </summary>
	static Texture2D Tex(string name, int w, int h, Color c)
	{
		Texture2D t = new Texture2D(w, h) { name = name };
		t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
		t.SetPixel(0, 0, new Color(1f, 1f, 1f, 0f));
		return t;
	}

	static MUIAtlasOutput Pack(MUIAtlasCreationParams p, params Texture2D[] textures)
	{
		MUIAtlasGenerator g = new MUIAtlasGenerator(p);
		foreach (Texture2D t in textures)
			g.RegisterTexture(t);
		return g.Generate(false);
	}

	/// <summary>
	/// Fails if two different textures on the same sheet have rectangles closer than 3 units on any
	/// side. A gap of exactly 3 passes: for c.xMin 50 and d.xMax 47, 47 &lt; 47 is false.
	/// </summary>
	static void AssertPadded(MUIAtlasOutput r)
	{
		for (int i = 0; i < r.textures.Length; i++)
			for (int j = 0; j < r.textures.Length; j++)
			{
				Rect c = r.texCoords[i], d = r.texCoords[j];
				bool near = c.xMin - 3 < d.xMax && d.xMin < c.xMax + 3 && c.yMin - 3 < d.yMax && d.yMin < c.yMax + 3;
				Assert.False(i != j && r.atlasPerTexture[i] == r.atlasPerTexture[j] && near, r.textures[i].name + " / " + r.textures[j].name);
			}
	}

	[Fact]
	public void J57_PacksWithPaddingShrinksTheLastSheetClearsHiddenColourAndFindsCoordsByName()
	{
		Harness.Fresh();
		Color[] colors = { Color.red, Color.green, Color.blue, Color.yellow, Color.white };
		MUIAtlasOutput r = Pack(new MUIAtlasCreationParams { maxAtlasWidth = 128, maxAtlasHeight = 128 },
			Tex("E", 12, 8, colors[4]), Tex("Icon_C", 40, 30, colors[2]), Tex("Big", 120, 100, colors[0]), Tex("Wide", 100, 20, colors[1]), Tex("D", 20, 20, colors[3]));

		// Big (120x100) fills most of the first 128x128 sheet, and the rest is expected on a
		// second sheet cut down to 64x32.
		Assert.Equal(new[] { "128x128", "64x32" }, r.atlases.Select(a => a.width + "x" + a.height));
		Assert.Equal(5, r.textures.Length);
		for (int i = 0; i < r.textures.Length; i++)
		{
			Texture2D t = r.textures[i], atlas = r.atlases[r.atlasPerTexture[i]];
			Rect c = r.texCoords[i];
			// `texCoords` hold pixel sizes, not normalised ones.
			Assert.Equal(new Vector2(t.width, t.height), new Vector2(c.width, c.height));
			Assert.True(c.xMin >= 0 && c.yMin >= 0 && c.xMax <= atlas.width && c.yMax <= atlas.height, t.name);
			// The rectangle's y runs the opposite way to GetPixel rows. For an atlas 128 high and
			// a rect with yMax 40, the bottom row is 88.
			int x = (int)c.x, y = atlas.height - (int)c.yMax;
			// Pixel (1,1) is compared because (0,0) holds the hidden colour.
			Assert.Equal(t.GetPixel(1, 1), atlas.GetPixel(x + 1, y + 1));
			Assert.Equal(t.GetPixel(t.width - 1, t.height - 1), atlas.GetPixel(x + t.width - 1, y + t.height - 1));
			// With default options, the zero-alpha pixel comes out as fully cleared black.
			Assert.Equal(new Color(0f, 0f, 0f, 0f), atlas.GetPixel(x, y));
		}
		AssertPadded(r);
		// A leftover beside a placed texture keeps the gap too.
		AssertPadded(Pack(new MUIAtlasCreationParams { maxAtlasWidth = 64, maxAtlasHeight = 64 },
			Tex("A", 43, 9, colors[0]), Tex("B", 19, 25, colors[1]), Tex("C", 34, 22, colors[2]), Tex("D", 12, 10, colors[3])));

		int k = System.Array.FindIndex(r.textures, t => t.name == "Icon_C");
		MUIAtlasData data = ScriptableObject.CreateInstance<MUIAtlasData>();
		// Names are stored lower-cased, yet the asset named "Icon_C" and the query "ICON_C" below
		// must still find them.
		data.textureNames = r.textures.Select(t => t.name.ToLowerInvariant()).ToArray();
		data.atlases = r.atlasPerTexture.Select(a => "atlas" + a).ToArray();
		data.textureCoordinates = r.texCoords;
		MUITextureAsset asset = ScriptableObject.CreateInstance<MUITextureAsset>();
		asset.name = "Icon_C";
		asset.texture = r.atlases[r.atlasPerTexture[k]];
		asset.isUsingAtlas = true;
		asset.atlasData = data;
		Rect uv = asset.GetTexCoord();
		Texture2D sheet = asset.texture;
		// Unlike `texCoords`, this normalised rect's y maps straight onto GetPixel rows, so (u, v)
		// lands on the cleared corner pixel.
		int u = Mathf.RoundToInt(uv.x * sheet.width), v = Mathf.RoundToInt(uv.y * sheet.height);
		// Icon_C is 40x30 on the 64x32 sheet, hence 40/64 by 30/32.
		Assert.Equal(new Vector2(40f / 64f, 30f / 32f), new Vector2(uv.width, uv.height));
		Assert.Equal(new Color(0f, 0f, 0f, 0f), sheet.GetPixel(u, v));
		Assert.Equal(Color.blue, sheet.GetPixel(u + 1, v + 1));
		Assert.Equal(Color.blue, sheet.GetPixel(u + 39, v + 29));
		Assert.Equal("atlas1", data.GetAtlasName("ICON_C"));
	}

	[Fact]
	public void AtlasOptions_KeepHiddenColourFullSizeOversizedSheetsAndOneRectPerDuplicate()
	{
		Harness.Fresh();
		Texture2D small = Tex("Small", 30, 30, Color.red);
		MUIAtlasOutput r = Pack(new MUIAtlasCreationParams { maxAtlasWidth = 64, maxAtlasHeight = 64, reduceSizeIfPossible = false, skipAlphaZeroOptimization = true },
			small, Tex("Huge", 100, 60, Color.green), small);
		// Huge is wider than the 64 limit and gets its own 128x64 sheet. The other sheet stays
		// 64x64 because reduceSizeIfPossible is off.
		Assert.Equal(new[] { "128x64", "64x64" }, r.atlases.Select(a => a.width + "x" + a.height));
		// The texture registered twice yields one entry, and Huge is expected first even though it
		// was registered second.
		Assert.Equal(new[] { "Huge", "Small" }, r.textures.Select(t => t.name));
		Rect c = r.texCoords[1];
		// With skipAlphaZeroOptimization, the hidden pixel keeps its white colour. 64 is that
		// sheet's height.
		Assert.Equal(new Color(1f, 1f, 1f, 0f), r.atlases[r.atlasPerTexture[1]].GetPixel((int)c.x, 64 - (int)c.yMax));
	}
}
