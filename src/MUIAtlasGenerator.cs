using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Packs registered textures into as few atlas sheets as the size limits allow, largest textures
/// first, and reports where each texture landed.
/// </summary>
public class MUIAtlasGenerator
{
	public bool useCompression;

	private bool skipAlphaZeroOptimization;

	public int maxAtlasWidth = 1024;

	public int maxAtlasHeight = 1024;

	private bool reduceAtlasSizeWherePossible = true;

	private List<Texture2D> newTextures = new List<Texture2D>();

	public MUIAtlasGenerator(MUIAtlasCreationParams atlasParams)
	{
		maxAtlasWidth = atlasParams.maxAtlasWidth;
		maxAtlasHeight = atlasParams.maxAtlasHeight;
		// Compression stays off whatever the params say; the params carry no field this
		// constructor reads for it.
		useCompression = false;
		reduceAtlasSizeWherePossible = atlasParams.reduceSizeIfPossible;
		skipAlphaZeroOptimization = atlasParams.skipAlphaZeroOptimization;
	}

	public void RegisterTexture(Texture2D texture)
	{
		newTextures.Add(texture);
	}

	public void UnregisterTextures(Texture2D[] textures)
	{
		if (textures != null && textures.Length != 0)
		{
			for (int i = 0; i < textures.Length; i++)
			{
				// IndexOf removes only the first matching entry, so a texture registered twice
				// needs to appear twice in the array to be removed fully.
				int num = newTextures.IndexOf(textures[i]);
				if (num != -1)
				{
					newTextures.RemoveAt(num);
				}
			}
		}
	}

	public MUIAtlasOutput Generate(bool destroyOriginalTextures)
	{
		MUIAtlasOutput result = CreateAtlases();
		if (destroyOriginalTextures)
		{
			// The list is cleared before unloading so it holds no references to the originals when
			// unused assets are released.
			newTextures.Clear();
			UnloadOriginalTextures();
		}
		newTextures.Clear();
		return result;
	}

	public int CalculateAtlasInfo(out Texture2D[] textures, out int[] atlasTextureMap, out Vector2[] atlasSizes)
	{
		// Sorting puts duplicate registrations next to each other, which the layout relies on to
		// give duplicates one shared rectangle.
		SortBySize(newTextures);
		List<List<int>> atlases;
		List<List<Rect>> newTexLocations;
		List<MUIAtlasTextureNode> atlasNodes;
		GenerateAtlasLayout_Full(out atlases, out newTexLocations, out atlasNodes);
		List<Texture2D> list = new List<Texture2D>();
		List<int> list2 = new List<int>();
		for (int i = 0; i < atlases.Count; i++)
		{
			List<Texture2D> list3 = new List<Texture2D>();
			for (int j = 0; j < atlases[i].Count; j++)
			{
				list3.Add(newTextures[atlases[i][j]]);
			}
			for (int num = 0; num < list3.Count; num++)
			{
				// A texture registered more than once is reported once, mapped to the first atlas
				// that holds it.
				if (!list.Contains(list3[num]))
				{
					list.Add(list3[num]);
					list2.Add(i);
				}
			}
		}
		textures = list.ToArray();
		atlasTextureMap = list2.ToArray();
		atlasSizes = new Vector2[atlasNodes.Count];
		for (int k = 0; k < atlasNodes.Count; k++)
		{
			atlasSizes[k] = new Vector2(atlasNodes[k].rect.width, atlasNodes[k].rect.height);
		}
		return atlasNodes.Count;
	}

	public int CalculateAtlasCount()
	{
		SortBySize(newTextures);
		List<List<int>> atlases;
		List<List<Rect>> newTexLocations;
		List<MUIAtlasTextureNode> atlasNodes;
		GenerateAtlasLayout_Full(out atlases, out newTexLocations, out atlasNodes);
		return atlasNodes.Count;
	}

