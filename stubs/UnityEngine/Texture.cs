// Stands in for Unity's textures: Texture, Texture2D (blank pixels, real PNG output), RenderTexture, TextureFormat.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;
		/// <summary>
		/// The depth argument is ignored.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public sealed class Texture2D : Texture
	{
		TextureFormat format;
		byte[] px;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		/// <summary>
		/// The mipmap argument is ignored and no mip levels exist.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			px = new byte[width * height * 4];
		}

		// Nothing is drawn, so the active render target (or screen) reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height)
					{
						int o = ((destY + y) * width + destX + x) * 4;
						px[o] = px[o + 1] = px[o + 2] = 0;
						px[o + 3] = 255;
					}
		}

		/// <summary>
		/// Does nothing here; Unity uploads the pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// Reads the size of a PNG or JPEG; the pixels stay blank.
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data.Length >= 24 && data[0] == 137 && Encoding.ASCII.GetString(data, 1, 3) == "PNG") { w = BE(data, 16); h = BE(data, 20); }
			else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
					if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3) { h = data[i + 5] << 8 | data[i + 6]; w = data[i + 7] << 8 | data[i + 8]; break; }
			if (w <= 0 || h <= 0) return false;
			width = w;
			height = h;
			format = TextureFormat.ARGB32;
			px = new byte[w * h * 4];
			return true;
		}

		public byte[] EncodeToPNG()
		{
			int ch = format == TextureFormat.RGB24 ? 3 : 4;
			byte[] raw = new byte[(1 + width * ch) * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					for (int c = 0; c < ch; c++)
						raw[(height - 1 - y) * (1 + width * ch) + 1 + x * ch + c] = px[(y * width + x) * 4 + c];
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			byte[] ihdr = new byte[13];
			PutBE(ihdr, 0, width);
			PutBE(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = (byte)(ch == 3 ? 2 : 6);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static int BE(byte[] b, int o) { return b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]; }

		static void PutBE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			PutBE(b, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
			}
			PutBE(b, 8 + data.Length, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}
}
