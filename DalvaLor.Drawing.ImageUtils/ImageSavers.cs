using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DalvaLor.Drawing.ColourReduction;

namespace DalvaLor.Drawing.ImageUtils
{
	/// <summary>
	/// Writes a button image to a file.
	/// </summary>
	public interface IImageSaver
	{
		void Save(Bitmap bmp, string filePath);
	}

	/// <summary>
	/// Saves with the given codec, in the bitmap's own depth.
	/// </summary>
	public class SimpleImageSaver : IImageSaver
	{
		private ImageCodecInfo codec;

		public SimpleImageSaver(ImageCodecInfo codec)
		{
			this.codec = codec;
		}

		public void Save(Bitmap bmp, string filePath)
		{
			bmp.Save(filePath, codec, null);
		}
	}

	/// <summary>
	/// Reduces the image to 8 bit colour with the octree quantiser, keeping fully transparent
	/// pixels transparent, and saves it in the given format.
	/// </summary>
	public class OctQuantImageSaver : IImageSaver
	{
		private ImageFormat format;

		public OctQuantImageSaver(ImageFormat format)
		{
			this.format = format;
		}

		public void Save(Bitmap bmp, string filePath)
		{
			Bitmap output = new OctQuant(bmp).Output;
			output.Save(filePath, format);
			int transparent = Array.FindLastIndex(output.Palette.Entries, delegate(Color c) { return c.A == 0; });
			// Some GDI+ versions (libgdiplus) write the palette without its transparent entry.
			if (transparent >= 0 && format.Guid == ImageFormat.Png.Guid)
			{
				AddPngTransparency(filePath, output.Palette.Entries);
			}
			else if (transparent >= 0 && format.Guid == ImageFormat.Gif.Guid)
			{
				AddGifTransparency(filePath, (byte) transparent);
			}
		}

		/// <summary>
		/// Adds a tRNS chunk with the palette's alphas after the PLTE chunk, unless there is one.
		/// </summary>
		private static void AddPngTransparency(string filePath, Color[] palette)
		{
			byte[] file = File.ReadAllBytes(filePath);
			int pos = 8;
			int plteEnd = -1;
			while (pos + 8 <= file.Length)
			{
				int length = (file[pos] << 24) | (file[pos + 1] << 16) | (file[pos + 2] << 8) | file[pos + 3];
				string type = System.Text.Encoding.ASCII.GetString(file, pos + 4, 4);
				if (type == "tRNS")
				{
					return;
				}
				pos += length + 12;
				if (type == "PLTE")
				{
					plteEnd = pos;
				}
			}
			if (plteEnd < 0)
			{
				return;
			}
			int count = palette.Length;
			while (count > 0 && palette[count - 1].A == 255)
			{
				count--;
			}
			byte[] chunk = new byte[count + 12];
			chunk[0] = (byte) (count >> 24);
			chunk[1] = (byte) (count >> 16);
			chunk[2] = (byte) (count >> 8);
			chunk[3] = (byte) count;
			System.Text.Encoding.ASCII.GetBytes("tRNS", 0, 4, chunk, 4);
			for (int i = 0; i < count; i++)
			{
				chunk[8 + i] = palette[i].A;
			}
			uint crc = Crc32(chunk, 4, count + 4);
			chunk[count + 8] = (byte) (crc >> 24);
			chunk[count + 9] = (byte) (crc >> 16);
			chunk[count + 10] = (byte) (crc >> 8);
			chunk[count + 11] = (byte) crc;
			using (FileStream stream = new FileStream(filePath, FileMode.Create))
			{
				stream.Write(file, 0, plteEnd);
				stream.Write(chunk, 0, chunk.Length);
				stream.Write(file, plteEnd, file.Length - plteEnd);
			}
		}

		private static uint Crc32(byte[] data, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
				{
					crc = ((crc & 1) != 0) ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}

		/// <summary>
		/// Adds a graphic control extension naming the transparent index before the image, unless
		/// there is one, and marks the file GIF89a.
		/// </summary>
		private static void AddGifTransparency(string filePath, byte transparent)
		{
			byte[] file = File.ReadAllBytes(filePath);
			int pos = 13;
			if ((file[10] & 0x80) != 0)
			{
				pos += 3 << ((file[10] & 7) + 1);
			}
			while (pos < file.Length && file[pos] == 0x21)
			{
				if (file[pos + 1] == 0xF9)
				{
					return;
				}
				pos += 2;
				while (file[pos] != 0)
				{
					pos += file[pos] + 1;
				}
				pos++;
			}
			byte[] extension = new byte[] { 0x21, 0xF9, 0x04, 0x01, 0, 0, transparent, 0 };
			System.Text.Encoding.ASCII.GetBytes("GIF89a", 0, 6, file, 0);
			using (FileStream stream = new FileStream(filePath, FileMode.Create))
			{
				stream.Write(file, 0, pos);
				stream.Write(extension, 0, extension.Length);
				stream.Write(file, pos, file.Length - pos);
			}
		}
	}
}
