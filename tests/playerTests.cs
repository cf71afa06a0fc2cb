/*
 * Player-photo tests on one named team of a new game. Photos land as files in the data folder's
 * currentPlayers, which files() lists by name without extension, and the team's players, its
 * picture grid and the player list are checked against them. A long press removes a player from a
 * team, or, in the list, moves the picture file to deletedPlayers.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class playerTests : testScene
{
	readonly string m_team;

	public playerTests()
	{
		run("click menu/buttonNewGame");
		m_team = addTeam("Les Bleus");
	}

	/// <summary>
	/// The team object's name is its GUID, which is used to fetch the stored team.
	/// </summary>
	bbteam team() { return (bbteam)bbTeamManager.instance.getTeamByGuid(find(m_team).name); }
	string[] files(string folder) { return Directory.GetFiles(Path.Combine(m_data, folder)).Select(Path.GetFileNameWithoutExtension).ToArray(); }

	string[] listed()
	{
		run("click " + m_team + "/picGrid/picAdd");
		run("click team/photoOption/btn_openPlayerList");
		// The list's playerPic child is left out of the names.
		return find("team/photoOption/playerList/content").transform.Cast<Transform>().Select(t => t.name).Where(n => n != "playerPic").ToArray();
	}

	[Fact]
	public void aPhotoIsSavedAndPutOnTheTeamAndInTheList()
	{
		takePhoto(m_team + "/picGrid/picAdd");
		string player = Assert.Single(files("currentPlayers"));
		Assert.Equal(new[] { player }, team().getPlayers());
		Assert.True(active(m_team + "/picGrid/" + player));
		Assert.False(active("team/photoOption"));
		Assert.Contains(player, listed());
	}

	[Fact]
	public void escapeAbortsThePhoto()
	{
		run("click " + m_team + "/picGrid/picAdd");
		run("click team/photoOption/btn_startCam");
		Assert.True(active("team/photoOption/takePhoto"));
		run("key escape");
		Assert.False(active("team/photoOption"));
		// Escape before the shot leaves no file and no player.
		Assert.Empty(files("currentPlayers"));
		Assert.Empty(team().getPlayers());
	}

	[Fact]
	public void aPlayerPickedFromTheListJoinsTheTeam()
	{
		takePhoto(m_team + "/picGrid/picAdd");
		string player = files("currentPlayers")[0];
		string other = addTeam("Ar Ruz");
		run("click " + other + "/picGrid/picAdd");
		run("click team/photoOption/btn_openPlayerList");
		run("click team/photoOption/playerList/content/" + player);
		Assert.Equal(new[] { player }, ((bbteam)bbTeamManager.instance.getTeamByGuid(find(other).name)).getPlayers());
		Assert.True(active(other + "/picGrid/" + player));
		Assert.False(active("team/photoOption"));
	}

	[Fact]
	public void aReplacedPlayerIsSwappedOnceAndTheNewOneCanBeRemoved()
	{
		takePhoto(m_team + "/picGrid/picAdd");
		string old = files("currentPlayers")[0];
		// Taking a photo on an existing player's picture replaces that player instead of adding
		// one.
		takePhoto(m_team + "/picGrid/" + old);
		string replacement = files("currentPlayers").Single(f => f != old);
		Assert.Equal(new[] { replacement }, team().getPlayers());
		Assert.True(active(m_team + "/picGrid/" + replacement));

		run("hold " + m_team + "/picGrid/" + replacement);
		Assert.Empty(team().getPlayers());
		restart();
		// After restart the team is read from the store, which shows that the removal was saved.
		Assert.Empty(bbTeamManager.instance.getTeams()[0].getPlayers());
	}

	[Fact]
	public void aRemovedPlayerLeavesTheTeamButNotTheList()
	{
		takePhoto(m_team + "/picGrid/picAdd");
		string player = files("currentPlayers")[0];
		run("hold " + m_team + "/picGrid/" + player);
		Assert.Empty(team().getPlayers());
		Assert.False(active(m_team + "/picGrid/" + player));
		Assert.True(active(m_team + "/picGrid/picAdd"));
		Assert.True(active(m_team + "/removeTeam"));
		// The file stays in currentPlayers after the player leaves the team.
		Assert.Contains(player, files("currentPlayers"));
	}

	[Fact]
	public void aDeletedPictureLeavesTheListAndItsTeamStillStarts()
	{
		takePhoto(m_team + "/picGrid/picAdd");
		string player = files("currentPlayers")[0];
		listed();
		run("hold team/photoOption/playerList/content/" + player);
		Assert.Empty(files("currentPlayers"));
		Assert.Equal(new[] { player }, files("deletedPlayers"));
		Assert.DoesNotContain(player, find("team/photoOption/playerList/content").transform.Cast<Transform>().Select(t => t.name));

		restart();
		run("click menu/buttonNewGame");
		// After its file has moved to deletedPlayers, the team still shows that player when a new
		// game opens.
		Assert.True(active("team/teamList/0/picGrid/" + player));
	}
}
