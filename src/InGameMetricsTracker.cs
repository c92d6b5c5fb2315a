/// <summary>
/// Counts what the player does during one turn; a new tracker starts each turn.
/// </summary>
public class InGameMetricsTracker
{
	public int m_numTimesUndoTapped;

	public void UploadMetrics()
	{
		if (MetricsManager.CaptureGameMetrics)
		{
			MetricsManager.Log(new DataMetricGeneric(DataMetric.MetricType.InGame, "UndoTapped", string.Empty, m_numTimesUndoTapped));
		}
	}
}
