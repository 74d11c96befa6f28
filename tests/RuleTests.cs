/*
 * Checks scoring through ScoreManager.AddScore and how the player treats script lines it cannot
 * read.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void AChainScoresAPowerOfTenByLengthAndOneThatDoesNotRaiseTheRateAddsBonus()
	{
		Play.Scene();
		Play.Until(3);
		Engine.Click(700, 175);
		Play.Until(7);
		var score = GameObject.Find("GameWorldController").GetComponent<ScoreManager>();
		score.AddScore(3, 5);
		score.AddScore(4, 5);
		score.AddScore(6, 2);
		score.AddScore(12, 9);
		Play.Until(7.1f);
		Assert.Equal("1000101", Play.LabelAt(10, 433));
		Assert.Equal("10", Play.LabelAt(10, 273));
		Assert.Equal("9", Play.LabelAt(10, 353));
	}

	[Fact]
	public void APlayerLineThatDoesNotReadIsReportedAndSkipped()
	{
		Engine.PrefsPath = Play.Prefs();
		var errors = new StringWriter();
		Player.Run(new StringReader("x wait\n2 Jump\n2 click 700\n2 size 0 600\n3 Abort\n20 wait\n"), new StringWriter(), errors);
		// The first four lines fail: a time that is not a number, an unknown command, a click with
		// one coordinate and a size of zero width; the Abort after them still quits.
		Assert.Equal(4, errors.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Length);
		Assert.True(Engine.HasQuit);
	}
}
