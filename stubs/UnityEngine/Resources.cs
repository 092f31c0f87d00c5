// Stand-in for Unity's UnityEngine.Resources and TextAsset: called members only. Resources.Load reads
// the folder Resources/ that ships with the game (copied next to the binaries). The path has no
// extension; the file found becomes: .txt/.bytes/.xml/.resx a TextAsset, .png a Texture2D (or a
// Sprite when one is asked for) of the image's size with blank pixels, .wav an AudioClip of its length;
// other files load as nothing.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
		}

		public byte[] bytes { get { return m_Bytes; } }

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>The first file at path (any extension) that loads as an asset of the type.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(folder))
				return null;
			string[] files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) != name)
					continue;
				Object asset = AssetFile.Read(name, Path.GetExtension(file), File.ReadAllBytes(file), systemTypeInstance);
				if (asset != null)
					return asset;
			}
			return null;
		}
	}

	/// <summary>Turns a file's bytes into the asset Resources and AssetBundle give for its extension.</summary>
	internal static class AssetFile
	{
		/// <summary>Null when the extension gives no asset of the wanted type.</summary>
		internal static Object Read(string name, string extension, byte[] bytes, Type wanted)
		{
			Object asset = null;
			switch (extension.ToLowerInvariant())
			{
				case ".txt":
				case ".bytes":
				case ".xml":
				case ".resx":
					asset = new TextAsset(name, bytes);
					break;
				case ".png":
					asset = wanted == typeof(Sprite) ? (Object)ReadSprite(name, bytes) : ReadTexture(name, bytes);
					break;
				case ".wav":
					asset = ReadAudioClip(name, bytes);
					break;
			}
			return asset != null && wanted.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>A texture of the PNG's size (read from its header), with blank pixels.</summary>
		internal static Texture2D ReadTexture(string name, byte[] png)
		{
			int width = 1, height = 1;
			if (png.Length >= 24 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G')
			{
				width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
				height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
			}
			Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			texture.name = name;
			return texture;
		}

		internal static Sprite ReadSprite(string name, byte[] png)
		{
			Texture2D texture = ReadTexture(name, png);
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		/// <summary>A clip of the WAV's length (read from its header), without samples.</summary>
		internal static AudioClip ReadAudioClip(string name, byte[] wav)
		{
			int channels = 1, frequency = 44100, bytesPerFrame = 2, dataSize = 0;
			for (int at = 12; at + 8 <= wav.Length; )
			{
				string chunk = Encoding.ASCII.GetString(wav, at, 4);
				int size = BitConverter.ToInt32(wav, at + 4);
				if (size < 0)
					break;
				if (chunk == "fmt " && at + 24 <= wav.Length)
				{
					channels = BitConverter.ToInt16(wav, at + 10);
					frequency = BitConverter.ToInt32(wav, at + 12);
					bytesPerFrame = Math.Max(1, (int)BitConverter.ToInt16(wav, at + 20));
				}
				else if (chunk == "data")
					dataSize = size;
				at += 8 + size + (size & 1);
			}
			return AudioClip.Create(name, dataSize / bytesPerFrame, channels, frequency, false);
		}
	}
}
