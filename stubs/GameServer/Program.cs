// Stand-in for the game's HTTP server (see Server.cs): the console program. --port N (required),
// --content <folder> (default: CloudAssets found upward), --version <current_version>, --certificate <file> (where
// the settings host's certificate is written, for a device to trust);
// then stdin lines: forget-sessions, quit.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			string content = null;
			string version = OnlineDefines.ApplicationVersion.kVersionCurrent;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--content": content = args[i + 1]; break;
					case "--version": version = args[i + 1]; break;
					case "--certificate": File.WriteAllText(args[i + 1], Server.Certificate.ExportCertificatePem()); break;
				}
			}
			if (port <= 0)
			{
				Console.Error.WriteLine("usage: GameServer --port N [--content folder] [--version v] [--certificate file]");
				return 1;
			}
			var server = new Server();
			server.Start(port, content, version);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				if (line.Trim() == "forget-sessions")
				{
					server.ForgetSessions();
				}
			}
			if (line == null)
			{
				Thread.Sleep(Timeout.Infinite);
			}
			server.Stop();
			return 0;
		}
	}
}
