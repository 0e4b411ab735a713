// The start: does the engine's part of running the game (scenes, prefabs, input) and reads typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static string ServerUrl = "http://127.0.0.1:8080/";

	public static int Main(string[] args)
	{
		string dataDir = Path.Combine(Environment.CurrentDirectory, "data");
		// Options are read in pairs. An unknown flag skips its value, and a lone trailing argument
		// is ignored.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--data") dataDir = args[i + 1];
			else if (args[i] == "--server") ServerUrl = args[i + 1];
		}
		Directory.CreateDirectory(dataDir);
		EngineHost.PersistentDataPath = Path.GetFullPath(dataDir);
		Scenes.Register();
		Prefabs.Register();
		EngineHost.LoadScene("initialization");
		EngineHost.Step();
		string line;
		// Stops on "quit", at end of input or when the game requests a quit. A failing command
		// prints its message and the loop goes on; output is flushed after each line so that a
		// piping process sees it at once.
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			try {
				if (!Commands.Run(line.Trim()))
					break;
			}
			catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
			Console.Out.Flush();
		}
		EngineHost.Quit();
		return 0;
	}
}
