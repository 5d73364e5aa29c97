/*
 * Serializable settings read by MUIAtlasGenerator's constructor: size limits, shrinking and alpha
 * cleanup.
 */
using System;

[Serializable]
public class MUIAtlasCreationParams
{
	public bool noCompression;

	public bool opaqueBlockCompression;

	public bool skipAlphaZeroOptimization;

	public int maxAtlasWidth = 2048;

	public int maxAtlasHeight = 2048;

	public bool reduceSizeIfPossible = true;
}
