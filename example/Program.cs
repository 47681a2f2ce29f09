// The host: makes the first scene's one object (AppLoader), runs frames and reads commands from
// stdin: wait SECONDS, tap X Y, swipe X1 Y1 X2 Y2, click PATH, key NAME, pause, resume, screen.
// The end of input quits the application.
using System;
using System.Globalization;
using SydaTia.Game;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		new GameObject("AppLoader").AddComponent<AppLoader>();
		EngineLoop.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				Run(a);
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
			}
		}
		// The end of input is the player leaving.
		Application.Quit();
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(string[] a)
	{
		switch (a[0])
		{
			case "wait": EngineLoop.Wait(F(a[1])); break;
			case "tap": EngineLoop.Tap(F(a[1]), F(a[2])); break;
			case "swipe": EngineLoop.Swipe(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
			case "click": Console.WriteLine(EngineLoop.Click(string.Join(" ", a, 1, a.Length - 1))); break;
			case "key": EngineLoop.Key(a[1]); break;
			case "pause": EngineLoop.Pause(true); break;
			case "resume": EngineLoop.Pause(false); break;
			case "screen": Console.Write(EngineLoop.Dump()); break;
			default: Console.WriteLine("unknown command: " + a[0]); break;
		}
	}
}
