using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

/// <summary>
/// A serializable object that maintains metadata about cached files for the ImageCache.
/// </summary>
[Serializable]
public class ImageCacheMetadata : ISerializable
{
	private const short EXPECTED_VERSION = 1;
	private const string FILE_KEY_FORMAT = "file-{0}";
	private const int MAX_CACHE_SIZE = 15728640; // 15 MB

	private short m_version = EXPECTED_VERSION;
	private Dictionary<string, ImageCacheFileMetadata> m_cachedFiles = new Dictionary<string, ImageCacheFileMetadata>();
	private int m_totalSize;

	internal ImageCacheMetadata() { }

	/// <summary>
	/// Deserialization constructor.
	/// </summary>
	public ImageCacheMetadata(SerializationInfo info, StreamingContext context)
	{
		// The version is read but never compared with EXPECTED_VERSION, so any stored version
		// loads the same way.
		m_version = info.GetInt16("version");
		string fileKey;
		ImageCacheFileMetadata metadata;
		// Entries are stored as "file-0".."file-{count-1}" naming each URI, then the metadata
		// under the URI itself; this must mirror GetObjectData.
		int count = info.GetInt32("count");
		for(int i = 0; i < count; ++i)
		{
			fileKey = info.GetString(string.Format(FILE_KEY_FORMAT, i));
			metadata = (ImageCacheFileMetadata)info.GetValue(fileKey, typeof(ImageCacheFileMetadata));
			// m_totalSize is not restored here; call ResetCacheSize after loading or the size
			// limit starts from zero.
			m_cachedFiles[fileKey] = metadata;
		}
	}

	/// <summary>
	/// Populates a serialzation info object with the data needed to serialize the target object.
	/// </summary>
	/// <param name="info">Object to populate with data</param>
	/// <param name="context">Context</param>
	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("version", m_version);
		info.AddValue("count", m_cachedFiles.Count);

