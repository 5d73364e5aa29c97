/// <summary>
/// Shared glyph buffers of the bitmap font text; sizes the most characters and lines a text shows.
/// </summary>
public static class BitmapText
{
	public static int maxChars;
	public static int maxLines;

	public static void InitBuffers(int numChars, int numLines)
	{
		maxChars = numChars;
		maxLines = numLines;
	}
}
