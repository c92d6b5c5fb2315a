using System.Collections;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Checksum;
using UnityEngine;

/// <summary>
/// Fetches one asset bundle: downloads it from the cloud into the disk cache (recording it in the
/// cached manifest), and loads it from the cache, else from the built-in streaming assets.
/// </summary>
public class AssetBundleLoader
{
	private readonly AssetBundleDefinition m_definition;
	private readonly AssetBundleDefinition m_cachedDefinition;
	private readonly AssetBundleDefinition m_builtInDefinition;
	private bool m_downloading;
	private static int s_downloadTickets;
	private static int s_downloadsServed;

	public AssetBundleLoader(AssetBundleDefinition definition, AssetBundleDefinition cachedDefinition, AssetBundleDefinition builtInDefinition)
	{
		m_definition = definition;
		m_cachedDefinition = cachedDefinition;
		m_builtInDefinition = builtInDefinition;
		IsCached = File.Exists(CachePath) && m_cachedDefinition.m_crc == m_definition.m_crc;
	}

	public AssetBundleDefinition Definition { get { return m_definition; } }
	public AssetBundle LoadedBundle { get; private set; }
	public Object[] LoadedAssets { get; private set; }
	public bool IsLoaded { get; private set; }
	public bool IsCached { get; private set; }
	public bool IsDoneAttemptingToCache { get; private set; }

	private string CachePath
	{
		get { return Path.Combine(DiskCache.GetNotRetainedDirectoryPath(), m_definition.m_name); }
	}

	/// <summary>
	/// Downloads one bundle at a time, in the order they were asked for.
	/// </summary>
	public IEnumerator DownloadAssetBundle()
	{
		m_downloading = true;
		int ticket = s_downloadTickets++;
		while (ticket != s_downloadsServed)
		{
			yield return null;
		}
		WWW www = new WWW(AssetBundleUtil.GetCloudAssetBundleUriRoot() + m_definition.m_name);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			File.WriteAllBytes(CachePath, www.bytes);
			var cachedManifest = (AssetBundleUtil.ReadManifest(AssetBundleUtil.CachedAssetBundleManifestPath) ?? new AssetBundleDefinition[0])
				.Where(definition => definition.m_name != m_definition.m_name).ToList();
			cachedManifest.Add(m_definition);
			AssetBundleUtil.WriteManifest(AssetBundleUtil.CachedAssetBundleManifestPath, cachedManifest.ToArray());
			IsCached = true;
		}
		IsDoneAttemptingToCache = true;
		m_downloading = false;
		s_downloadsServed++;
	}

	/// <summary>
	/// Waits for a download of the bundle under way. With verifyHash, a file whose CRC differs from its definition's is not loaded.
	/// </summary>
	public IEnumerator LoadFromCache(bool verifyHash)
	{
		while (m_downloading)
		{
			yield return null;
		}
		bool cached = File.Exists(CachePath);
		WWW www = new WWW(cached ? Util.FilePathToURI(CachePath) : Util.GetStreamingAssetsDir() + m_definition.m_name);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			AssetBundleDefinition expected = cached ? m_cachedDefinition : m_builtInDefinition;
			var crc = new Crc32();
			crc.Update(www.bytes);
			if (!verifyHash || (uint)crc.Value == expected.m_crc)
			{
				Load(www.bytes);
			}
		}
	}

	/// <summary>
	/// The editor's path: reads the bundle straight from the project's cloud asset folder.
	/// </summary>
	public void LoadFromResources()
	{
		string path = Path.GetFullPath(Application.dataPath + "/CloudAssets/" + m_definition.m_name);
		if (File.Exists(path))
		{
			Load(File.ReadAllBytes(path));
		}
	}

	private void Load(byte[] bytes)
	{
		LoadedBundle = AssetBundle.CreateFromMemoryImmediate(bytes);
		if (LoadedBundle != null)
		{
			LoadedAssets = LoadedBundle.LoadAll();
			IsLoaded = true;
		}
	}
}
