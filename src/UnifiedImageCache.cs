/*
 * Provides a lazily created singleton that lasts across scene loads. Creating it clears the image
 * cache folder under the retained disk cache path and deletes the stored UnifiedCacheMetadata
 * cache file.
 */
using UnityEngine;
using RestMessageData = P31RestKit.RestMessageData;
using System.IO;
using System.Runtime.Serialization;

public class UnifiedImageCache : MonoBehaviour 
{
	private static UnifiedImageCache mInstance = null;
	
	internal readonly string ImageCacheDirectory = "imagecache";

	/// <summary>
	/// Reports whether the singleton exists without creating it, unlike Instance.
	/// </summary>
	public static bool isActive { get { return null != mInstance; } }

	#region Initialization
	public static UnifiedImageCache Instance
	{
		get
		{
			// The first access builds a new GameObject, keeps it across scene loads and runs
			// Initialize; later accesses return that same component.
			if (null == mInstance)
			{
				GameObject go = new GameObject();
				go.name = typeof(UnifiedImageCache).Name;
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<UnifiedImageCache>();

				mInstance.Initialize();
			}
			return mInstance;
		}
	}

	internal string GetDirectory()
	{
		return Path.Combine(DiskCache.GetRetainedDirectoryPath(), ImageCacheDirectory);
	}

	internal void Initialize()
	{
		// The existence check comes first because the folder may be absent; Delete(true) then
		// removes all of its files and subfolders.
		if (Directory.Exists(GetDirectory()))
		{
			DirectoryInfo di = new DirectoryInfo(GetDirectory());
			di.Delete(true);
		}
		DiskCache.DeleteCacheFile<UnifiedCacheMetadata>(new AccountId("AOB_"), DiskCache.Category.RetainedAfterUpdate);
	}

	public void Cleanup()
	{
	}

	#endregion Initialization
}

/// <summary>
/// Initialize uses it only as the type argument to DeleteCacheFile; it reads and writes no fields.
/// </summary>
public class UnifiedCacheMetadata : ISerializable
{	
	public UnifiedCacheMetadata(SerializationInfo info, StreamingContext context)
	{
	}

	void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
	{
	}
}
