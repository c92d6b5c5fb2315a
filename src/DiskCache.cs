/*
 * Stores serializable objects as files under the temporary cache path in a DiskCache folder, one
 * subfolder per category, with Raw meaning the root folder itself. Each file starts with a 4-byte
 * CRC of the build string. BinaryFormatter data follows, either written directly or passed through
 * a crypto stream behind a padding prefix. Initialize runs at startup: it salvages account data
 * from the root, moves two known root files into RetainedAfterUpdate, deletes the rest, reloads
 * the settings, news and campaign map managers, and empties NotRetainedAfterUpdate when the saved
 * build id differs from this build. Loads swallow all errors and return null, while stores let
 * errors propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.GZip;

using System.Runtime.Serialization;					// For ISerializable.
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class DiskCache
{
	/// <summary>
	/// Values must stay contiguous from zero, since Initialize and Clear loop over them by casting
	/// the integers 0 to Count-1.
	/// </summary>
	public enum Category
	{
		RetainedAfterUpdate,
		NotRetainedAfterUpdate,
		Raw,
	}

	public static void Initialize()
	{
		// Must run before the root loop below, because it reads the old global account id and
		// profile from Raw, the very files that loop moves or deletes.
		PlayerProfile goodBits = CheckForPreFrictionlessAccountMigration(); 
				
		string directory = GetRawDirectoryPath();
		if (Directory.Exists(directory) == false)
		{
			Directory.CreateDirectory(directory);
		}
		// Raw maps to the root, which already exists, so only the two subfolders can be created
		// here.
		for (int category = 0; category < Enum.GetValues(typeof(DiskCache.Category)).Length; category++)
		{
			string categoryDirectory = GetDirectoryPath((DiskCache.Category)category);
			
			if (Directory.Exists(categoryDirectory) == false)
			{
				Directory.CreateDirectory(categoryDirectory);
			}
		}

		HashSet<String> setOfCachedItemsThatPersist = new HashSet<String>
			{
				"GlobalPlayerGameSettings",
				"GlobalAccountId"
			};

		// Only top-level files are touched; the category subfolders are left alone. A file whose
		// name without extension is one of the two keys, e.g. GlobalAccountId.blob, replaces any
		// same-named file in RetainedAfterUpdate. A failure on one file is ignored and the loop
		// goes on.
		foreach (string path in Directory.GetFiles(directory))
		{
			try
			{
				if (setOfCachedItemsThatPersist.Contains(Path.GetFileNameWithoutExtension(path)))
				{
					string retainedDirectory = GetRetainedDirectoryPath();
					string retainedPath = Path.Combine(retainedDirectory, Path.GetFileName(path));
					if (File.Exists(retainedPath))
					{
						File.Delete(retainedPath);
					}
					File.Move(path, retainedPath);
				}
				else
				{	
					File.Delete(path);
				}
			}
			catch (Exception)
			{
			}
		}

		// Reloaded after the move so these managers read from the files in their new place.
		PlayerGameSettingsManager.Reload();

		NewsManager.Reload();
		
		ViewedCampaignMapsManager.Reload();


		// Compares the build id in the just-reloaded settings with this build's string. On a
		// mismatch, every file and subfolder of NotRetainedAfterUpdate is removed, each failure
		// ignored on its own.
		if (PlayerGameSettingsManager.Instance.Settings.BuildId != "and.live:65466")
		{
			string notRetainedDirectory = GetDirectoryPath(Category.NotRetainedAfterUpdate);
			foreach (string path in Directory.GetFiles(notRetainedDirectory))
			{
				try
				{
					File.Delete(path);
				}
				catch (Exception)
				{
				}

			}

			foreach (string directoryPath in Directory.GetDirectories(notRetainedDirectory))
			{
				try
				{
					Directory.Delete(directoryPath, true);
				}
				catch (Exception)
				{
				}
			}

			// Mark the current version of the game settings as the last one used.
			PlayerGameSettingsManager.Instance.Save(); 
		}
	
		// Stored only after the wipe above, so the salvaged profile lands in
		// NotRetainedAfterUpdate under the pre-frictionless account id and survives this start.
		if (goodBits != null)
		{
			Store<PlayerProfile>(PlayerGameSettingsManager.GetPreFrictionlessAccountId(), goodBits, DiskCache.Category.NotRetainedAfterUpdate);
		}
		
	}

	public static string GetRetainedDirectoryPath()
	{
		return GetDirectoryPath(DiskCache.Category.RetainedAfterUpdate);
	}

	public static string GetNotRetainedDirectoryPath()
	{
		return GetDirectoryPath(DiskCache.Category.NotRetainedAfterUpdate);
	}
	
	public static string GetDirectoryPath(DiskCache.Category category)
	{
		// Example: RetainedAfterUpdate gives "<cache>/DiskCache/RetainedAfterUpdate", while Raw
		// gives "<cache>/DiskCache".
		return (category == Category.Raw) ? GetRawDirectoryPath() : Path.Combine(GetRawDirectoryPath(), category.ToString());
	}
	
	private static string GetRawDirectoryPath()
	{
		return Path.Combine(StringUtil.StandardizeSeparatorChar(Application.temporaryCachePath), "DiskCache");
	}
	
	private static string GetStandardFilePath(AccountId accountId, string key, DiskCache.Category category)
	{
		string directory = GetDirectoryPath(category);
		
		// The account id's string form and the key are joined with no separator. So an id "A" with
		// key "BC" and an id "AB" with key "C" both map to "ABC.blob".
		string saveBlobName = String.Format("{0}{1}.blob", accountId, key);
		string result = Path.Combine(directory, saveBlobName);
		return result;
	}
	
	/// <summary>
	/// The header is read and consumed before deserializing. A build mismatch rejects the file only
	/// for NotRetainedAfterUpdate; other categories deserialize whatever follows. A missing file, a
	/// failed read or a payload of another type all yield null.
	/// </summary>
	public static T Load<T>(AccountId accountId, string key, DiskCache.Category category) where T : class, ISerializable
	{
		T loadedLoadAbleComponent = null;
		bool fileExists = false;
		try
		{
			string filePath = GetStandardFilePath(accountId, key, category);
			fileExists = File.Exists(filePath);
			if (fileExists)
			{
				using (FileStream fileStream = File.OpenRead(filePath))
				{
					if (IsCacheFileUsingCorrectBuildVersion(fileStream) == false && category == DiskCache.Category.NotRetainedAfterUpdate)
					{ 
						return null;
					}
					
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					loadedLoadAbleComponent = binaryFormatter.Deserialize(fileStream) as T;
				}
			}
		}
		catch (Exception)
		{
		}
		return loadedLoadAbleComponent;
	}

	public static T Load<T>(AccountId accountId, DiskCache.Category category) where T : class, ISerializable
	{
		// The default key is the type's full name from Type.ToString, the same key Store<T> uses
		// when given none.
		return Load<T>(accountId, typeof(T).ToString(), category);
	}

	/// <summary>
	/// Mirrors Load, but reads through a crypto stream keyed by the cache key, so storing and
	/// loading must use the same key.
	/// </summary>
	public static T LoadEncrypted<T>(AccountId accountId, string key, DiskCache.Category category) where T : class, ISerializable
	{
		T loadedLoadAbleComponent = null;
		bool fileExists = false;
		try
		{
			string filePath = GetStandardFilePath(accountId, key, category);
			fileExists = File.Exists(filePath);
			if (fileExists)
			{
				using (FileStream fileStream = File.OpenRead(filePath))
				{
					if (IsCacheFileUsingCorrectBuildVersion(fileStream) == false && category == DiskCache.Category.NotRetainedAfterUpdate)
					{ 
						return null;
					}
					
					using (CryptoStream cryptoStream = Encryption.CreateCryptoStreamReader(fileStream, key))
					{
						// Skip the padding written at the front of the stream.
						BinaryFormatter binaryFormatter = new BinaryFormatter();

						// The first decrypted byte is the pad count written by StoreEncrypted, and
						// that many filler bytes follow it. For example, a count of 2 means the
						// next two bytes are skipped before the payload.
						int prepad = cryptoStream.ReadByte();
						for (int index = 0; index < prepad; index++)
						{
							cryptoStream.ReadByte();
						}

						loadedLoadAbleComponent = binaryFormatter.Deserialize(cryptoStream) as T;
					}
				}
			}
		}
		catch (Exception)
		{
		}
		return loadedLoadAbleComponent;
	}

	public static T LoadEncrypted<T>(AccountId accountId, DiskCache.Category category) where T : class, ISerializable
	{
		return LoadEncrypted<T>(accountId, typeof(T).ToString(), category);
	}

	/// <summary>
	/// Creates the category folder if needed, then writes the build header and the serialized
	/// value. Errors from I/O or serialization reach the caller.
	/// </summary>
	public static void Store<T>(AccountId accountId, string key, T value, DiskCache.Category category) where T : class, ISerializable
	{
		string directory = GetDirectoryPath(category);
		if (Directory.Exists(directory) == false)
		{
			Directory.CreateDirectory(directory);
		}
		string savePath = GetStandardFilePath(accountId, key, category);
		using (FileStream fileStream = File.OpenWrite(savePath))
		{
			WriteCurrentBuildVersion(fileStream);
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Serialize(fileStream, value);
		}
	}

	public static void Store<T>(AccountId accountId, T value, DiskCache.Category category) where T : class, ISerializable
	{
		Store<T>(accountId, typeof(T).ToString(), value, category);
	}
	
	public static void StoreEncrypted<T>(AccountId accountId, string key, T value, DiskCache.Category category) where T : class, ISerializable
	{
		// Starts with no filler bytes; the private overload raises the count itself when needed.
		StoreEncrypted<T>(accountId, key, value, (byte)0, category);
	}
	
	private static void StoreEncrypted<T>(AccountId accountId, string key, T value, byte prepad, DiskCache.Category category) where T : class, ISerializable
	{
		string directory = GetDirectoryPath(category);
		if (Directory.Exists(directory) == false)
		{
			Directory.CreateDirectory(directory);
		}
		
		string savePath = GetStandardFilePath(accountId, key, category);
		bool isPaddingTooSmall = false;
		// File.Create truncates, so each retry fully replaces the previous attempt.
		using (FileStream fileStream = File.Create(savePath))
		{
			WriteCurrentBuildVersion(fileStream);
			using (CryptoStream cryptoStream = Encryption.CreateCryptoStreamWriter(fileStream, key))
			{
				// Pad the front of the stream with filler bytes, the count written first.
				cryptoStream.WriteByte(prepad);
				for (int index = 0; index < prepad; index++)
				{
					cryptoStream.WriteByte(0xff);
				}

				BinaryFormatter binaryFormatter = new BinaryFormatter();
				binaryFormatter.Serialize(cryptoStream, value);
				cryptoStream.FlushFinalBlock();

				// THIS HACK NEXT LINE WORKS AROUND A MONO BUG WHICH TRUNCATES ENCODED/ENCRYPTE
				// STREAM WHENEVER THE MODULUS OF THE BLOCK SIZE (OF ENCRYPTER?) EXCEEDS A CERTAIN NUMBER

				// See http://gamedev.stackexchange.com/questions/38932/wierd-crypto-error-717c35virtual-void-mono-thread-area-cleanup?rq=1

				// In other words, if the last block isn't 2^X aligned, the write gets truncated silently
				if (fileStream.Length != fileStream.Position)
				{
					// Trace: a short write at pad 0 sets the flag and retries with 1, then 2, then
					// 3. A short write at pad 3 only logs, so there are at most four attempts.
					isPaddingTooSmall = (prepad < 3);
					if (!isPaddingTooSmall)
					{
						UnityEngine.Debug.Log(String.Format("DiskCache failed to save encrypted {0} due to a Mono bug\n", key));
					}
				}
			}
		}
		// The retry runs after both usings have closed the file, so File.Create can open it again.
		if (isPaddingTooSmall)
		{
			StoreEncrypted<T>(accountId, key, value, (byte)(prepad + 1), category);
		}
	}

	public static void StoreEncrypted<T>(AccountId accountId, T value, DiskCache.Category category) where T : class, ISerializable
	{
		StoreEncrypted<T>(accountId, typeof(T).ToString(), value, category);
	}


	private static bool IsCacheFileUsingCorrectBuildVersion(FileStream fileStream)
	{
		byte[] sourceCRC = new byte[4];
		fileStream.Read(sourceCRC, 0, 4);
		// Reading advances the stream past the 4 header bytes, which callers rely on before
		// deserializing. A file shorter than 4 bytes leaves the unread bytes zero.
		return BitConverter.ToUInt32(sourceCRC, 0) == new CRCString("and.live:65466").CRC;
	}
	
	private static void WriteCurrentBuildVersion(FileStream fileStream)
	{
		uint expectedCRC = new CRCString("and.live:65466").CRC;
		// Writes the same 4-byte value that IsCacheFileUsingCorrectBuildVersion compares against,
		// unencrypted, before any payload.
		fileStream.Write(BitConverter.GetBytes(expectedCRC), 0, 4);
	}

	public static void Clear() 
	{
		// Raw comes last as value 2. The first two passes empty the category folders; the root
		// pass then deletes those folders recursively along with root files. Later stores recreate
		// the folders as needed.
		for (int category = 0; category < Enum.GetValues(typeof(DiskCache.Category)).Length; category++)
		{
			string categoryDirectory = GetDirectoryPath((DiskCache.Category)category);
			
			if (Directory.Exists(categoryDirectory) == true)
			{
				foreach (string path in Directory.GetFiles(categoryDirectory))
				{
					try
					{
						File.Delete(path);
					}
					catch (Exception)
					{
					}
				}
				
				foreach (string path in Directory.GetDirectories(categoryDirectory))
				{
					try
					{
						Directory.Delete(path, true);
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}

	public static void DeleteCacheFile<T>(AccountId accountId, DiskCache.Category category) where T : class, ISerializable
	{
		// The account id's string form becomes the key, matching "{accountId}{type name}" as
		// written by the store overloads that take no key.
		DeleteCacheFile<T>(accountId.ToString(), category);
	}

	public static void DeleteCacheFile<T>(string key, DiskCache.Category category) where T : class, ISerializable
	{
		string directory = GetDirectoryPath(category);
		if (Directory.Exists(directory) == true)
		{
			// Here key takes the place of the account id prefix. Only the first file whose name
			// without extension matches is deleted, and a failed delete reaches the caller.
			string fileName = key + typeof(T).ToString();
			foreach (string path in Directory.GetFiles(directory))
			{
				if (Path.GetFileNameWithoutExtension(path) == fileName)
				{
					File.Delete(path);
					break;
				}
			}
		}
	}

	/// <summary>
	/// This returns a profile holding only the backend, auth network and token. That happens only
	/// when old settings, the global account id and its profile all load from Raw and the network
	/// is not Unknown; otherwise it returns null.
	/// </summary>
	private static PlayerProfile CheckForPreFrictionlessAccountMigration()
	{
		PlayerGameSettings globalSettings = PlayerGameSettingsManager.GetPreFrictionlessPlayerGameSettings();
		PlayerProfile goodBits = null;
		
		if (globalSettings != null)
		{
			// Both loads use Raw, the root folder, where the header check never rejects a file.
			AccountId globalAccountId = Load<AccountId>(PlayerGameSettingsManager.GetGlobalAccountId(), DiskCache.Category.Raw);
			
			if(null != globalAccountId)
			{
				PlayerProfile accountProfile = Load<PlayerProfile>(globalAccountId, DiskCache.Category.Raw);
				if(accountProfile != null)
				{
					if(accountProfile.LastPreFrictionlessAuthNetwork != PlayerProfile.PreFrictionlessAuthNetwork.Unknown)
					{
						// preserving these just in case, we need them to create a valid ACT!
						goodBits = new PlayerProfile(accountProfile.Backend);
						goodBits.LastPreFrictionlessAuthNetwork = accountProfile.LastPreFrictionlessAuthNetwork;
						goodBits.LastPreFrictionlessCachedAuthenticationToken = accountProfile.LastPreFrictionlessCachedAuthenticationToken;
					}

					
				}
			}
		}
		
		return goodBits;
	}

}