		int count = 0;
		// The index keys and the URI keys share one SerializationInfo, so a URI equal to
		// "version", "count" or a "file-N" name would clash and throw on AddValue.
		foreach(string key in m_cachedFiles.Keys)
		{
			info.AddValue(string.Format(FILE_KEY_FORMAT, count), key);
			info.AddValue(key, m_cachedFiles[key], typeof(ImageCacheFileMetadata));
			count++;
		}
	}

	/// <summary>
	/// Checks to see if the metadata has information for the provided key.
	/// </summary>
	/// <param name="uri">URI key to check</param>
	/// <returns>Whether or not the metadata contains information regarding the provided key</returns>
	internal bool ContainsFile(string uri)
	{
		return m_cachedFiles.ContainsKey(uri);
	}

	/// <summary>
	/// Checks to see if the metadata has information referring to the file with the specified filename.
	/// </summary>
	/// <param name="filename">Filename to check</param>
	/// <returns>Whether or not the metadata contains information for the file with the provided filename</returns>
	internal bool ContainsFileWithFilename(string filename)
	{
		bool contains = false;
		foreach(ImageCacheFileMetadata metadata in m_cachedFiles.Values)
		{
			if(metadata.Filename == filename)
			{
				contains = true;
				break;
			}
		}

		return contains;
	}

	/// <summary>
	/// Invalidates all cached resources, removing them from the cache entirely.
	/// </summary>
	internal void Invalidate()
	{
		// Keys are copied to a list first because removing from the dictionary while enumerating
		// Keys would throw.
		IEnumerable<string> toIter = m_cachedFiles.Keys.ToList();
		foreach(string uri in toIter)
		{
			ImageCacheFileMetadata data = m_cachedFiles[uri];
			// A failing delete throws before the entry is removed, leaving the remaining entries
			// and m_totalSize untouched.
			File.Delete(data.Filename);
			m_cachedFiles.Remove(uri);
		}

		m_totalSize = 0;
	}

	/// <summary>
	/// Drops metadata for every entry whose file name is not in filenames; the files themselves are
	/// not deleted here. Any exception is swallowed, so a partial clean can leave the size total
	/// short by the entries not yet processed.
	/// </summary>
	internal void CleanCache(IEnumerable<string> filenames)
	{
		try
		{
			// The list is built before removing so the dictionary is not changed during the LINQ
			// enumeration.
			List<string> remove = m_cachedFiles
				.Where((kvp, index) => !filenames.Contains(kvp.Value.Filename))
				.Select((kvp, index) => kvp.Key)
				.ToList();
			foreach (var key in remove)
			{
				ImageCacheFileMetadata metadata = m_cachedFiles[key];
				if (m_cachedFiles.Remove(key))
					m_totalSize -= metadata.Size;
			}
		}
		catch (Exception)
		{
			//should not crash here...
		}
	}

	/// <summary>
	/// Revalidate a file to ensure that it remains in the cache, resetting its one-hour time out.
	/// </summary>
	/// <param name="uri">URI to revalidate</param>
	internal void RevalidateFile(string uri)
	{
		if(m_cachedFiles.ContainsKey(uri))
		{
			m_cachedFiles[uri].RevalidateMetadata();
		}
	}

	internal ImageCacheFileMetadata GetImageMetadata(string uri)
	{
		ImageCacheFileMetadata meta = null;
		m_cachedFiles.TryGetValue(uri, out meta);
		return meta;
	}

	/// <summary>
	/// Writes the given file to disk and records or updates its metadata under the provided URI.
	/// </summary>
	/// <param name="uri">URI the file was obtained from</param>
	/// <param name="filename">File name</param>
	/// <param name="etag">Etag provided by host</param>
	/// <param name="nextUpdate">Date (if applicable)</param>
	/// <param name="file">File cached</param>
	internal void CacheFile(string uri, string filename, string etag, DateTime nextUpdate, UnityEngine.Texture2D file)
	{
		var pngBytes = file.EncodeToPNG();

		ImageCacheFileMetadata meta = null;
		if(m_cachedFiles.TryGetValue(uri, out meta))
		{
			// Subtract the old size before updating so a re-cached URI is counted once: 2 MB
			// replaced by 3 MB moves the total by +1 MB.
			m_totalSize -= meta.Size;
			meta.UpdateMetadata(nextUpdate, pngBytes.Length, etag);
		}
		else
		{
			// For a new URI the given filename is used; for an existing URI the stored filename is
			// kept and the filename argument is ignored.
			meta = new ImageCacheFileMetadata(filename, nextUpdate, pngBytes.Length, etag);
			m_cachedFiles[uri] = meta;
		}
		File.WriteAllBytes(meta.Filename, pngBytes);

		// Added after the write, so if WriteAllBytes throws the metadata may already be updated
		// while the total lacks the new size.
		m_totalSize += meta.Size;

		CheckCacheSize();
	}

	/// <summary>
	/// Adds to the current total without zeroing it, so calling it twice counts every entry twice;
	/// meant for a total that starts at zero after deserialization.
	/// </summary>
	internal void ResetCacheSize()
	{
		foreach (var key in m_cachedFiles.Keys)
			m_totalSize += m_cachedFiles[key].Size;
	}


	/// <summary>
	/// Checks to see if any files will need to be removed from the cache.
	/// </summary>
	internal void CheckCacheSize()
	{
		// Eviction order is earliest NextUpdate first, stopping once the total is at or under 15
		// MB (15 * 1024 * 1024 bytes). The file just cached can itself be evicted if it expires
		// soonest.
		if(m_totalSize > MAX_CACHE_SIZE)
		{
			var remove = m_cachedFiles.OrderBy(kvp => kvp.Value.NextUpdate)
			                          .Select(kvp => kvp.Key)
			                          .ToList();
			
			foreach(var key in remove)
			{
				RemoveFromCache(key);
				if(m_totalSize <= MAX_CACHE_SIZE)
					break;
			}
		}
	}

	/// <summary>
	/// Removes a single file from the cache.
	/// </summary>
	/// <param name="uri">URI to remove</param>
	private void RemoveFromCache(string uri)
	{
		ImageCacheFileMetadata meta = null;
		if(m_cachedFiles.TryGetValue(uri, out meta))
		{
			// The entry is removed before the delete, so a failing delete still drops the metadata
			// but skips the size subtraction.
			m_cachedFiles.Remove(uri);
			File.Delete(meta.Filename);
			m_totalSize -= meta.Size;
		}
	}
}
