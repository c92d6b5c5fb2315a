using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// One device: the host program in its own process, with its own data folder, its name lookup pointing the
/// settings host at the game-server stand-in, and the text commands written to it as a player would tap.
/// </summary>
public sealed class Device : IDisposable
{
	readonly Process m_process;
	readonly StringBuilder m_output = new StringBuilder();

	/// <summary>The device's data folder.</summary>
	public readonly string Data;

	public Device(string name, int port, bool fresh = true, bool trusting = true)
	{
		string data = Data = Path.Combine(Path.GetTempPath(), "devices-" + Environment.ProcessId, name);
		if (fresh && Directory.Exists(data))
		{
			Directory.Delete(data, true);
		}
		string root = data + ".pem";
		Directory.CreateDirectory(Path.GetDirectoryName(root));
		File.WriteAllText(root, GameServer.Server.Certificate.ExportCertificatePem());
		ProcessStartInfo start = new ProcessStartInfo("dotnet", $"exec Host.dll --data {data} --resolve defines.example=127.0.0.1:{port}" + (trusting ? " --trust " + root : ""))
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		m_process = Process.Start(start);
		m_process.OutputDataReceived += (sender, line) => { lock (m_output) { m_output.AppendLine(line.Data); } };
		m_process.BeginOutputReadLine();
	}

	/// <summary>
	/// Sends the commands, then waits until the output since they were sent holds the text; returns that output.
	/// </summary>
	public string Run(string commands, string until)
	{
		int from;
		lock (m_output)
		{
			from = m_output.Length;
		}
		m_process.StandardInput.WriteLine(commands);
		for (int i = 0; i < 1200; i++)
		{
			lock (m_output)
			{
				string output = m_output.ToString(from, m_output.Length - from);
				if (output.Contains(until))
				{
					return output;
				}
			}
			Thread.Sleep(100);
		}
		lock (m_output)
		{
			throw new TimeoutException("no \"" + until + "\" in:\n" + m_output.ToString(from, m_output.Length - from));
		}
	}

	public void Dispose()
	{
		if (!m_process.HasExited)
		{
			m_process.StandardInput.WriteLine("quit");
			if (!m_process.WaitForExit(10000))
			{
				m_process.Kill();
			}
		}
	}

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
