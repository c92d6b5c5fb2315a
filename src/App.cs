using UnityEngine;

/// <summary>
/// Application log with a level per message.
/// </summary>
public static class App
{
	public enum LogLevel
	{
		e_info,
		e_error
	}

	public static void Log(string message, LogLevel level)
	{
		if (level == LogLevel.e_error)
		{
			Debug.LogError(message);
		}
		else
		{
			Debug.Log(message);
		}
	}
}
