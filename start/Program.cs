// The start program: builds the first scene (setting GAME_SCENE, default 2, the game) and reads one
// command a line from standard input, or from the file given as argument, printing after each what
// changed on screen.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Host host = Host.Start(Host.SceneSetting(Environment.GetEnvironmentVariable("GAME_SCENE")));
		foreach (string line in host.Report()) Console.WriteLine(line);
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string command;
		while (!Engine.QuitRequested && (command = input.ReadLine()) != null)
		{
			if (command.Trim().Length == 0 || command.StartsWith("#")) continue;
			if (args.Length > 0) Console.WriteLine("> " + command);
			foreach (string line in host.Command(command)) Console.WriteLine(line);
		}
		Host.Quit();
	}
}
