using System;
using System.Runtime.Serialization;

/// <summary>
/// A serializable object that maintains metadata about a cached file for the ImageCache.
/// </summary>
[Serializable]
public class ImageCacheFileMetadata : ISerializable
{
	private const short EXPECTED_VERSION = 1;

	private short m_version = EXPECTED_VERSION;
	private string m_filename;
	/// <summary>
	/// Compared with DateTime.UtcNow in IsValid, so callers should pass UTC times.
	/// </summary>
	private DateTime m_nextUpdate;
	private int m_size;
	private string m_etag;

	/// <summary>
	/// Constructor for the file metadata.
	/// </summary>
	/// <param name="filename">File name of the serialized file</param>
	/// <param name="nextUpdate">Date to update after</param>
	/// <param name="size">Size of the cached file</param>
	/// <param name="etag">Etag provided by host</param>
	public ImageCacheFileMetadata(string filename, DateTime nextUpdate, int size, string etag)
	{
		m_filename = filename;
		m_nextUpdate = nextUpdate;
		m_size = size;
		m_etag = etag;
	}

	/// <summary>
	/// Deserialization constructor.
	/// </summary>
	public ImageCacheFileMetadata(SerializationInfo info, StreamingContext context)
	{
		// Key names here must match GetObjectData exactly; renaming one breaks reading earlier
		// saved metadata.
		m_version = info.GetInt16("version");
		m_filename = info.GetString("filename");
		m_nextUpdate = info.GetDateTime("next-update");
		m_size = info.GetInt32("size");
		m_etag = info.GetString("etag");
    }

	/// <summary>
	/// Populates a serialzation info object with the data needed to serialize the target object.
	/// </summary>
	/// <param name="info">Object to populate with data</param>
	/// <param name="context">Context</param>
	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("version", m_version);
		info.AddValue("filename", m_filename);
		info.AddValue("next-update", m_nextUpdate);
		info.AddValue("size", m_size);
		info.AddValue("etag", m_etag);
	}

	public string ETag
	{
		get { return m_etag; }
	}

	public DateTime NextUpdate
	{
		get { return m_nextUpdate; }
	}

	public string Filename
	{
		get { return m_filename; }
	}

	public int Size
	{
		get { return m_size; }
	}

	/// <summary>
	/// Updates the metadata for a given filename with the appropriate etag value.
	/// </summary>
	/// <param name="nextUpdate">Date to update after</param>
	/// <param name="size">Size of the cached file</param>
	/// <param name="etag">Etag provided by host</param>
	internal void UpdateMetadata(DateTime nextUpdate, int size, string etag)
	{
		// The filename is not changed; the cached file keeps its original path across updates.
		m_nextUpdate = nextUpdate;
		m_size = size;
		m_etag = etag;
	}

	/// <summary>
	/// Revalidates the file metadata by resetting the expiration timer for it.
	/// </summary>
	internal void RevalidateMetadata()
	{
		// Always sets the expiry to one hour from now in UTC, even if the previous expiry was
		// later.
		m_nextUpdate = DateTime.UtcNow.AddSeconds(3600); //one hour
	}

	/// <summary>
	/// Checks to see if the file is still valid.
	/// </summary>
	/// <returns>If the file's expiration date is still ahead of UTC now</returns>
	internal bool IsValid()
	{
		// An entry exactly at its expiry instant counts as expired.
		return m_nextUpdate > DateTime.UtcNow;
	}
}
