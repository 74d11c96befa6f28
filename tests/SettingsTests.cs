/*
 * Checks that sound levels and the top ten scores are written to the PlayerPrefs file and read
 * back on the next start, and how the window size and screenshots follow Screen's width and
 * height.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	static float Volume(string bgm) => GameObject.Find(bgm).GetComponent<AudioSource>().volume;

	[Fact]
	public void SlidersSetTheLevelOfTheMusicPlayingAndAreSavedForTheNextStart()
	{
		string prefs = Play.Prefs();
		Play.Script("2 click 700 280;2.5 click 680 330;3 click 720 380;3.5 click 650 330;4 click 700 475;20 wait", prefs);
		var saved = File.ReadAllLines(prefs);
		Assert.Contains("UserPrefs_SoundLevelMaster=0.5", saved);
		Assert.Contains("UserPrefs_SoundLevelGame=0.25", saved);
		Assert.Contains("UserPrefs_SoundLevelMenu=0.75", saved);
		Play.Scene(prefs);
		// Building the scene alone applies the saved master level to AudioListener.volume.
		Assert.Equal(0.5f, AudioListener.volume);
		Play.Until(2);
		Engine.Click(700, 380);
		Play.Until(2.5f);
		Assert.Equal(0.5f, Volume("MenuBgm(Clone)"));
		Engine.Click(700, 175);
		// During the game the game slider reaches the game music; the menu slider does not.
		Play.Until(10);
		Engine.Click(730, 330);
		Play.Until(10.5f);
		Engine.Click(660, 380);
		Play.Until(11);
		Assert.Equal(0.875f, Volume("GameBgm(Clone)"));
	}

	[Fact]
	public void TheTopTenOutliveTheProgramAndALowerScoreIsMarkedOut()
	{
		// The round's score, 5, ties with the tenth entry, which it does not displace.
		string prefs = Play.Prefs(Enumerable.Range(1, 9).Select(i => $"UserPrefs_ScoreRecord_{i:D2}={1100 - i * 100}")
			.Append("UserPrefs_ScoreRecord_10=5").Append("Other=7").ToArray());
		UnityEngine.Random.InitState(6);
		var lines = Play.Script("3 click 700 175;140 wait", prefs);
		// The loaded table is drawn at 0.1 s: the nine seeded scores, then the 5.
		Assert.Equal(0.1f, Play.At(lines, "label 1000 | 900 | 800 | 700 | 600 | 500 | 400 | 300 | 200 | 5"));
		float over = Play.At(lines, "label Game Over");
		Assert.InRange(Play.At(lines, "label ↓ :", over), over, over + 10);
		var saved = File.ReadAllLines(prefs);
		// The tenth record keeps 5, and the unrelated key Other survives the save.
		Assert.Contains("UserPrefs_ScoreRecord_09=200", saved);
		Assert.Contains("UserPrefs_ScoreRecord_10=5", saved);
		Assert.Contains("Other=7", saved);
	}
}

public class ScreenTests
{
	static Camera Camera(string name) => GameObject.Find(name).GetComponent<Camera>();

	[Fact]
	public void ANewWindowSizeLetterboxesTheCamerasAndMovesTheGui()
	{
		// The design screen is 800 by 600, so at 1024 by 600 it spans 800 pixels: the start button
		// moves from x 700 to 812, and the camera width is 800 / 1024 ≈ 0.781, starting at (1 -
		// 0.781) / 2 ≈ 0.109.
		var lines = Play.Script("0.5 size 1024 600;3 click 700 175;4 click 812 175;8 wait");
		Assert.InRange(Play.At(lines, "texture StartBtnNn"), 4, 4.1f);
		Assert.Equal(0.109f, Camera("Main Camera").rect.x, 3);
		Assert.Equal(0.781f, Camera("Main Camera").rect.width, 3);
		Assert.True(Camera("Screen").enabled);
		// The design's own aspect scales the GUI by 2, the open help screen's too.
		Play.Script("2 click 700 425;5 size 1600 1200;6 wait");
		// The top button's (325, 489, 32, 32) in design units doubles to (650, 978, 64, 64).
		Assert.Equal(new Rect(650, 978, 64, 64), Play.Screen("texture TopBtnDd"));
		Assert.Equal(new Rect(0, 0, 1, 1), Camera("Main Camera").rect);
		Assert.False(Camera("Screen").enabled);
	}

	[Fact]
	public void CaptureWritesBlankScreenSizedPngsOneAFrame()
	{
		string desktop = Play.Desktop;
		var before = Directory.GetFiles(desktop, "ScreenShot*.png");
		// Two capture lines at 1 s give three files named by frame, starting from frame 60 at 1 s.
		Play.Script("0.5 size 640 480;1 capture 3;1 capture 2;2 wait");
		var shots = Directory.GetFiles(desktop, "ScreenShot*.png").Except(before).OrderBy(f => f).ToArray();
		Assert.Equal(new[] { "ScreenShot60.png", "ScreenShot61.png", "ScreenShot62.png" }, shots.Select(Path.GetFileName));
		foreach (string shot in shots)
		{
			byte[] png = File.ReadAllBytes(shot);
			Assert.Equal(new byte[] { 0, 0, 2, 128, 0, 0, 1, 224 }, png[16..24]);
			// Each shot is deleted, so the desktop folder stays as it was found.
			File.Delete(shot);
		}
	}
}
