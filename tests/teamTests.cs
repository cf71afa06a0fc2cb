/*
 * Team-screen tests, each starting on the team screen of a new game. They cover screen navigation,
 * the menu's links, adding, renaming, removing and saving teams, the blue and red side choice, and
 * the play and remind buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class teamTests : testScene
{
	public teamTests() { run("click menu/buttonNewGame"); }

	[Fact]
	public void screensShowTheirNavButtons()
	{
		Assert.Contains("screen: team", run("show"));
		Assert.True(active("navBar/buttonMenu") && active("navBar/buttonPlay"));
		run("click navBar/buttonMenu");
		Assert.Contains("screen: menu", run("show"));
		Assert.False(active("navBar/buttonMenu"));
		run("click menu/buttonHistory");
		Assert.Contains("screen: history", run("show"));
		Assert.True(active("navBar/buttonBack"));
		run("click navBar/buttonBack");
		Assert.Contains("screen: menu", run("show"));
	}

	[Fact]
	public void linksOpenInstructionsAndStudio()
	{
		run("click navBar/buttonMenu");
		// printed captures console output, where each opened link appears as a line starting
		// "OpenURL: ".
		string opened = printed("click menu/buttonInstructions", "click menu/studioLogo");
		// The instructions link carries the system language as its lang parameter.
		Assert.Contains("OpenURL: https://apps.studio.example/apps/beanbag/?lang=" + Application.systemLanguage, opened);
		Assert.Contains("OpenURL: http://www.studio.example", opened);
	}

	[Fact]
	public void addedAndRenamedTeamsAreKeptAcrossRestarts()
	{
		string first = addTeam("Les Bleus");
		run("click team/teamList/addTeamButton/button");
		// A team added without typing gets "No name", and both names survive a restart in their
		// order.
		Assert.Equal("No name", get<InputField>("team/teamList/1/InputField").text);
		string guid = find(first).name;

		restart();
		Assert.Equal(new[] { "Les Bleus", "No name" }, bbTeamManager.instance.getTeams().Select(t => t.teamName));
		Assert.Equal("Les Bleus", get<InputField>("team/teamList/" + guid + "/InputField").text);
	}

	[Fact]
	public void removedTeamIsGoneAndItsSavedSideCleared()
	{
		string team = addTeam("Les Bleus");
		string guid = find(team).name;
		PlayerPrefs.SetString("game_teamGUIDBlue", guid);
		run("click " + team + "/selectBlue");
		run("click " + team + "/removeTeam");
		Assert.Null(find("team/teamList/" + guid));
		// Removing the team chosen as blue replaces its GUID in the saved blue side.
		Assert.Equal("blueTim", PlayerPrefs.GetString("game_teamGUIDBlue", ""));
		restart();
		Assert.Empty(bbTeamManager.instance.getTeams());
	}

	[Fact]
	public void aTakenSideIsClosedToOtherTeamsUntilDeselected()
	{
		string blue = addTeam("Les Bleus");
		string other = addTeam("Ar Ruz");
		run("click " + blue + "/selectBlue");
		Assert.True(get<Image>(blue + "/glowBlue").enabled);
		Assert.False(interactable(blue + "/selectRed"));
		// The other team's blue button is not interactable, so the click reports "not available
		// now".
		Assert.Equal("not available now", run("click " + other + "/selectBlue"));

		run("click " + blue + "/selectBlue");
		Assert.False(get<Image>(blue + "/glowBlue").enabled);
		Assert.Equal("", run("click " + other + "/selectBlue"));
		// Once the other team holds blue, the first team's blue button is closed in turn.
		Assert.False(interactable(blue + "/selectBlue"));
	}

	[Fact]
	public void playStaysOffWhileAChosenTeamHasNoPlayers()
	{
		string blue = addTeam("Les Bleus");
		string red = addTeam("Ar Ruz");
		run("click " + blue + "/selectBlue");
		run("click " + red + "/selectRed");
		Assert.False(interactable("navBar/buttonPlay"));
		// Play stays off and remind shows until both chosen teams have at least one photo.
		Assert.True(active("navBar/buttonRemind"));

		takePhoto(blue + "/picGrid/picAdd");
		Assert.False(interactable("navBar/buttonPlay"));
		takePhoto(red + "/picGrid/picAdd");
		Assert.True(interactable("navBar/buttonPlay"));
		Assert.False(active("navBar/buttonRemind"));
	}

	[Fact]
	public void remindFlashesTheArrowOfTheTeamWithoutPlayersThenHidesIt()
	{
		string blue = addTeam("Les Bleus");
		run("click " + blue + "/selectBlue");
		// The arrow is the first child of the blue team's picAdd.
		GameObject arrow = find(blue + "/picGrid/picAdd").transform.GetChild(0).gameObject;
		run("click navBar/buttonRemind");
		Assert.Equal(1, arrow.GetComponent<ParticleSystem>().particleCount);
		// Within the settle frames the flash has run to its end: one particle, alpha 0 and the
		// arrow hidden.
		Assert.Equal(0f, arrow.GetComponent<Image>().color.a);
		Assert.False(arrow.activeSelf);
	}
}
