/*
 * Checks the first start on an empty data folder: localized menu and team texts, continue off, and
 * the menu in view.
 */
using Xunit;

public class startTests : testScene
{
	[Fact]
	public void firstStartShowsLocalizedMenuWithContinueOff()
	{
		Assert.Equal("NEW GAME", text("menu/buttonNewGame/Text"));
		Assert.Equal("ADD TEAM", text("team/teamList/addTeamButton/Text"));
		Assert.False(interactable("menu/buttonContinue"));
		Assert.Contains("screen: menu", run("show"));
	}
}
