using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

/// <summary>
/// Named stopwatches for rough profiling: Start hands out an index, Stop adds the elapsed time to
/// it, and Report lists every timer's total.
/// </summary>
public static class HandyTimer
{
	private static List<string> m_names = new List<string>();
	private static List<Stopwatch> m_watches = new List<Stopwatch>();

	public static void Reset()
	{
		m_names.Clear();
		m_watches.Clear();
	}

	public static int Start(string name)
	{
		int index = m_names.IndexOf(name);
		if (index < 0)
		{
			index = m_names.Count;
			m_names.Add(name);
			m_watches.Add(new Stopwatch());
		}
		m_watches[index].Start();
		return index;
	}

	public static void Stop(int index)
	{
		m_watches[index].Stop();
	}

	public static void Report(StringBuilder report)
	{
		for (int i = 0; i < m_names.Count; i++)
		{
			report.AppendLine(string.Format("{0}: {1} ms", m_names[i], m_watches[i].ElapsedMilliseconds));
		}
	}
}
