using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the host as a player would: `Host` with typed commands on standard input, its own PlayerPrefs file and its
// own folder of co-op rooms (a second player's game shares the first one's).
public sealed class GameRun : IDisposable
{
	public readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	public string Rooms = Path.Combine(Path.GetTempPath(), "rooms-" + Guid.NewGuid().ToString("N"));
	public string Seed = "7";
	Process live;
	readonly StringBuilder seen = new StringBuilder();
	int steps;

	Process Launch(string[] options)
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
		start.Environment["RANDOM_SEED"] = Seed;
		start.Environment["PHOTON_ROOMS"] = Rooms;
		return Process.Start(start);
	}

	public string Play(string commands, params string[] options)
	{
		using Process p = Launch(options);
		var error = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(commands.Replace(';', '\n') + "\nquit\n");
		p.StandardInput.Close();
		Assert.True(p.WaitForExit(120000), "the host did not end");
		Assert.Equal("", error.Result);
		return output.Result;
	}

	// Starts the game and keeps it running between the steps typed to it, while another player's game takes its turn.
	public void Start(params string[] options)
	{
		live = Launch(options);
		DataReceivedEventHandler keep = (s, e) => { lock (seen) seen.Append(e.Data).Append('\n'); };
		live.OutputDataReceived += keep;
		live.ErrorDataReceived += keep;
		live.BeginOutputReadLine();
		live.BeginErrorReadLine();
	}

	// Types a step and returns what it printed once the game has run it (it answers the unknown word that ends the step).
	public string Type(string commands)
	{
		string end = "unknown command: step" + (++steps);
		int from;
		lock (seen) from = seen.Length;
		live.StandardInput.Write(commands.Replace(';', '\n') + "\nstep" + steps + "\n");
		live.StandardInput.Flush();
		for (var clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 120; Thread.Sleep(20))
			lock (seen)
			{
				string s = seen.ToString(from, seen.Length - from);
				if (s.Contains(end)) return s.Substring(0, s.IndexOf(end));
			}
		throw new TimeoutException("the host did not run the step");
	}

	// Copies the build's data files into BalancingDevMode in the working folder, where --dev reads them (the goods list
	// and the language table as .csv, as H_LoadText_CSV reads them), each text passed through edit(file name, text).
	public static string CopyDataForDevMode(Func<string, string, string> edit)
	{
		string res = Path.Combine(AppContext.BaseDirectory, "Resources"), dev = Path.Combine(AppContext.BaseDirectory, "BalancingDevMode");
		foreach (string f in Directory.GetFiles(res, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dev, Path.GetRelativePath(res, f).Replace("TowarList.txt", "TowarList.csv").Replace("Localization.txt", "Localization.csv"));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.WriteAllText(to, edit(Path.GetFileName(to), File.ReadAllText(f)));
		}
		return dev;
	}

	public void Dispose()
	{
		if (live != null)
		{
			live.StandardInput.Close();
			if (!live.WaitForExit(30000)) live.Kill();
			live.Dispose();
		}
		File.Delete(Prefs);
		if (Directory.Exists(Rooms)) Directory.Delete(Rooms, true);
	}
}
