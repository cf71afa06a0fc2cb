/*
 * Tests of the stored data behind the screens: game history, the team store, team copies and
 * shuffles, and player image files. They mostly call the scripts' objects directly and restart to
 * check what was kept.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class storeTests : testScene
{
	[Fact]
	public void gameHistoryIsKeptAcrossRestartsUntilCleared()
	{
		bbteam blue = new bbteam { teamName = "Les Bleus" };
		get<bbgamehistory>("history").addGame(new bbgame(blue, new bbteam { teamName = "Ar Ruz" }));
		get<bbgamehistory>("history").addGame(new bbgame(new bbteam { teamName = "Gwenn" }, blue));
		restart();
		// History reads back newest first, so the second game's teamA comes first.
		Assert.Equal(new[] { "Gwenn", "Les Bleus" }, get<bbgamehistory>("history").gameHistory.Select(g => g.teamA.teamName));

		get<bbgamehistory>("history").clearBeanBagHistory();
		restart();
		Assert.Empty(get<bbgamehistory>("history").gameHistory);
	}

	[Fact]
	public void teamStoreCreatesReplacesFindsUpdatesAndDeletes()
	{
		bbTeamManager store = bbTeamManager.instance;
		bbteam first = store.createNewTeam();
		bbteam second = store.createNewTeam();
		// Adding a team with the first team's GUID upper-cased replaces it, so the count stays at
		// two.
		store.addTeam(new bbteam { GUID = first.GUID.ToUpper(), teamName = "Les Bleus" });
		Assert.Equal(2, store.getTeams().Count);
		Assert.Equal("Les Bleus", ((bbteam)store.getTeamByGuid(first.GUID.ToUpper())).teamName);

		store.getTeamByGuid(second.GUID);
		// A lookup by GUID also makes that team the current one, which updateCurrentTeam then
		// renames.
		Assert.Same(second, store.getCurrentTeam());
		store.updateCurrentTeam(new bbteam { GUID = second.GUID, teamName = "Ar Ruz" });
		store.deleteTeam(store.getTeamByGuid(first.GUID.ToUpper()));
		Assert.Null(store.getTeamByGuid("none"));

		restart();
		Assert.Equal("Ar Ruz", Assert.Single(bbTeamManager.instance.getTeams()).teamName);
	}

	[Fact]
	public void aCopiedTeamHasItsOwnPlayersAndShufflesThemInPlace()
	{
		bbteam team = new bbteam();
		foreach (string p in new[] { "a", "b", "c", "d", "e", "f" }) team.addPlayer(p);
		// The copy gets its own player list, so removing a player from it leaves the original's
		// six.
		bbteam copy = new bbteam(team);
		copy.removePlayer("a");
		Assert.Equal(6, team.getPlayers().Count);

		var players = team.getPlayers();
		bool moved = false;
		// Up to twenty tries, since a single shuffle may leave the order as it was.
		for (int i = 0; i < 20 && !moved; i++)
		{
			team.shuffleTeamOrder();
			moved = !players.SequenceEqual(new[] { "a", "b", "c", "d", "e", "f" });
		}
		Assert.True(moved);
		// The shuffle reorders the same list in place and keeps its contents.
		Assert.Same(players, team.getPlayers());
		Assert.Equal(new[] { "a", "b", "c", "d", "e", "f" }, players.OrderBy(p => p));
	}

	[Fact]
	public void playerImagesAreSavedFoundMarkedDeletedAndListed()
	{
		bbFileManager files = get<bbFileManager>("scripts");
		long before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The returned name is the save time in Unix seconds.
		string name = files.saveImage(new Texture2D(8, 6, TextureFormat.RGBA32, false));
		// the time stamp is rounded to the nearest second
		Assert.InRange(long.Parse(name), before, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1);
		Assert.Equal(new[] { name + ".png" }, files.getPlayerImageNames());
		Assert.Equal(8, files.getImageForPlayer(name).texture.width);

		files.setPlayerImageAsDeleted(name);
		Assert.Empty(files.getPlayerImageNames());
		// Marking a player deleted moves the file to deletedPlayers, yet it still loads; an
		// unknown name gives null.
		Assert.True(File.Exists(Path.Combine(m_data, "deletedPlayers", name + ".png")));
		Assert.Equal(6, files.getImageForPlayer(name).texture.height);
		Assert.Null(files.getImageForPlayer("none"));
	}
}
