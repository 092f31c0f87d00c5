// Stand-in for Unity's AssetBundle and AssetBundleRequest: called members only. Unity's own bundle
// format is NOT rebuilt. A bundle here is this stand-in's own container: a zip archive of named
// assets, one entry each (folders in entry paths are ignored):
//   name.txt, name.bytes, name.xml, name.resx -> a TextAsset named "name" (e.g. "Texts.en.resx" gives
//                                                "Texts.en");
//   name.png                                  -> a Sprite named "name" (blank pixels of the image's size);
//   an entry named "scene"                    -> marks a streamed-scene bundle (isStreamedSceneAssetBundle);
//   any other entry name.ext                  -> a blank placeholder GameObject named "name", inactive,
//                                                kept across scene loads, as a prefab.
// Assets are made on the first load request and the same ones are served after that.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<KeyValuePair<string, byte[]>> m_Entries = new List<KeyValuePair<string, byte[]>>();
		List<Object> m_Assets;
		bool m_IsStreamedScene;

		AssetBundle() { }

		public bool isStreamedSceneAssetBundle { get { return m_IsStreamedScene; } }

		/// <summary>The bundle in the bytes, or null when they are not a bundle (not a zip archive).</summary>
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle bundle = new AssetBundle();
			try
			{
				using (ZipArchive archive = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in archive.Entries)
					{
						if (entry.Name.Length == 0)
							continue;
						if (entry.Name == "scene")
						{
							bundle.m_IsStreamedScene = true;
							continue;
						}
						using (Stream stream = entry.Open())
						using (MemoryStream content = new MemoryStream())
						{
							stream.CopyTo(content);
							bundle.m_Entries.Add(new KeyValuePair<string, byte[]>(entry.Name, content.ToArray()));
						}
					}
				}
			}
			catch (InvalidDataException)
			{
				return null;
			}
			return bundle;
		}

		List<Object> Assets()
		{
			if (m_Assets == null)
			{
				m_Assets = new List<Object>();
				foreach (KeyValuePair<string, byte[]> entry in m_Entries)
				{
					string name = Path.GetFileNameWithoutExtension(entry.Key);
					string extension = Path.GetExtension(entry.Key).ToLowerInvariant();
					Object asset;
					if (extension == ".png")
						asset = AssetFile.ReadSprite(name, entry.Value);
					else
						asset = AssetFile.Read(name, extension, entry.Value, typeof(TextAsset));
					if (asset == null)
					{
						GameObject placeholder = new GameObject(name);
						placeholder.SetActive(false);
						DontDestroyOnLoad(placeholder);
						asset = placeholder;
					}
					m_Assets.Add(asset);
				}
			}
			return m_Assets;
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			return AllOfType(typeof(Object));
		}

		public AssetBundleRequest LoadAllAssetsAsync<T>()
		{
			return AllOfType(typeof(T));
		}

		AssetBundleRequest AllOfType(Type type)
		{
			return new AssetBundleRequest(Assets().FindAll(a => type.IsInstanceOfType(a)).ToArray());
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name)
		{
			return LoadAssetAsync(name, typeof(T));
		}

		/// <summary>The asset of that name (case ignored, as Unity's names) and type; none if absent.</summary>
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			Object found = Assets().Find(a => type.IsInstanceOfType(a) && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
			return new AssetBundleRequest(found != null ? new Object[] { found } : new Object[0]);
		}

		/// <summary>Drops the bundle (it compares equal to null after); with true, the assets made from it too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_Assets != null)
			{
				foreach (Object asset in m_Assets)
					DestroyImmediate(asset);
			}
			DestroyImmediate(this);
		}
	}

	/// <summary>Its assets can be read at once; it is done on the next frame.</summary>
	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object[] m_Assets;

		internal AssetBundleRequest(Object[] assets) : base(op => op.Complete())
		{
			m_Assets = assets;
		}

		public Object asset { get { return m_Assets.Length > 0 ? m_Assets[0] : null; } }

		public Object[] allAssets { get { return m_Assets; } }
	}
}
