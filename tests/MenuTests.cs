/*
 * Checks the title menu and the help pages through scripted runs, by the times at which buttons,
 * labels and textures first appear; a click at (700, 425) opens help and one at (700, 475) quits.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartShowsTitleVersionTableAndThenTheButtons()
	{
		var lines = Play.Script("3 wait");
		// Title and version show at once, the high score table within half a second, and the three
		// buttons between 1.1 and 1.3 s.
		Assert.Equal(0, Play.At(lines, "button Title"));
		Assert.Equal(0, Play.At(lines, "label Version 1.0.0"));
		Assert.InRange(Play.At(lines, "label High Score"), 0.05f, 0.5f);
		foreach (string button in new[] { "StartBtn", "HelpBtn", "QuitBtn" })
			Assert.InRange(Play.At(lines, "button " + button), 1.1f, 1.3f);
	}

	[Fact]
	public void QuitButtonOrAbortKeyEndsTheGameAfterTitleAndTableLeave()
	{
		var lines = Play.Script("3 click 700 475;20 wait");
		Assert.InRange(Play.At(lines, "quit"), 4, 10);
		// After quitting, the title has moved above the screen and the table's label is no longer
		// drawn.
		Assert.True(Play.Screen("button Title").y < 0);
		Assert.DoesNotContain(Engine.Drawn, item => item.text == "High Score");
		Assert.InRange(Play.At(Play.Script("3 Abort;20 wait"), "quit"), 4, 10);
		Assert.Equal(-1, Play.At(Play.Script("3 Void Abort;20 wait"), "quit"));
	}
}

public class HelpTests
{
	[Fact]
	public void HelpButtonOpensPagesThatTurnAndExitBackToTheMenuOnThePageLeft()
	{
		var lines = Play.Script("2 click 700 425;5 click 441 505;6 click 491 505;7 click 391 505;8 click 566 505;"
			+ "11 click 700 425;14 click 341 505;15 click 566 505;19 click 700 475;30 wait");
		Assert.InRange(Play.At(lines, "label 1 / 3"), 2.3f, 3);
		Assert.Equal(Play.At(lines, "label 1 / 3"), Play.At(lines, "texture PrevBtnDd"));
		Assert.InRange(Play.At(lines, "label 2 / 3"), 5, 5.1f);
		Assert.InRange(Play.At(lines, "label 3 / 3"), 6, 6.1f);
		Assert.InRange(Play.At(lines, "texture NextBtnDd", 6), 6, 6.1f);
		Assert.InRange(Play.At(lines, "label 2 / 3", 6.5f), 7, 7.1f);
		// Title and table were hidden while help was open.
		Assert.InRange(Play.At(lines, "button Title", 1), 8.5f, 10);
		Assert.InRange(Play.At(lines, "label High Score", 1), 8.5f, 10);
		Assert.InRange(Play.At(lines, "label 2 / 3", 10), 11, 12);
		// Reopening help at 11 s shows page 2 / 3 again, the page it was left on at 8 s.
		Assert.InRange(Play.At(lines, "label 1 / 3", 12), 14, 14.1f);
		Assert.InRange(Play.At(lines, "quit"), 19, 25);
	}
}
