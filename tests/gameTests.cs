/*
 * Game-screen tests that each start with two named teams, each with one photo, on the blue and red
 * sides, with play pressed: four bags per side wait in gridNull and the scores are zero. Bags are
 * thrown by dragging them from gridNull onto a grid, and points are read from the four score
 * texts; several tests restart to check what PlayerPrefs kept.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class gameTests : testScene
{
	readonly string m_blue;
	readonly string m_red;

	public gameTests()
	{
		run("click menu/buttonNewGame");
		m_blue = addTeam("Les Bleus");
		m_red = addTeam("Ar Ruz");
		takePhoto(m_blue + "/picGrid/picAdd");
		takePhoto(m_red + "/picGrid/picAdd");
		run("click " + m_blue + "/selectBlue");
		run("click " + m_red + "/selectRed");
		run("click navBar/buttonPlay");
	}

	static void toss(string side, string grid, int bags)
	{
		for (int i = 0; i < bags; i++) run("drag game/bags" + side + "/gridNull game/bags" + side + "/" + grid);
	}

	/// <summary>
	/// Counts only children active by themselves, so hidden bags under a grid are not counted.
	/// </summary>
	static int bagsIn(string grid) { return find("game/" + grid).transform.Cast<Transform>().Count(b => b.gameObject.activeSelf); }
	static bool acceptReady() { return interactable("navBar/buttonAccept/accept"); }
	/// <summary>
	/// Order: blue total, blue pending, red total, red pending, for example "0 +3 0 +0".
	/// </summary>
	static string scores() { return string.Join(" ", new[] { "scoreBlue", "scoreAddBlue", "scoreRed", "scoreAddRed" }.Select(s => text("game/" + s))); }

	[Fact]
	public void newGameShowsTheTeamsWithZeroedScoresAndIsSaved()
	{
		Assert.Contains("screen: game", run("show"));
		Assert.Equal("0 +0 0 +0", scores());
		Assert.Equal("Les Bleus", text("game/teamBlue/teamNameText"));
		Assert.True(active("game/teamRed/picGrid/0"));
		Assert.Equal(4, bagsIn("bagsBlue/gridNull"));
		// The team object's name is its GUID, and the blue side's GUID is saved as the game
		// starts.
		Assert.Equal(find(m_blue).name, PlayerPrefs.GetString("game_teamGUIDBlue", ""));
		Assert.True(interactable("menu/buttonContinue"));
	}

	[Fact]
	public void matchingOnesAndThreesCancelAndTheRestScores()
	{
		toss("Blue", "grid3", 2);
		toss("Blue", "grid1", 1);
		toss("Red", "grid3", 1);
		toss("Red", "grid1", 1);
		toss("Red", "grid0", 1);
		// Blue 3+3+1 against red 3+1+0: one 3 and one 1 cancel on each side, leaving blue's 3
		// against red's 0.
		Assert.Equal("0 +3 0 +0", scores());
		Assert.Equal(2, bagsIn("bagsBlue/grid3"));
	}

	[Fact]
	public void aBagDroppedOffItsOwnBoardGoesBack()
	{
		// A bag dropped on the other side's board, a score text or the accept button returns to
		// gridNull and scores nothing.
		run("drag game/bagsBlue/gridNull game/bagsRed/grid3");
		Assert.Equal(4, bagsIn("bagsBlue/gridNull"));
		Assert.Equal(0, bagsIn("bagsRed/grid3"));
		Assert.Equal("0 +0 0 +0", scores());

		run("drag game/bagsBlue/gridNull game/scoreBlue");
		run("drag game/bagsBlue/gridNull navBar/buttonAccept/accept");
		Assert.Equal(4, bagsIn("bagsBlue/gridNull"));
		run("drag game/bagsRed/gridNull game/bagsRed/grid1");
		Assert.Equal("0 +0 0 +1", scores());
	}

	[Fact]
	public void anAcceptedRoundAddsTheScoresOnceAllEightBagsAreOut()
	{
		toss("Blue", "grid1", 4);
		toss("Red", "grid0", 3);
		Assert.False(acceptReady());
		// Accept is pressed by a touch at its position; with a red bag still unthrown it changes
		// nothing.
		run("tap navBar/buttonAccept/accept");
		Assert.Equal("0 +4 0 +0", scores());

		toss("Red", "grid0", 1);
		Assert.True(acceptReady());
		run("tap navBar/buttonAccept/accept");
		// Blue's pending 4 moves into its total, and both boards empty back to gridNull.
		Assert.Equal("4 +0 0 +0", scores());
		Assert.Equal(4, bagsIn("bagsRed/gridNull"));
		Assert.False(acceptReady());
		Assert.Equal("4", PlayerPrefs.GetString("game_scoreBlue", ""));
	}

	[Fact]
	public void overTwentyEndsTheGameAfterFourBagsOfThatSide()
	{
		toss("Blue", "grid3", 4);
		toss("Red", "grid0", 4);
		run("tap navBar/buttonAccept/accept");
		toss("Blue", "grid3", 3);
		Assert.False(acceptReady());
		toss("Blue", "grid3", 1);
		// Blue's 12 plus a pending 12 passes twenty, so accept opens after blue's fourth bag while
		// red's bags are still unthrown.
		Assert.True(acceptReady());
		run("tap navBar/buttonAccept/accept");
		Assert.Equal("24 +0 0 +0", scores());
		// After the winning round blue's bags are not returned, and after restart none can be
		// thrown.
		Assert.Equal(0, bagsIn("bagsBlue/gridNull"));

		restart();
		Assert.Equal("24 +0 0 +0", scores());
		run("drag game/bagsBlue/gridNull game/bagsBlue/grid3");
		Assert.Equal(0, bagsIn("bagsBlue/grid3"));
	}

	[Fact]
	public void aSavedGameContinuesAfterRestart()
	{
		toss("Blue", "grid1", 4);
		toss("Red", "grid3", 4);
		run("tap navBar/buttonAccept/accept");
		string guid = find(m_red).name;
		// A saved bag place written before restart is read back when the game continues: one blue
		// bag in grid3.
		PlayerPrefs.SetString("game_bluebag1", "grid3");

		restart();
		Assert.True(interactable("menu/buttonContinue"));
		Assert.True(get<Image>("team/teamList/" + guid + "/glowRed").enabled);
		run("click menu/buttonContinue");
		Assert.Contains("screen: game", run("show"));
		// No value is shared, so each side keeps its own points: blue 4×1 = 4 and red 4×3 = 12.
		Assert.Equal("4 +0 12 +0", scores());
		Assert.Equal("Ar Ruz", text("game/teamRed/teamNameText"));
		Assert.Equal(4, bagsIn("bagsRed/gridNull"));
		Assert.Equal(3, bagsIn("bagsBlue/gridNull"));
		Assert.Equal(1, bagsIn("bagsBlue/grid3"));
	}

	[Fact]
	public void aTeamWithItsNameClearedPlaysAsNoNameInANewAndAContinuedGame()
	{
		run("click navBar/buttonMenu");
		run("click menu/buttonNewGame");
		// Typing with no text clears the name, which the game then shows as "No name".
		run("type " + m_blue + "/InputField");
		run("click navBar/buttonPlay");
		Assert.Equal("No name", text("game/teamBlue/teamNameText"));

		restart();
		run("click menu/buttonContinue");
		Assert.Equal("No name", text("game/teamBlue/teamNameText"));
	}
}
