using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

// The engine and the game keep their world in statics, so a test that drives them in-process runs in a process of its own.
public static class Isolated
{
	const string Flag = "GAME_TESTS_ISOLATED";

	// False inside that process (go on with the test); otherwise runs the test there and returns true.
	public static bool Elsewhere(object test, string arg = null, [CallerMemberName] string method = null)
	{
		if (Environment.GetEnvironmentVariable(Flag) == "1")
			return false;
		var psi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
		foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "Game.Tests.dll"), test.GetType().FullName, method, arg ?? "" })
			psi.ArgumentList.Add(a);
		psi.Environment[Flag] = "1";
		using Process p = Process.Start(psi);
		var output = p.StandardOutput.ReadToEndAsync();
		string err = p.StandardError.ReadToEnd();
		p.WaitForExit();
		Assert.True(p.ExitCode == 0, output.Result + err);
		return true;
	}

	public static int Main(string[] args)
	{
		Type type = typeof(Isolated).Assembly.GetType(args[0]);
		MethodInfo m = type.GetMethod(args[1]);
		ParameterInfo[] ps = m.GetParameters();
		try {
			m.Invoke(Activator.CreateInstance(type), ps.Length == 0 ? null : new object[] { Convert.ChangeType(args[2], ps[0].ParameterType) });
			return 0;
		}
		catch (TargetInvocationException e) {
			Console.WriteLine("FAILED: " + e.InnerException);
			return 1;
		}
	}
}
