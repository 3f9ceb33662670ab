using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the host as a player would: `Host` with typed commands on standard input, its own PlayerPrefs file.
public sealed class GameRun : IDisposable
{
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

	public string Play(string commands, params string[] options)
	{
		var start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (string o in options) start.ArgumentList.Add(o);
		start.Environment["PLAYERPREFS_PATH"] = Prefs;
		start.Environment["RANDOM_SEED"] = "7";
		using Process p = Process.Start(start);
		var error = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace(';', '\n') + "\nquit\n");
		p.StandardInput.Close();
		Assert.True(p.WaitForExit(120000), "the host did not end");
		Assert.Equal("", error.Result);
		return output.Result;
	}

	public void Dispose() { File.Delete(Prefs); }
}
