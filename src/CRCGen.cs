/// <summary>
/// CRC-32 (the zip/PNG polynomial) of a string's UTF-16 code units, for compact, stable hashes of
/// type names, ids and file names.
/// </summary>
public static class CRCGen
{
	private static readonly uint[] m_table = CreateTable();

	private static uint[] CreateTable()
	{
		uint[] table = new uint[256];
		for (uint n = 0; n < 256; n++)
		{
			uint c = n;
			for (int k = 0; k < 8; k++)
			{
				c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
			}
			table[n] = c;
		}
		return table;
	}

	public static uint CRCFromCaseSensitiveString(string text)
	{
		uint crc = 0xFFFFFFFFu;
		foreach (char ch in text)
		{
			crc = m_table[(crc ^ ch) & 0xFF] ^ (crc >> 8);
			crc = m_table[(crc ^ (uint)(ch >> 8)) & 0xFF] ^ (crc >> 8);
		}
		return ~crc;
	}
}
