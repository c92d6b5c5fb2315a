/// <summary>
/// A name reduced to its CRC for quick lookups; case is ignored, so "Move" and "move" match.
/// </summary>
public class CRCString
{
	private readonly uint m_crc;

	public CRCString(string text)
	{
		m_crc = CRCGen.CRCFromCaseSensitiveString(text.ToLowerInvariant());
	}

	public uint CRC
	{
		get { return m_crc; }
	}
}
