/*
 * Plays rounds through the scripted player or frame by frame and checks how cubes start, turn,
 * stack and clear, how a round ends or is aborted, and the guide line. A Random.InitState seed set
 * before a run makes its cubes repeat, so the asserted times and cube numbers hold only for that
 * seed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	static Transform Cube(int number) => GameObject.Find("GameCube" + number.ToString("D3")).transform;

	/// <summary>A cube resting in a row of the board stands on the floor or on a cube.</summary>
	static bool RestsOnSomething(Transform cube) =>
		3.5f < cube.position.y || (cube.position.y + 0.5f) % 1 != 0 || cube.position.y == -4.5f || Object.FindObjectsOfType(typeof(GameCubeAction)).Any(other =>
			((Component)other).transform.position.x == cube.position.x && ((Component)other).transform.position.y == cube.position.y - 1);

	[Fact]
	public void StartButtonOrKeyClosesTheMenuAndBeginsTheGame()
	{
		var lines = Play.Script("2 Void Start;3 click 700 175;8 wait");
		Assert.InRange(Play.At(lines, "texture StartBtnNn"), 3, 3.1f);
		Assert.InRange(Play.At(lines, "label Score"), 6, 6.5f);
		Assert.InRange(Play.At(lines, "label 1", 6), 6.5f, 7);
		Assert.Null(GameObject.Find("MenuBgm(Clone)"));
		Assert.InRange(Play.At(Play.Script("3 Start;8 wait"), "label Score"), 6, 6.5f);
	}

	[Fact]
	public void ACubeEachBarTurnsWhileItHoldsThenFallsAndStacks()
	{
		Random.InitState(1);
		var lines = Play.Script("3 click 700 175;7.3 TurnL;7.6 TurnL TurnR;9 TurnR;25 wait");
		Transform cube = Cube(0);
		// A quarter turn about z sets the quaternion's z to sin 45°, about 0.7071.
		Assert.Equal(0.7071f, cube.rotation.z, 3);
		// The arm that stood above the cube now stands at its left.
		Assert.True(cube.Find("CubeLink(Clone)").position.x < -3.7f);
		Assert.Equal(-0.7071f, Cube(1).rotation.w, 3);
		// The second cube's label follows the first one's by about 1.71 seconds, compared to two
		// decimal places.
		Assert.Equal(1.71f, Play.At(lines, "label 2") - Play.At(lines, "label 1", 6), 2);
		// Cube 0 ends on the floor row at y -4.5, and cube 8 lands one unit above it and becomes
		// its child.
		Assert.Equal(new Vector3(-3.5f, -4.5f, 0).ToString(), cube.position.ToString());
		Assert.Equal(new Vector3(-3.5f, -3.5f, 0).ToString(), Cube(8).position.ToString());
		Assert.Equal(cube, Cube(8).parent);
	}

	[Fact]
	public void FourLinkedCubesVanishAndScoreAndTheCubesOnThemFallAgain()
	{
		Random.InitState(4);
		Play.Scene();
		Play.Until(3);
		Engine.Click(700, 175);
		Play.Until(92);
		// The label at screen point (10, 433) is the score: it reads 3 at 92 s with cube 39 at y
		// 1.5, then 4 at 94 s, once cube 39 has dropped.
		Assert.Equal("3", Play.LabelAt(10, 433));
		Assert.Equal(1.5f, Cube(39).position.y);
		Play.Until(94);
		Assert.Equal("4", Play.LabelAt(10, 433));
		Assert.True(Cube(39).position.y < 1.5f);
		// A cube passes if it is above y 3.5, between rows, on the floor at -4.5 or straight above
		// another cube.
		Assert.All(Object.FindObjectsOfType(typeof(GameCubeAction)), cube =>
			Assert.True(RestsOnSomething(((Component)cube).transform)));
	}

	[Fact]
	public void ACubeAboveHeightThreeEndsTheRoundWithTallyRankSaveAndWithdraw()
	{
		Random.InitState(4);
		string prefs = Play.Prefs();
		var lines = Play.Script("3 click 700 175;200 wait", prefs);
		float over = Play.At(lines, "label Game Over");
		Assert.InRange(over, 100, 140);
		// 9 bonus points at the rate 68 are added to the score of 27.
		Assert.InRange(Play.At(lines, "label 612", over), over + 1.7f, over + 3);
		Assert.InRange(Play.At(lines, "label 639", over), over + 1.7f, over + 3);
		// The score 639 is stored in the first record slot of the test's own prefs file.
		Assert.Contains("UserPrefs_ScoreRecord_01=639", File.ReadAllLines(prefs));
		Assert.True(Play.At(lines, "label 0 | 0 | 0 | 0 | 0 | 0 | 0 | 0 | 0", over) > over);
		Assert.True(Play.At(lines, "button StartBtn", over) > over);
		Assert.All(Object.FindObjectsOfType(typeof(GameCubeAction)), cube => Assert.Equal(10, ((Component)cube).transform.position.y));
		Assert.DoesNotContain(lines, line => line.Contains(" print "));
		// A cube still falling, off the board's rows, is withdrawn too.
		Play.Scene();
		Play.Until(3);
		Engine.Click(700, 175);
		Play.Until(8.2f);
		// WithdrawCubes is called directly at 8.2 s while cube 0 is still falling; by 8.4 s the
		// cube stands at y 10 and the engine log is empty.
		GameObject.Find("GameCubes").GetComponent<GameCubesManager>().WithdrawCubes();
		Play.Until(8.4f);
		Assert.Equal(10, Cube(0).position.y);
		Assert.Empty(Engine.Log);
	}

	[Fact]
	public void AbortEndsTheGameAtTheNextBarButNotInItsFirstSecondAndAHalf()
	{
		var lines = Play.Script("3 Start;7 Abort;9 click 700 175;12 wait");
		// Abort at 7 s and Abort at 9 s both give Game Over at about 10.1 s.
		Assert.InRange(Play.At(lines, "label Game Over"), 10.1f, 10.2f);
		Assert.InRange(Play.At(Play.Script("3 Start;9 Abort;12 wait"), "label Game Over"), 10.1f, 10.2f);
	}

	[Fact]
	public void GuideKeyTogglesTheRedLineAndIsKeptForTheNextStart()
	{
		string prefs = Play.Prefs();
		var lines = Play.Script("1 Guide;2 Void Guide;3 wait", prefs);
		Assert.True(Play.At(lines, "label Guide display OFF") > 0);
		// Turning the guide off writes GuideMode=0, so the next run with that file draws no Red
		// texture until Guide is pressed again.
		Assert.Contains("UserPrefs_GuideMode=0", File.ReadAllLines(prefs));
		Random.InitState(4);
		lines = Play.Script("3 click 700 175;100 wait", prefs);
		Assert.Equal(-1, Play.At(lines, "texture Red"));
		Random.InitState(4);
		lines = Play.Script("1 Guide;3 click 700 175;100 wait", prefs);
		Assert.True(Play.At(lines, "label Guide display ON") > 0);
		Assert.InRange(Play.At(lines, "texture Red"), 50, 100);
	}
}
