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
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Scenes.Boot(Path.Combine(AppContext.BaseDirectory, "data"));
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
