using System.Collections.Generic;
using System.Linq;
using Measurement;
using UnityEngine;

/// <summary>
/// The analytics front: hits go to the log with the custom metrics current when they were made.
/// </summary>
public static class MetricsManager
{
	private static Dictionary<CustomMetric, int> s_customMetrics = new Dictionary<CustomMetric, int>();

	/// <summary>
	/// Set from the server's session reply; in-game metrics are only uploaded when it allows.
	/// </summary>
	public static bool CaptureGameMetrics;

	public static void Log(DataMetric metric)
	{
		IEnumerable<string> entries = metric.GetEntries().Select(kvp => kvp.Key + "=" + kvp.Value)
			.Concat(s_customMetrics.Select(kvp => kvp.Key + "=" + kvp.Value));
		Debug.Log("Metric: " + string.Join(", ", entries.ToArray()));
	}

	public static void SetCustomMetric(CustomMetric metric, int value)
	{
		s_customMetrics[metric] = value;
	}

	public static void ClearCustomMetrics()
	{
		s_customMetrics.Clear();
	}

	/// <summary>
	/// No custom dimensions are set in this build, so there is nothing to clear.
	/// </summary>
	public static void ClearCustomDimensions()
	{
	}
}
