using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The light ciphers of the game's files: a letter shift for saved games, AES streams for cached
/// blobs, and the pass-through stubs of the asset bundle manifests.
/// </summary>
public static class Encryption
{
	/// <summary>
	/// Shifts letters around the alphabet, keeping their case; other characters stay. Shifting by
	/// -offset undoes it.
	/// </summary>
	public static string Caesar(string text, short offset)
	{
		int shift = ((offset % 26) + 26) % 26;
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			char c = chars[i];
			if (c >= 'a' && c <= 'z')
			{
				chars[i] = (char)('a' + (c - 'a' + shift) % 26);
			}
			else if (c >= 'A' && c <= 'Z')
			{
				chars[i] = (char)('A' + (c - 'A' + shift) % 26);
			}
		}
		return new string(chars);
	}

	/// <summary>
	/// Stands where manifest encryption would go; the data passes unchanged.
	/// </summary>
	public static byte[] EncryptDataStub(byte[] data, string key)
	{
		return (byte[])data.Clone();
	}

	public static byte[] DecryptDataStub(byte[] data, string key)
	{
		return (byte[])data.Clone();
	}

	public static CryptoStream CreateCryptoStreamReader(FileStream stream, string key)
	{
		return new CryptoStream(stream, CreateCipher(key).CreateDecryptor(), CryptoStreamMode.Read);
	}

	public static CryptoStream CreateCryptoStreamWriter(FileStream stream, string key)
	{
		return new CryptoStream(stream, CreateCipher(key).CreateEncryptor(), CryptoStreamMode.Write);
	}

	/// <summary>
	/// AES keyed by the hashes of the given key text, so the same key reads back what it wrote.
	/// </summary>
	private static Aes CreateCipher(string key)
	{
		byte[] keyBytes = Encoding.UTF8.GetBytes(key);
		Aes aes = Aes.Create();
		aes.Key = SHA256.HashData(keyBytes);
		aes.IV = MD5.HashData(keyBytes);
		return aes;
	}
}
