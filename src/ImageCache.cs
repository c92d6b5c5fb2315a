using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Images fetched online (through WWW, or a caller's loader), kept as PNG files in the retained
/// DiskCache folder "imagecache", with their metadata stored through DiskCache. A cached file
/// stays fresh for an hour after it was fetched.
/// </summary>
public class ImageCache : MonoBehaviour
{
	public enum LoadType
	{
		/// <summary>
		/// The cached file while fresh, otherwise online.
		/// </summary>
		FileThenOnline,
		/// <summary>
		/// Always online; the cached file only answers when the download fails.
		/// </summary>
		Store
	}

	public class ImageLoaderResult
	{
		public Texture2D Value;
	}

	private static readonly AccountId GLOBAL = new AccountId("Global");
	private static ImageCache s_instance;

	private ImageCacheMetadata m_metadata;

	public static ImageCache Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject obj = new GameObject(typeof(ImageCache).Name);
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<ImageCache>();
				s_instance.LoadMetadata();
			}
			return s_instance;
		}
	}

	private static string GetDirectoryPath()
	{
		return Path.Combine(DiskCache.GetRetainedDirectoryPath(), "imagecache");
	}

	private void LoadMetadata()
	{
		Directory.CreateDirectory(GetDirectoryPath());
		m_metadata = DiskCache.Load<ImageCacheMetadata>(GLOBAL, DiskCache.Category.RetainedAfterUpdate) ?? new ImageCacheMetadata();
		// Entries whose file is gone are dropped before the sizes are counted.
		m_metadata.CleanCache(Directory.GetFiles(GetDirectoryPath()));
		m_metadata.ResetCacheSize();
	}

	/// <summary>
	/// Fetches each image into the cache; callback (if any) runs when all are done.
	/// </summary>
	public void PrecacheImages(string group, List<string> keys, LoadType loadType, Action callback)
	{
		StartCoroutine(Precache(group, keys, loadType, callback));
	}

	private IEnumerator Precache(string group, List<string> keys, LoadType loadType, Action callback)
	{
		foreach (string key in keys)
		{
			yield return StartCoroutine(GetImageAsync(group, key, null, loadType, null, texture =>
			{
				if (texture != null)
				{
					Destroy(texture);
				}
			}));
		}
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Hands callback the image for key: from the cache or online as loadType says, fetched by
	/// loader when one is given (else key is the URL), or defaultTexture when none can be had.
	/// </summary>
	public IEnumerator GetImageAsync(string group, string key, Texture2D defaultTexture, LoadType loadType,
		Func<string, string, Action<ImageLoaderResult>, IEnumerator> loader, Action<Texture> callback)
	{
		Texture2D texture = null;
		ImageCacheFileMetadata meta = m_metadata.GetImageMetadata(key);
		bool cached = (meta != null) && File.Exists(meta.Filename);
		if (cached && loadType == LoadType.FileThenOnline && meta.IsValid())
		{
			texture = LoadFile(meta.Filename);
		}

		if (texture == null)
		{
			if (loader != null)
			{
				ImageLoaderResult result = null;
				yield return StartCoroutine(loader(group, key, r => result = r));
				texture = (result != null) ? result.Value : null;
			}
			else
			{
				WWW www = new WWW(key);
				yield return www;
				texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
			}

			if (texture != null)
			{
				Directory.CreateDirectory(GetDirectoryPath());
				string filename = Path.Combine(GetDirectoryPath(), string.Format("{0}{1}.png", group, new CRCString(key).CRC));
				m_metadata.CacheFile(key, filename, string.Empty, DateTime.UtcNow.AddSeconds(3600), texture);
				DiskCache.Store(GLOBAL, m_metadata, DiskCache.Category.RetainedAfterUpdate);
			}
			else if (cached)
			{
				texture = LoadFile(meta.Filename);
			}
		}

		callback((texture != null) ? texture : defaultTexture);
	}

	private static Texture2D LoadFile(string filename)
	{
		Texture2D texture = new Texture2D(2, 2);
		return texture.LoadImage(File.ReadAllBytes(filename)) ? texture : null;
	}
}
