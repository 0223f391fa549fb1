// Stand-in for Unity's textures, sprites, Graphics and ScreenCapture: pixels are kept in memory; nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A texture whose pixels live in memory (rows from the bottom, as in Unity). New pixels are clear.</summary>
	public partial class Texture2D : Texture
	{
		Color[] m_Pixels;
		int m_Width, m_Height;
		TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
		/// <summary>
		/// mipChain and linear are ignored here, so only one level of pixels is kept, where Unity
		/// builds mip levels when mipChain is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = Math.Max(0, width);
			m_Height = Math.Max(0, height);
			m_Format = textureFormat;
			m_Pixels = new Color[m_Width * m_Height];
		}

		public override int width { get { return m_Width; } set { } }
		public override int height { get { return m_Height; } set { } }

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return Color.clear;
			// Out-of-range coordinates are always clamped to the edge here, whatever the wrap
			// mode; Unity clamps or repeats by the texture's wrap mode, and a new Texture2D
			// repeats by default.
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = Stored(color);
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(m_Pixels, (y + j) * m_Width + x, block, j * blockWidth, blockWidth);
			return block;
		}
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			for (int i = 0; i < colors.Length; i++) m_Pixels[i] = Stored(colors[i]);
		}
		/// <summary>
		/// Apply does nothing here; the pixels set are read back at once, where Unity uploads them
		/// to the GPU and rebuilds the mip levels.
		/// </summary>
		public void Apply() { }

		/// <summary>Copies from the active render texture, which holds no drawn pixels here, so the block becomes clear.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, Color.clear);
		}

		/// <summary>Reads RGBA32/ARGB32/RGB24/Alpha8 bytes, rows from the bottom.</summary>
		public void LoadRawTextureData(byte[] data)
		{
			int bpp = m_Format == TextureFormat.RGB24 ? 3 : m_Format == TextureFormat.Alpha8 ? 1 : 4;
			if (data == null || data.Length < m_Pixels.Length * bpp) throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
			for (int i = 0; i < m_Pixels.Length; i++)
			{
				int o = i * bpp;
				switch (m_Format)
				{
					case TextureFormat.RGB24: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
					case TextureFormat.Alpha8: m_Pixels[i] = new Color32(255, 255, 255, data[o]); break;
					case TextureFormat.ARGB32: m_Pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
					default: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
				}
			}
		}

		/// <summary>A PNG of the pixels (8-bit RGBA, top row first as PNG wants).</summary>
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[m_Height * (1 + m_Width * 4)];
			int k = 0;
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw[k++] = 0;
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a;
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)m_Width);
			WriteBigEndian(header, 4, (uint)m_Height);
			header[8] = 8; header[9] = 6;
			WriteChunk(png, "IHDR", header);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		Color Stored(Color c)
		{
			// 8-bit formats keep 8-bit channels.
			return (Color)(Color32)c;
		}

		static void WriteBigEndian(byte[] b, int o, uint v)
		{
			b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
		}
		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteBigEndian(len, 0, (uint)data.Length);
			s.Write(len, 0, 4);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, Crc32(body));
			s.Write(crc, 0, 4);
		}
		static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return ~crc;
		}
	}

	public partial class RenderTexture : Texture
	{
		/// <summary>The render texture ReadPixels reads from (null: the screen).</summary>
		public static RenderTexture active { get; set; }

		static RenderTexture() { PlayerLoop.Resetting += () => active = null; }
	}

	public partial class Sprite : Object
	{
		public Rect rect { get; private set; }
		/// <summary>Pivot in pixels from the rect's bottom-left corner.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		/// <summary>Local bounds in world units, centred by the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		/// <summary>A sprite of a texture area; pivot is normalised (0..1) as in Unity.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			// The texture argument is not kept here, so the sprite holds only its rect, pivot and
			// scale, where a Unity sprite keeps the texture it was cut from.
			return new Sprite { rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public static partial class Graphics
	{
		/// <summary>
		/// Fixed to Tier3 here and put back on each reset, where Unity picks the tier from the
		/// hardware it runs on.
		/// </summary>
		public static Rendering.GraphicsTier activeTier { get; set; } = Rendering.GraphicsTier.Tier3;

		static Graphics() { PlayerLoop.Resetting += () => activeTier = Rendering.GraphicsTier.Tier3; }
	}

	/// <summary>No screen is drawn: requested file captures are recorded, not written.</summary>
	public static partial class ScreenCapture
	{
		/// <summary>Stand-in only: the file names captures were requested for.</summary>
		public static readonly List<string> StandInRequestedCaptures = new List<string>();

		static ScreenCapture() { PlayerLoop.Resetting += () => StandInRequestedCaptures.Clear(); }

		public static void CaptureScreenshot(string filename, int superSize) { StandInRequestedCaptures.Add(filename); }
	}
}
