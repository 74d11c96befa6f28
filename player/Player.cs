using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: builds the scene, reads a script of `seconds command` lines and plays it frame by
/// frame, printing the text screen. PlayerPrefs live in Engine.PrefsPath, PlayerPrefs.txt in the
/// working folder unless a host names another file.
/// </summary>
public static class Player
{
	static readonly HashSet<string> itsButtons = new HashSet<string> { "Start", "Abort", "TurnL", "TurnR", "Guide", "Void" };

	public static void Main() => Run(Console.In, Console.Out, Console.Error);

	public static void Run(TextReader input, TextWriter output, TextWriter errors)
	{
		Engine.Reset();
		GameScene.Build();
		Engine.StartScene();
		var shown = new HashSet<string>();
		string line;
		while (!Engine.HasQuit && (line = input.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Action command = Read(words, out float time);
			if (command == null)
			{
				errors.WriteLine("skipped, does not read: " + line);
				continue;
			}
			while (!Engine.HasQuit && Time.time < time - 1e-4f) shown = Frame(output, shown);
			if (!Engine.HasQuit) command();
		}
		Engine.End();
	}

	/// <summary>The line's time and the command to apply then; null when it does not read.</summary>
	static Action Read(string[] words, out float time)
	{
		time = 0;
		if (words.Length < 2 || !float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out time)) return null;
		int[] numbers = new int[words.Length - 2];
		for (int i = 2; i < words.Length; i++)
			if (!int.TryParse(words[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out numbers[i - 2])) numbers = null;
		switch (words[1])
		{
			case "wait": return words.Length == 2 ? () => { } : null;
			case "click": return numbers?.Length == 2 ? () => Engine.Click(numbers[0], numbers[1]) : null;
			case "size": return numbers?.Length == 2 && 0 < numbers[0] && 0 < numbers[1] ? () => Screen.SetResolution(numbers[0], numbers[1], false) : null;
			case "capture": return numbers?.Length == 1 ? () => ScreenCapture.Capture(numbers[0]) : null;
		}
		string[] buttons = words[1..];
		return Array.TrueForAll(buttons, itsButtons.Contains) ? () => Engine.Press(buttons) : null;
	}

	/// <summary>Runs one frame and prints what it drew that the one before did not, its log and the
	/// quit; returns what it drew.</summary>
	static HashSet<string> Frame(TextWriter output, HashSet<string> before)
	{
		string time = Time.time.ToString("0.00", CultureInfo.InvariantCulture);
		int logged = Engine.Log.Count;
		Engine.RunFrame();
		var drawn = new HashSet<string>();
		foreach (DrawnItem item in Engine.Drawn)
		{
			string text = item.kind + " " + item.text.TrimEnd('\n').Replace("\n", " | ");
			if (drawn.Add(text) && !before.Contains(text)) output.WriteLine(time + " " + text);
		}
		for (int i = logged; i < Engine.Log.Count; i++) output.WriteLine(time + " print " + Engine.Log[i]);
		if (Engine.HasQuit) output.WriteLine(time + " quit");
		return drawn;
	}
}
