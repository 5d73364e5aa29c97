/*
 * Packs registered textures into one or more atlas textures and reports where each one landed.
 * RegisterTexture fills a shared list that every layout pass first sorts in place by area, with
 * copies of the same texture kept adjacent. GenerateAtlasLayout_Full then fills sheets greedily,
 * each time placing the largest remaining texture that still fits into a MUIAtlasTextureNode tree,
 * and can shrink the last sheet by halving. Generate builds the pixels and coordinates from that
 * layout and then clears the list. CalculateAtlasInfo and CalculateAtlasCount run the same layout
 * without building any textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class MUIAtlasGenerator
{
	/// <summary>
	/// The constructor sets this to false whatever the params hold, so the Compress call in
	/// CreateAtlases runs only if a caller sets this field afterwards.
	/// </summary>
	public bool useCompression;

	private bool skipAlphaZeroOptimization;

	public int maxAtlasWidth = 1024;

	public int maxAtlasHeight = 1024;

	private bool reduceAtlasSizeWherePossible = true;

	/// <summary>
	/// Reordered in place by SortBySize, so registration order is not kept. Every index produced by
	/// the layout refers to the sorted order, and the list must not change between a layout pass
	/// and its use.
	/// </summary>
	private List<Texture2D> newTextures = new List<Texture2D>();

	public MUIAtlasGenerator(MUIAtlasCreationParams atlasParams)
	{
		maxAtlasWidth = atlasParams.maxAtlasWidth;
		maxAtlasHeight = atlasParams.maxAtlasHeight;
		useCompression = false;
		reduceAtlasSizeWherePossible = atlasParams.reduceSizeIfPossible;
		skipAlphaZeroOptimization = atlasParams.skipAlphaZeroOptimization;
	}

	public void RegisterTexture(Texture2D texture)
	{
		newTextures.Add(texture);
	}

	/// <summary>
	/// Removes one registered occurrence for each array entry, so a texture registered twice must
	/// appear twice to be fully removed. Entries that were never registered are ignored, and a null
	/// or empty array does nothing.
	/// </summary>
	public void UnregisterTextures(Texture2D[] textures)
	{
		if (textures != null && textures.Length != 0)
		{
			for (int i = 0; i < textures.Length; i++)
			{
				int index = newTextures.IndexOf(textures[i]);
				if (index != -1)
				{
					newTextures.RemoveAt(index);
				}
			}
		}
	}

	public MUIAtlasOutput Generate(bool destroyOriginalTextures)
	{
		MUIAtlasOutput result = CreateAtlases();
		if (destroyOriginalTextures)
		{
			// Clearing first drops this generator's own references to the source textures before
			// the unload runs.
			newTextures.Clear();
			UnloadOriginalTextures();
		}
		// Runs on both branches, so the textures must be registered again before the next
		// Generate.
		newTextures.Clear();
		return result;
	}

	/// <summary>
	/// Uses the same layout as Generate but creates no textures. Each unique texture is listed
	/// once, paired with the index of the first atlas it appears in, and atlasSizes holds each
	/// sheet's root size. The return value equals atlasSizes.Length.
	/// </summary>
	public int CalculateAtlasInfo(out Texture2D[] textures, out int[] atlasTextureMap, out Vector2[] atlasSizes)
	{
		SortBySize(newTextures);
		List<List<int>> atlases;
		List<List<Rect>> newTexLocations;
		List<MUIAtlasTextureNode> atlasNodes;
		GenerateAtlasLayout_Full(out atlases, out newTexLocations, out atlasNodes);
		List<Texture2D> uniqueTextures = new List<Texture2D>();
		List<int> atlasIndices = new List<int>();
		for (int i = 0; i < atlases.Count; i++)
		{
			List<Texture2D> texturesInAtlas = new List<Texture2D>();
			for (int j = 0; j < atlases[i].Count; j++)
			{
				texturesInAtlas.Add(newTextures[atlases[i][j]]);
			}
			for (int j = 0; j < texturesInAtlas.Count; j++)
			{
				if (!uniqueTextures.Contains(texturesInAtlas[j]))
				{
					uniqueTextures.Add(texturesInAtlas[j]);
					atlasIndices.Add(i);
				}
			}
		}
		textures = uniqueTextures.ToArray();
		atlasTextureMap = atlasIndices.ToArray();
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
		// atlases, newTexLocations and atlasNodes come back as parallel lists, one entry per
		// sheet, with the texture indices and their rects in matching order.
		Texture2D[] atlasTextures = new Texture2D[atlases.Count];
		List<Texture2D> textures = new List<Texture2D>();
		List<Rect> texCoords = new List<Rect>();
		List<int> atlasPerTexture = new List<int>();
		for (int i = 0; i < atlases.Count; i++)
		{
			List<Texture2D> texturesInAtlas = new List<Texture2D>();
			for (int j = 0; j < atlases[i].Count; j++)
			{
				texturesInAtlas.Add(newTextures[atlases[i][j]]);
			}
			Texture2D atlas = null;
			CreateAtlas(atlasNodes[i], texturesInAtlas, newTexLocations[i], out atlas);
			atlasTextures[i] = atlas;
			if (newTexLocations[i] == null)
			{
				GeneratedPlugin.DebugLogError("failed to create atlas");
			}
			if (useCompression)
			{
				atlas.Compress(highQuality: true);
			}
			for (int k = 0; k < texturesInAtlas.Count; k++)
			{
				Rect rect = new Rect(0f, 0f, texturesInAtlas[k].width, texturesInAtlas[k].height);
				// Because rect starts at 0,0, offsetX and offsetY are always zero and the final position
				// is the packed location alone.
				float offsetX = rect.xMin / texturesInAtlas[k].width * atlas.width;
				float offsetY = rect.yMin / texturesInAtlas[k].height * atlas.height;
				Rect texCoord = new Rect(offsetX + newTexLocations[i][k].x, offsetY + newTexLocations[i][k].y, rect.width, rect.height);
				// Converts from the bottom-up rows SetPixels used to place the texture into a rect
				// measured from the top. Example: in a 256-high atlas, a texture placed at y 0
				// with height 64 ends up at y 192 with height 64.
				float yMin = texCoord.yMin;
				texCoord.yMin = atlas.height - texCoord.yMax;
				texCoord.yMax = atlas.height - yMin;
				// Copies of one texture share the same location, so only the first occurrence gets
				// an entry in the three parallel output lists.
				if (!textures.Contains(texturesInAtlas[k]))
				{
					textures.Add(texturesInAtlas[k]);
					texCoords.Add(texCoord);
					atlasPerTexture.Add(i);
				}
			}
		}
		// Sets the colour of every fully transparent pixel to black so those pixels carry no
		// colour. This works because CreateAtlas keeps each atlas readable.
		if (!skipAlphaZeroOptimization)
		{
			foreach (Texture2D atlasTexture in atlasTextures)
			{
				Color[] pixels = atlasTexture.GetPixels();
				for (int l = 0; l < pixels.Length; l++)
				{
					if (pixels[l].a == 0f)
					{
						pixels[l] = new Color(0f, 0f, 0f, 0f);
					}
				}
				atlasTexture.SetPixels(pixels);
				atlasTexture.Apply(updateMipmaps: false, makeNoLongerReadable: false);
			}
		}
		return new MUIAtlasOutput
		{
			atlases = atlasTextures,
			textures = textures.ToArray(),
			texCoords = texCoords.ToArray(),
			atlasPerTexture = atlasPerTexture.ToArray()
		};
	}

	/// <summary>
	/// Lays out every texture at the maximum size. When reduction is on, it then repeatedly halves
	/// both sides of the last sheet and repacks only that sheet's textures, keeping the smallest
	/// size at which they still fit on one sheet. Example: if the last sheet is 2048x2048, the 1024
	/// and 512 trials fit but 256 spills onto a second sheet, so the 512 layout replaces the
	/// original. Earlier sheets are never shrunk.
	/// </summary>
	private void GenerateAtlasLayout_Full(out List<List<int>> atlases, out List<List<Rect>> newTexLocations, out List<MUIAtlasTextureNode> atlasNodes)
	{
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
		int width = (int)atlasNodes[atlases.Count - 1].rect.width;
		int height = (int)atlasNodes[atlases.Count - 1].rect.height;
		int attempts = 0;
		List<int> reducedAtlas = null;
		List<Rect> reducedTexLocations = null;
		MUIAtlasTextureNode reducedAtlasNode = null;
		while (height > 1 && width > 1)
		{
			int trialWidth = width;
			int trialHeight = height;
			trialWidth /= 2;
			trialHeight /= 2;
			// Textures from earlier sheets stay marked as processed, so a trial repacks only the
			// last sheet's textures.
			for (int i = 0; i < atlases[atlases.Count - 1].Count; i++)
			{
				processedTextures[atlases[atlases.Count - 1][i]] = false;
			}
			attempts++;
			List<List<int>> trialAtlases = new List<List<int>>();
			List<List<Rect>> trialTexLocations = new List<List<Rect>>();
			List<MUIAtlasTextureNode> trialAtlasNodes = new List<MUIAtlasTextureNode>();
			GenerateAtlasLayout(processedTextures, trialAtlases, trialTexLocations, trialAtlasNodes, trialWidth, trialHeight);
			// A count above one means the textures no longer fit on a single sheet at this size,
			// so the last trial that succeeded is kept.
			if (trialAtlasNodes.Count != 1)
			{
				break;
			}
			width = trialWidth;
			height = trialHeight;
			reducedAtlas = trialAtlases[0];
			reducedTexLocations = trialTexLocations[0];
			reducedAtlasNode = trialAtlasNodes[0];
		}
		// attempts includes the failing one, so it reaches 2 only after at least one
		// halving succeeded and reducedAtlas, reducedTexLocations and the node are set.
		if (attempts >= 2)
		{
			atlases[atlases.Count - 1] = reducedAtlas;
			newTexLocations[atlases.Count - 1] = reducedTexLocations;
			atlasNodes[atlases.Count - 1] = reducedAtlasNode;
		}
	}

	/// <summary>
	/// Each pass of the outer loop opens a new sheet, seeds it with the largest unprocessed texture
	/// and then adds the largest textures that still fit until none do. atlasIndex starts at 0, so
	/// the lists passed in must be empty. Textures with zero area are never chosen and are left
	/// out.
	/// </summary>
	private void GenerateAtlasLayout(bool[] processedTextures, List<List<int>> atlases, List<List<Rect>> newTexLocations, List<MUIAtlasTextureNode> atlasNodes, int atlasWidth, int atlasHeight)
	{
		int atlasIndex = 0;
		while (true)
		{
			int largestIndex = FindLargestTexture(newTextures, processedTextures);
			if (largestIndex == -1)
			{
				break;
			}
			atlases.Add(new List<int>());
			newTexLocations.Add(new List<Rect>());
			Texture2D largestTexture = newTextures[largestIndex];
			int sheetWidth = atlasWidth;
			// A texture larger than the requested size grows the sheet by doubling. Example: a
			// requested width of 1024 and a 1500-wide texture give a 2048-wide sheet.
			while (sheetWidth < largestTexture.width)
			{
				sheetWidth *= 2;
			}
			int sheetHeight = atlasHeight;
			while (sheetHeight < largestTexture.height)
			{
				sheetHeight *= 2;
			}
			MUIAtlasTextureNode rootNode = new MUIAtlasTextureNode(new Rect(0f, 0f, sheetWidth, sheetHeight));
			atlasNodes.Add(rootNode);
			MUIAtlasTextureNode insertedNode = rootNode.Insert(newTextures[largestIndex]);
			int duplicateIndex;
			// This relies on SortBySize having made copies of the same texture adjacent. All
			// copies get the same rect and are marked as processed together.
			for (duplicateIndex = largestIndex; duplicateIndex < newTextures.Count && newTextures[duplicateIndex] == newTextures[largestIndex]; duplicateIndex++)
			{
				atlases[atlasIndex].Add(duplicateIndex);
				newTexLocations[atlasIndex].Add(insertedNode.rect);
				processedTextures[duplicateIndex] = true;
			}
			while (true)
			{
				Rect newLocation;
				int fittedIndex = AddLargestTextureThatFits(newTextures, processedTextures, rootNode, out newLocation);
				if (fittedIndex == -1)
				{
					break;
				}
				for (duplicateIndex = fittedIndex; duplicateIndex < newTextures.Count && newTextures[duplicateIndex] == newTextures[fittedIndex]; duplicateIndex++)
				{
					atlases[atlasIndex].Add(duplicateIndex);
					newTexLocations[atlasIndex].Add(newLocation);
					processedTextures[duplicateIndex] = true;
				}
			}
			atlasIndex++;
		}
	}

	/// <summary>
	/// A selection sort by area, largest first. After each pick, later copies of the same texture
	/// are swapped in right behind it. Example: with A(16), C(9), A(16), A stays first, and the
	/// second A at index 2 is swapped with C to give A, A, C.
	/// </summary>
	private void SortBySize(List<Texture2D> textures)
	{
		for (int i = 0; i < textures.Count; i++)
		{
			// With an empty list this loop never runs; largestIndex stays -1 only if every remaining
			// texture has zero area.
			int largestIndex = -1;
			int largestArea = 0;
			for (int j = i; j < textures.Count; j++)
			{
				int area = textures[j].width * textures[j].height;
				if (area > largestArea)
				{
					largestArea = area;
					largestIndex = j;
				}
			}
			Texture2D swap = textures[i];
			textures[i] = textures[largestIndex];
			textures[largestIndex] = swap;
			int duplicateCount = 0;
			for (int k = largestIndex + 1; k < textures.Count; k++)
			{
				if (textures[i] == textures[k])
				{
					duplicateCount++;
					swap = textures[i + duplicateCount];
					textures[i + duplicateCount] = textures[k];
					textures[k] = swap;
				}
			}
		}
	}

	/// <summary>
	/// The atlas gets the root node's size in ARGB32 without mipmaps. Each source texture must be
	/// readable for GetPixels, and its leaf rect matches its own size exactly.
	/// </summary>
	private void CreateAtlas(MUIAtlasTextureNode rootNode, List<Texture2D> textures, List<Rect> newLocations, out Texture2D atlas)
	{
		atlas = new Texture2D((int)rootNode.rect.width, (int)rootNode.rect.height, TextureFormat.ARGB32, mipmap: false);
		int width = (int)rootNode.rect.width;
		int height = (int)rootNode.rect.height;
		// Fills the atlas with transparent black so that the padding and any unused space hold no
		// leftover colour.
		Color[] clearPixels = new Color[width * height];
		Color color = new Color(0f, 0f, 0f, 0f);
		for (int i = 0; i < clearPixels.Length; i++)
		{
			clearPixels[i] = color;
		}
		atlas.SetPixels(clearPixels);
		for (int j = 0; j < textures.Count; j++)
		{
			Color[] pixels = textures[j].GetPixels();
			atlas.SetPixels((int)newLocations[j].x, (int)newLocations[j].y, (int)newLocations[j].width, (int)newLocations[j].height, pixels);
		}
		// makeNoLongerReadable is false so that the alpha cleanup in CreateAtlases can still read
		// the pixels back.
		atlas.Apply(updateMipmaps: false, makeNoLongerReadable: false);
	}

	/// <summary>
	/// Among unprocessed textures, returns the one with the strictly largest area. Ties go to the
	/// lowest index, which is the first of a group of copies. Returns -1 when every texture is
	/// processed or the rest have zero area.
	/// </summary>
	private int FindLargestTexture(List<Texture2D> textures, bool[] processedTextures)
	{
		int result = -1;
		int largestArea = 0;
		for (int i = 0; i < textures.Count; i++)
		{
			if (!processedTextures[i])
			{
				int area = textures[i].width * textures[i].height;
				if (area > largestArea)
				{
					largestArea = area;
					result = i;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Tries the unprocessed textures from largest area downward and returns the first that Insert
	/// accepts, with its rect. A failed Insert returns before any split, so rejected attempts leave
	/// the tree unchanged.
	/// </summary>
	private int AddLargestTextureThatFits(List<Texture2D> textures, bool[] processedTextures, MUIAtlasTextureNode node, out Rect newLocation)
	{
		newLocation = default(Rect);
		bool[] skippedTextures = new bool[textures.Count];
		System.Array.Copy(processedTextures, skippedTextures, processedTextures.Length);
		while (true)
		{
			int largestArea = 0;
			int largestIndex = -1;
			for (int i = 0; i < textures.Count; i++)
			{
				if (!skippedTextures[i])
				{
					int area = textures[i].width * textures[i].height;
					if (area > largestArea)
					{
						largestArea = area;
						largestIndex = i;
					}
				}
			}
			if (largestIndex == -1)
			{
				break;
			}
			MUIAtlasTextureNode insertedNode = node.Insert(textures[largestIndex]);
			if (insertedNode != null)
			{
				newLocation = insertedNode.rect;
				return largestIndex;
			}
			// Excluding a texture that does not fit lets the next largest one be tried. The loop
			// ends once every texture has been processed or skipped.
			skippedTextures[largestIndex] = true;
		}
		return -1;
	}

	/// <summary>
	/// Resources.UnloadUnusedAssets unloads every asset nothing references anymore, not only the
	/// registered textures.
	/// </summary>
	private void UnloadOriginalTextures()
	{
		Resources.UnloadUnusedAssets();
	}
}
