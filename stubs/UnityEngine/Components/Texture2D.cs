// Stands in for UnityEngine.Texture2D: real pixel data in memory; Apply uploads nothing.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		// Serialized so that a data file can give the size ("m_Width", "m_Height"); the pixels follow the size.
		[SerializeField] int m_Width = 1;
		[SerializeField] int m_Height = 1;
		[SerializeField] TextureFormat m_Format = TextureFormat.ARGB32;
		Color[] data;
		internal bool compressed;

		Texture2D() { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
		}

		public override int width { get { return m_Width; } }
		public override int height { get { return m_Height; } }
		public TextureFormat format { get { return m_Format; } }

		Color[] Pixels
		{
			get
			{
				if (data == null || data.Length != m_Width * m_Height)
					data = new Color[m_Width * m_Height];
				return data;
			}
		}

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp)
				return Math.Clamp(y, 0, m_Height - 1) * m_Width + Math.Clamp(x, 0, m_Width - 1);
			return (((y % m_Height) + m_Height) % m_Height) * m_Width + ((x % m_Width) + m_Width) % m_Width;
		}

		/// <summary>
		/// Pixels are read and written in any format in this stub, compressed ones included, unlike
		/// Unity, whose GetPixel and SetPixel work only on uncompressed formats such as ARGB32 and
		/// RGB24.
		/// </summary>
		public Color GetPixel(int x, int y) { return Pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { Pixels[Index(x, y)] = color; }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(Pixels, (y + j) * m_Width + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, Pixels, (y + j) * m_Width + x, blockWidth);
		}

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		// Records the compression: DXT1 for RGB24, else DXT5, as on desktop.
		public void Compress(bool highQuality)
		{
			compressed = true;
			m_Format = m_Format == TextureFormat.RGB24 ? TextureFormat.DXT1 : TextureFormat.DXT5;
		}

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			data = null;
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			m_Format = format;
			return Resize(width, height);
		}
	}
}
