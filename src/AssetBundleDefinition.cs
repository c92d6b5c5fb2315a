using System;

/// <summary>
/// One entry of an asset bundle manifest: the bundle's file name, the CRC-32 and size of the file,
/// and what kind of content it carries.
/// </summary>
[Serializable]
public class AssetBundleDefinition : IEncodable, IDecodable, IValidatable, IVersioned
{
	public enum ContentType
	{
		Avatar,
		Deck,
		Shared,
		DeckExpansion,
		Localization,
		StoreContent,
	}

	public string m_name;
	public uint m_crc;
	public int m_sizeInBytes;
	public ContentType m_contentType;

	public void Encode(NetworkEncoder encoder)
	{
		encoder.WriteVersion(this);
		encoder.Write("name", m_name);
		encoder.Write("crc", m_crc);
		encoder.Write("size", m_sizeInBytes);
		encoder.Write("content_type", m_contentType.ToString());
	}

	public void Decode(NetworkDecoder decoder)
	{
		m_name = decoder.ReadString("name");
		m_crc = Convert.ToUInt32(decoder.Read("crc"));
		m_sizeInBytes = decoder.ReadInt("size");
		MathUtil.Enum.TryParse(decoder.ReadString("content_type"), true, out m_contentType);
	}

	public bool Valid()
	{
		return !string.IsNullOrEmpty(m_name);
	}

	public bool IsVersioned(out int version)
	{
		version = 1;
		return true;
	}
}
