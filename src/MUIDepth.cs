/*
 * Named UI depth layers. The depths property lazily builds one value per Depths entry before
 * NumDepths, spaced evenly and cached for reuse.
 */
using System.Collections.Generic;

public class MUIDepth
{
	public enum Depths
	{
		DialogDepth,
		LoadingScreenDepth,
		PopupDepth,
		ScreenDepth,
		NumDepths
	}

	private const float spacerSizeRatio = 0.05f;

	public const float spacerDepth = 0.5f;

	private const float singleElementSizeRatio = 0.001f;

	public const float singleElementDepth = 0.010000001f;

	private static List<float> _depths;

	public static List<float> depths
	{
		get
		{
			if (_depths == null)
			{
				_depths = new List<float>();
				for (int i = 0; i < 4; i++)
				{
					// For i from 0 to 3 this gives 1.25, 3.75, 6.25 and 8.75.
					_depths.Add((i + 0.5f) / 4f * 1000f * 0.01f);
				}
			}
			return _depths;
		}
	}
}
