// The start: does the engine host's part of a device. It installs the game's files into a data folder,
// registers the scene builders, loads the first scene and runs the frame loop; the touch screen and the
// display are stood in for by plain text commands (see Commands.cs and the README).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string dataFolder = Path.Combine(AppContext.BaseDirectory, "data");
		TextReader input = Console.In;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data")
			{
				dataFolder = args[++i];
			}
			else if (args[i] == "--resolve")
			{
				// The device's name lookup: name=address:port
				string[] entry = args[++i].Split('=');
				EngineHost.MapHostName(entry[0], entry[1]);
			}
			else if (args[i] == "--trust")
			{
				// A root certificate (PEM) for the device's store
				EngineHost.TrustCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2.CreateFromPem(File.ReadAllText(args[++i])));
			}
			else
			{
				input = new StreamReader(args[i]);
			}
		}
		Scenes.Boot(dataFolder);
		string line;
		while (!EngineHost.IsQuitRequested && (line = input.ReadLine()) != null)
		{
			string output = Commands.Run(line);
			if (output.Length > 0)
			{
				Console.WriteLine(output);
			}
		}
		return 0;
	}
}