	private MUIAtlasOutput CreateAtlases()
	{
		List<List<int>> atlases;
		List<List<Rect>> newTexLocations;
		List<MUIAtlasTextureNode> atlasNodes;
		GenerateAtlasLayout_Full(out atlases, out newTexLocations, out atlasNodes);
		Texture2D[] array = new Texture2D[atlases.Count];
		List<Texture2D> list = new List<Texture2D>();
		List<Rect> list2 = new List<Rect>();
		List<int> list3 = new List<int>();
		for (int i = 0; i < atlases.Count; i++)
		{
			List<Texture2D> list4 = new List<Texture2D>();
			for (int j = 0; j < atlases[i].Count; j++)
			{
				list4.Add(newTextures[atlases[i][j]]);
			}
			Texture2D atlas = null;
			CreateAtlas(atlasNodes[i], list4, newTexLocations[i], out atlas);
			array[i] = atlas;
			if (newTexLocations[i] == null)
			{
				GeneratedPlugin.DebugLogError("failed to create atlas");
			}
			if (useCompression)
			{
				atlas.Compress(highQuality: true);
			}
			for (int k = 0; k < list4.Count; k++)
			{
				Rect rect = new Rect(0f, 0f, list4[k].width, list4[k].height);
				// Because rect starts at 0,0, num and num2 are always zero and the final position
				// is the packed location alone.
				float num = rect.xMin / (float)list4[k].width * (float)atlas.width;
				float num2 = rect.yMin / (float)list4[k].height * (float)atlas.height;
				float num3 = num + newTexLocations[i][k].x;
				float num4 = num2 + newTexLocations[i][k].y;
				Rect item = new Rect(num3, num4, rect.width, rect.height);
				float yMin = item.yMin;
				// Flips the rectangle vertically: with a 1024-high atlas, a 32-high image at y 0
				// ends up spanning 992 to 1024.
				item.yMin = (float)atlas.height - item.yMax;
				item.yMax = (float)atlas.height - yMin;
				if (!list.Contains(list4[k]))
				{
					list.Add(list4[k]);
					list2.Add(item);
					list3.Add(i);
				}
			}
		}
		if (!skipAlphaZeroOptimization)
		{
			// Fully transparent pixels are forced to black so colour hidden under zero alpha
			// cannot bleed in when the atlas is filtered.
			Texture2D[] array2 = array;
			foreach (Texture2D texture2D in array2)
			{
				Color[] pixels = texture2D.GetPixels();
				for (int l = 0; l < pixels.Length; l++)
				{
					if (pixels[l].a == 0f)
					{
						pixels[l] = new Color(0f, 0f, 0f, 0f);
					}
				}
				texture2D.SetPixels(pixels);
				texture2D.Apply(updateMipmaps: false, makeNoLongerReadable: false);
			}
		}
		return new MUIAtlasOutput
		{
			atlases = array,
			textures = list.ToArray(),
			texCoords = list2.ToArray(),
			atlasPerTexture = list3.ToArray()
		};
	}

