using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartShowsTitleVersionTableAndThenTheButtons()
	{
		var lines = Play.Script("3 wait");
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
		Assert.True(Play.Screen("button Title").y < 0);
		Assert.DoesNotContain(Engine.Drawn, item => item.text == "High Score");
		Assert.InRange(Play.At(Play.Script("3 Abort;20 wait"), "quit"), 4, 10);
		Assert.Equal(-1, Play.At(Play.Script("3 Void Abort;20 wait"), "quit"));
	}
}
