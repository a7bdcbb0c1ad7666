// Starts the game on the Unity stand-in and plays it from typed lines:
//   wait S | hold left|right | release left|right | tap NAME | screen
// After each line it prints one status line. Options: --prefs FILE (saved values, default
// game.prefs.json), --seed N (the game's random numbers; a new one each start by default).
using System;
using System.Globalization;
using UnityStandIn;

namespace Example
{
	public static class Program
	{
		public static void Main (string[] args)
		{
			string prefs = "game.prefs.json";
			int seed = Environment.TickCount;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				if (args[i] == "--prefs")
					prefs = args[i + 1];
				else if (args[i] == "--seed")
					seed = int.Parse (args[i + 1]);
			}
			Host.Reset (prefs, seed);
			Host.LoadScene (Scene.Build);
			Host.Step ();
			Console.WriteLine (Scene.Status ());
			string line;
			while ((line = Console.ReadLine ()) != null) {
				var words = line.Trim ().Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith ("#"))
					continue;
				string arg = words.Length > 1 ? words[1] : "";
				string name = arg.Length > 0 ? char.ToUpper (arg[0]) + arg.Substring (1) : arg;
				switch (words[0]) {
				case "wait":
					float seconds;
					if (float.TryParse (arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						Host.Run (seconds);
					else
						Console.WriteLine ("wait takes seconds, e.g. wait 1.5");
					break;
				case "hold":
				case "release":
					Console.WriteLine (name == "Left" || name == "Right" ? Scene.Hold (name, words[0] == "hold") : "hold and release take left or right");
					break;
				case "tap":
					Console.WriteLine (Scene.Tap (arg));
					break;
				case "screen":
					Console.WriteLine (Scene.Describe ());
					break;
				default:
					Console.WriteLine ("commands: wait S, hold left|right, release left|right, tap NAME, screen");
					break;
				}
				Console.WriteLine (Scene.Status ());
			}
		}
	}
}
