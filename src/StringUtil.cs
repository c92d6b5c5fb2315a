using System.IO;

public static class StringUtil
{
	/// <summary>
	/// Turns both slash kinds into the platform's directory separator.
	/// </summary>
	public static string StandardizeSeparatorChar(string path)
	{
		return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
	}
}