	private void GenerateAtlasLayout_Full(out List<List<int>> atlases, out List<List<Rect>> newTexLocations, out List<MUIAtlasTextureNode> atlasNodes)
	{
		// Must sort before processedTextures is sized and filled, because the flags are indexed by
		// position in the sorted list.
		SortBySize(newTextures);
		bool[] processedTextures = new bool[newTextures.Count];
		atlases = new List<List<int>>();
		newTexLocations = new List<List<Rect>>();
		atlasNodes = new List<MUIAtlasTextureNode>();
		GenerateAtlasLayout(processedTextures, atlases, newTexLocations, atlasNodes, maxAtlasWidth, maxAtlasHeight);
		if (!reduceAtlasSizeWherePossible || atlases.Count <= 0)
		{
			return;
		}
		// Only the last atlas is shrunk; earlier sheets are full-size by construction, since
		// packing moves on only once a sheet is full.
		int num = (int)atlasNodes[atlases.Count - 1].rect.width;
		int num2 = (int)atlasNodes[atlases.Count - 1].rect.height;
		int num3 = 0;
		List<int> list = null;
		List<Rect> list2 = null;
		MUIAtlasTextureNode mUIAtlasTextureNode = null;
		// Halves both sides each pass, e.g. 1024x1024 to 512x512 to 256x256, and keeps the
		// smallest size that still holds every texture of the last sheet in one atlas.
		while (num2 > 1 && num > 1)
		{
			int num4 = num;
			int num5 = num2;
			num4 /= 2;
			num5 /= 2;
			for (int i = 0; i < atlases[atlases.Count - 1].Count; i++)
			{
				// Unmarking the last sheet's textures lets the trial layout repack just those into
				// the smaller size.
				processedTextures[atlases[atlases.Count - 1][i]] = false;
			}
			num3++;
			List<List<int>> atlases2 = new List<List<int>>();
			List<List<Rect>> newTexLocations2 = new List<List<Rect>>();
			List<MUIAtlasTextureNode> atlasNodes2 = new List<MUIAtlasTextureNode>();
			GenerateAtlasLayout(processedTextures, atlases2, newTexLocations2, atlasNodes2, num4, num5);
			if (atlasNodes2.Count != 1)
			{
				break;
			}
			num = num4;
			num2 = num5;
			list = atlases2[0];
			list2 = newTexLocations2[0];
			mUIAtlasTextureNode = atlasNodes2[0];
		}
		// num3 counts attempts, including the failing one, so it reaches 2 only after at least one
		// halving succeeded and list, list2 and the node are set.
		if (num3 >= 2)
		{
			atlases[atlases.Count - 1] = list;
			newTexLocations[atlases.Count - 1] = list2;
			atlasNodes[atlases.Count - 1] = mUIAtlasTextureNode;
		}
	}

	/// <summary>
	/// Greedy packing: each sheet starts with the largest unplaced texture, then takes the largest
	/// remaining one that fits until none does.
	/// </summary>
	private void GenerateAtlasLayout(bool[] processedTextures, List<List<int>> atlases, List<List<Rect>> newTexLocations, List<MUIAtlasTextureNode> atlasNodes, int atlasWidth, int atlasHeight)
	{
		int num = 0;
		while (true)
		{
			int num2 = FindLargestTexture(newTextures, processedTextures);
			if (num2 == -1)
			{
				break;
			}
			atlases.Add(new List<int>());
			newTexLocations.Add(new List<Rect>());
			Texture2D texture2D = newTextures[num2];
			int num3 = atlasWidth;
			// A texture bigger than the limit gets a sheet doubled as often as needed, e.g. limit
			// 1024 and width 1500 gives 2048.
			while (num3 < texture2D.width)
			{
				num3 *= 2;
			}
			int num4 = atlasHeight;
			while (num4 < texture2D.height)
			{
				num4 *= 2;
			}
			MUIAtlasTextureNode mUIAtlasTextureNode = new MUIAtlasTextureNode(new Rect(0f, 0f, num3, num4));
			atlasNodes.Add(mUIAtlasTextureNode);
			MUIAtlasTextureNode mUIAtlasTextureNode2 = mUIAtlasTextureNode.Insert(newTextures[num2]);
			int num5;
			// Consecutive equal entries are duplicates of one texture and all share the single
			// inserted rectangle.
			for (num5 = num2; num5 < newTextures.Count && newTextures[num5] == newTextures[num2]; num5++)
			{
				atlases[num].Add(num5);
				newTexLocations[num].Add(mUIAtlasTextureNode2.rect);
				processedTextures[num5] = true;
			}
			while (true)
			{
				Rect newLocation;
				int num6 = AddLargestTextureThatFits(newTextures, processedTextures, mUIAtlasTextureNode, out newLocation);
				if (num6 == -1)
				{
					break;
				}
				for (num5 = num6; num5 < newTextures.Count && newTextures[num5] == newTextures[num6]; num5++)
				{
					atlases[num].Add(num5);
					newTexLocations[num].Add(newLocation);
					processedTextures[num5] = true;
				}
			}
			num++;
		}
	}

