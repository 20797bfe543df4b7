// The start: loads the main scene, then runs frames (a count from the command line, or until Application.Quit);
// the run's end sends OnApplicationQuit, as Unity does when an app quits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		string save = Path.Combine(Application.persistentDataPath, "savedata");
		Console.WriteLine(File.Exists(save) ? "Loading the save data: " + save : "No save data yet: " + save);
		MainScene.Load();
		Player.Run(frames);
		Console.WriteLine("Ran " + Time.frameCount + " frames; save data " + (File.Exists(save) ? "at " + save : "missing"));
		return 0;
	}
}
