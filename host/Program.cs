// The console host: `Host --save DIR [--seed N] [--version V] [commands-file]` (V: the app version, for a
// returning player on a new version). Starts the game on the stand-in
// engine and plays commands, one a line, from the file or from standard input, printing what each
// command printed (see Commands.cs for the commands).
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string save = null;
		string file = null;
		string version = null;
		int seed = 1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--save" && i + 1 < args.Length)
			{
				save = args[++i];
			}
			else if (args[i] == "--version" && i + 1 < args.Length)
			{
				version = args[++i];
			}
			else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out seed))
			{
				i++;
			}
			else if (file == null && !args[i].StartsWith("--"))
			{
				file = args[i];
			}
			else
			{
				Console.Error.WriteLine("usage: Host --save DIR [--seed N] [--version V] [commands-file]");
				return 2;
			}
		}
		if (save == null)
		{
			save = Path.Combine(Directory.GetCurrentDirectory(), "save");
		}

		Game game = Game.Start(save, seed, version);
		TextReader input = file != null ? new StreamReader(file) : Console.In;
		string line;
		while (!game.Quit && (line = input.ReadLine()) != null)
		{
			Console.Write(game.Run(line));
			Console.Out.Flush();
		}
		return 0;
	}
}
