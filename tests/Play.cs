using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the scene that GameScene builds, through the player or frame by frame, each run
/// with a PlayerPrefs file of the test's own.</summary>
static class Play
{
	/// <summary>Screenshots go to the desktop folder, which must exist before the first scene starts.</summary>
	static Play() => Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));

	public static string Desktop => Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

	/// <summary>A new PlayerPrefs file for a test, with the given lines.</summary>
	public static string Prefs(params string[] lines)
	{
		string path = Path.Combine(Path.GetTempPath(), "PlayerPrefs-" + Guid.NewGuid() + ".txt");
		File.WriteAllLines(path, lines);
		return path;
	}

	/// <summary>Plays the script through the player; returns the text screen's lines.</summary>
	public static List<string> Script(string script, string prefs = null)
	{
		Engine.PrefsPath = prefs ?? Prefs();
		var output = new StringWriter();
		Player.Run(new StringReader(script.Replace(';', '\n')), output, TextWriter.Null);
		return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
	}

	/// <summary>The time of the first line that shows this, after the given time; -1 if none.</summary>
	public static float At(List<string> lines, string shown, float after = -1)
	{
		foreach (string line in lines)
		{
			int space = line.IndexOf(' ');
			float time = float.Parse(line.Substring(0, space), System.Globalization.CultureInfo.InvariantCulture);
			if (after < time && line.Substring(space + 1) == shown) return time;
		}
		return -1;
	}

	/// <summary>Starts the scene for a test that runs it frame by frame.</summary>
	public static void Scene(string prefs = null)
	{
		Engine.Reset();
		Engine.PrefsPath = prefs ?? Prefs();
		GameScene.Build();
		Engine.StartScene();
	}

	/// <summary>Runs frames up to the time, then presses the buttons for the next frame.</summary>
	public static void Until(float time, params string[] buttons)
	{
		while (Time.time < time - 1e-4f) Engine.RunFrame();
		Engine.Press(buttons);
	}

	/// <summary>The text of the label drawn in the last frame with its corner at this screen point.</summary>
	public static string LabelAt(float x, float y) =>
		Engine.Drawn.FirstOrDefault(item => item.kind == "label" && item.screenRect.x == x && item.screenRect.y == y).text;

	public static Rect Screen(string shown) => Engine.Drawn.First(item => item.ToString() == shown).screenRect;
}
