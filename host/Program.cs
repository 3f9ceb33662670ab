// The start: `dotnet run --project host [--dev] [--open-map] [--cheats] [--gold] [--skip-menu]`, then typed commands
// on standard input, one a line (README.md lists them).
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		SceneBuilder.Build(args.Contains("--dev"), args.Contains("--open-map"), args.Contains("--cheats"), args.Contains("--gold"), args.Contains("--skip-menu"));
		Console.WriteLine(SceneBuilder.Summary());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Commands.Run(line, Console.Out)) break;
		}
		// The player closes the game: scripts get OnApplicationQuit, as in Unity.
		Application.Quit();
		PlayerPrefs.Save();
		return 0;
	}
}
