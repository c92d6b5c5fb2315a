/*
 * Builds the cached, built-in and cloud locations of the asset bundle manifest, and writes and
 * reads manifest files as encrypted JSON holding an "asset_bundles" array. The cached and built-in
 * copies share one file name, so both decrypt with the same key derived from that name.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using P31;

public static class AssetBundleUtil
{
	static public string CachedAssetBundleManifestPath
	{
		// The cached copy lives in the DiskCache not-retained directory; GetFullPath normalises
		// the joined path.
		get { return Path.GetFullPath(DiskCache.GetNotRetainedDirectoryPath() + "/LocalAssetBundleManifest.json"); }
	}
	static public string CachedAssetBundleManifestURI { get { return Util.FilePathToURI(CachedAssetBundleManifestPath); } }
	
	static public string BuiltInAssetBundleManifestPath { get { return (Util.GetStreamingAssetsDir() + "LocalAssetBundleManifest.json"); } }
	/// <summary>
	/// Returned unchanged as a URI, unlike the cached path, which goes through Util.FilePathToURI.
	/// </summary>
	static public string BuiltInAssetBundleManifestURI { get { return BuiltInAssetBundleManifestPath; } }
	
	static public string CloudAssetBundleManifestURI { get { return GetCloudAssetBundleUriRoot() + "CloudAssetBundleManifest.json"; } }
	static public string Debug_CloudAssetBundleManifestPath 
	{	
		get 
		{ 
			return Path.GetFullPath(Application.dataPath + "/CloudAssets/CloudAssetBundleManifest.json");
		} 
	}
		
	static public string GetCloudAssetBundleUriRoot()
	{
		string command = null;
		// The root ends in a slash so that CloudAssetBundleManifestURI can append a file name
		// directly.
		command = OnlineDefines.AssetBundleUriRoot + "and.live:65466/";
		return command;
	}

	/// <summary>
	/// The encryption key is the file name without its extension, so LocalAssetBundleManifest.json
	/// uses LocalAssetBundleManifest, the same key ReadManifest derives.
	/// </summary>
	public static void WriteManifest(string filename, AssetBundleDefinition[] definitions)
	{
		// Persist definitions to disk for future use.
		var manifestForWrite = new Dictionary<string, object>();
		var encoderManifestForWrite = new JsonEncoder(manifestForWrite);
		encoderManifestForWrite.WriteArray("asset_bundles", definitions);
		MemoryStream stream = new MemoryStream();
		using (var writer = new JsonWriter(stream, new JsonWriterSettings(prettyPrint: true)))
		{
			writer.Write(manifestForWrite);
		}
		stream.Flush();
		// MemoryStream.ToArray still returns the bytes after the stream is closed, so disposing
		// the writer first does not lose them.
		File.WriteAllBytes(filename, Encryption.EncryptDataStub(stream.ToArray(), Path.GetFileNameWithoutExtension(filename)));

	}

	/// <summary>
	/// Returns null when the file is missing or empty, or when it decrypts to no bytes;
	/// DebugAssetBundleLoadingSequence checks for that null.
	/// </summary>
	public static AssetBundleDefinition[] ReadManifest(string filename)
	{
		AssetBundleDefinition[] output = null;
		if (File.Exists(filename))
		{
			byte[] encryptedManifest = File.ReadAllBytes(filename);
			if (0 < encryptedManifest.Length)
			{	
				byte[] decryptedManifest = Encryption.DecryptDataStub(encryptedManifest, Path.GetFileNameWithoutExtension(filename));
				if (0 < decryptedManifest.Length)
				{
					using (System.IO.Stream localAssetBundleManifest = new MemoryStream(decryptedManifest))
					{
						JsonReader jsonReader = new JsonReader(localAssetBundleManifest);

						JsonDecoder decoder = new JsonDecoder(jsonReader.Deserialize<Dictionary<string, object>>());
						output = decoder.ReadArray<AssetBundleDefinition>("asset_bundles");
					}
				}
				else
				{
					// error decrypting manifest.
				}
			}
			else
			{
				// It's an empty file, so no manifest.
			}
		}
		else
		{
			// no manifest.
		}
		return output;
	}
}
