// The example host: sets the data folder, boots the game's scenes and runs the commands it is given.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: dotnet run --project example -- [--clear] [--server URL] [--data DIR] [--installed PACKAGE]... COMMAND...\n" +
		"commands: hop [LANE] | wait SECONDS | escape | open NAME | send NAME METHOD [ARG] | dialog ok|cancel | promo CODE";
	/// <summary>
	/// Lets send tell an optional ARG from the next command: in "send pause Resume hop", hop stays
	/// a command.
	/// </summary>
	static readonly string[] commands = { "hop", "wait", "escape", "open", "send", "dialog", "promo" };

	public static int Main(string[] args)
	{
		string data = Path.GetFullPath(Path.Combine("example", "data")), server = null;
		bool clear = false;
		int k = 0;
		try
		{
			// Options must come before commands. args[++k] takes the option's value, and a missing
			// value throws IndexOutOfRangeException, which the catch below turns into the usage
			// message.
			for (; k < args.Length && args[k].StartsWith("--"); k++)
			{
				if (args[k] == "--clear") clear = true;
				else if (args[k] == "--server") server = args[++k];
				else if (args[k] == "--data") data = Path.GetFullPath(args[++k]);
				else if (args[k] == "--installed") Android.Device.HackPackages.Add(args[++k]);
				else throw new ArgumentException(args[k]);
			}
			// Set before Boot so the game finds its saved data in the chosen folder.
			Host.DataPath = data;
			if (server != null) Network.instance.SetGameServerURL(server);
			Game.Boot(clear);
			Console.WriteLine("boot: " + Game.Status());
			while (k < args.Length && !Host.Quitted)
			{
				int at = k;
				string c = args[k++], r = null;
				Func<string> next = () => args[k++];
				switch (c)
				{
					case "hop":
						int lane = 0;
						// The lane is taken only when the next word parses as a number (TryParse
						// leaves 0 otherwise), then clamped, so "hop 7" hops lane 2.
						if (k < args.Length && int.TryParse(args[k], out lane)) k++;
						r = Game.Hop(Mathf.Clamp(lane, -2, 2));
						break;
					case "wait": Game.Wait(float.Parse(next(), CultureInfo.InvariantCulture)); break;
					case "escape": Game.Escape(); break;
					case "open": r = Game.Open(next()); break;
					case "send":
						string name = next(), method = next();
						r = Game.Send(name, method, k < args.Length && Array.IndexOf(commands, args[k]) < 0 ? next() : null);
						break;
					case "dialog": Game.Dialog(next() == "ok"); break;
					case "promo": Game.Promo(next()); break;
					default: throw new ArgumentException(c);
				}
				// With no error message, echoes the words this command used, args[at] up to k.
				Console.WriteLine(r ?? "> " + string.Join(" ", args, at, k - at));
			}
		}
		catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
		{
			// k - 1 is the last word read, which is where parsing stopped.
			Console.Error.WriteLine("bad argument near " + (k <= args.Length && k > 0 ? args[k - 1] : "") + "\n" + Usage);
			return 2;
		}
		Console.WriteLine("end: " + Game.Status());
		// Quits only when the game has not already quit by itself.
		if (!Host.Quitted) Application.Quit();
		return 0;
	}
}
