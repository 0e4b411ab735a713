using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

// Starts the game the way a player does (the start, a data folder, typed commands) and keeps what it printed.
public sealed class GameRun
{
	public string Out, Err;

	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "diner-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static GameRun Play(string dataDir, string commands, string server = null)
	{
		string play = Path.Combine(AppContext.BaseDirectory, "Play.dll");
		var psi = new ProcessStartInfo("dotnet") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		foreach (string a in new[] { play, "--data", dataDir }.Concat(server == null ? new string[0] : new[] { "--server", server }))
			psi.ArgumentList.Add(a);
		using Process p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
		p.StandardInput.Close();
		if (!p.WaitForExit(600000))
			p.Kill(true);
		return new GameRun { Out = output.Result, Err = err.Result };
	}

	// Loads the first scene in this process as the start does (a test doing so runs in a process of its own: see Isolated).
	public static void StartInProcess(string dataDir)
	{
		UnityEngine.EngineHost.Reset();
		Scenes.Register();
		Prefabs.Register();
		UnityEngine.EngineHost.PersistentDataPath = dataDir;
		UnityEngine.EngineHost.LoadScene("initialization");
	}

	// What each `show` printed, in order.
	public string[] Screens => Out.Split("--- screen").Skip(1).ToArray();

	// The last `show`'s line for an object whose path ends with the given name.
	public string Shown(string name)
	{
		return Shown(Out.Split("--- screen").Last(), name);
	}

	// The text one `show` printed for an object whose path ends with the given name.
	public static string Shown(string screen, string name)
	{
		return screen.Split('\n').Select(l => l.Trim()).LastOrDefault(l => l.Split(':')[0].EndsWith("/" + name) || l.StartsWith(name + ":"))?.Split(": ", 2)[1];
	}

	public static int Count(string text, string part)
	{
		return text.Split(part).Length - 1;
	}

	public int ShownInt(string name)
	{
		return int.Parse(new string(Shown(name).Where(char.IsDigit).ToArray()));
	}
}