	/// <summary>
	/// Selection sort by pixel area, descending; after placing each largest item it pulls every
	/// later equal reference right behind it so duplicates stay contiguous.
	/// </summary>
	private void SortBySize(List<Texture2D> textures)
	{
		for (int i = 0; i < textures.Count; i++)
		{
			// With an empty list this loop never runs; num stays -1 only if every remaining
			// texture has zero area.
			int num = -1;
			int num2 = 0;
			for (int j = i; j < textures.Count; j++)
			{
				int num3 = textures[j].width * textures[j].height;
				if (num3 > num2)
				{
					num2 = num3;
					num = j;
				}
			}
			Texture2D val = textures[i];
			textures[i] = textures[num];
			textures[num] = val;
			int num4 = 0;
			for (int k = num + 1; k < textures.Count; k++)
			{
				if (textures[i] == textures[k])
				{
					num4++;
					val = textures[i + num4];
					textures[i + num4] = textures[k];
					textures[k] = val;
				}
			}
		}
	}

	private void CreateAtlas(MUIAtlasTextureNode rootNode, List<Texture2D> textures, List<Rect> newLocations, out Texture2D atlas)
	{
		// The sheet is cleared to transparent black so gaps and padding carry no leftover data.
		atlas = new Texture2D((int)rootNode.rect.width, (int)rootNode.rect.height, TextureFormat.ARGB32, mipmap: false);
		int num = (int)rootNode.rect.width;
		int num2 = (int)rootNode.rect.height;
		int num3 = num * num2;
		Color[] array = new Color[num3];
		Color color = new Color(0f, 0f, 0f, 0f);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = color;
		}
		atlas.SetPixels(array);
		for (int j = 0; j < textures.Count; j++)
		{
			Color[] pixels = textures[j].GetPixels();
			atlas.SetPixels((int)newLocations[j].x, (int)newLocations[j].y, (int)newLocations[j].width, (int)newLocations[j].height, pixels);
		}
		atlas.Apply(updateMipmaps: false, makeNoLongerReadable: false);
	}

	private int FindLargestTexture(List<Texture2D> textures, bool[] processedTextures)
	{
		int result = -1;
		int num = 0;
		for (int i = 0; i < textures.Count; i++)
		{
			if (!processedTextures[i])
			{
				int num2 = textures[i].width * textures[i].height;
				if (num2 > num)
				{
					num = num2;
					result = i;
				}
			}
		}
		return result;
	}

	private int AddLargestTextureThatFits(List<Texture2D> textures, bool[] processedTextures, MUIAtlasTextureNode node, out Rect newLocation)
	{
		newLocation = default(Rect);
		bool[] array = new bool[textures.Count];
		// A private copy of the flags lets textures that don't fit be skipped without marking them
		// processed for later sheets.
		System.Array.Copy(processedTextures, array, processedTextures.Length);
		while (true)
		{
			int num = 0;
			int num2 = -1;
			for (int i = 0; i < textures.Count; i++)
			{
				if (!array[i])
				{
					int num3 = textures[i].width * textures[i].height;
					if (num3 > num)
					{
						num = num3;
						num2 = i;
					}
				}
			}
			if (num2 == -1)
			{
				break;
			}
			MUIAtlasTextureNode mUIAtlasTextureNode = node.Insert(textures[num2]);
			if (mUIAtlasTextureNode != null)
			{
				newLocation = mUIAtlasTextureNode.rect;
				return num2;
			}
			// This texture won't fit this sheet; try the next largest one.
			array[num2] = true;
		}
		return -1;
	}

	private void UnloadOriginalTextures()
	{
		Resources.UnloadUnusedAssets();
	}
}
