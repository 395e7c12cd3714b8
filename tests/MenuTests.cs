/*
 * Tests the main menu: start-up reaches it, and the Play, HostLobby and JoinLobby buttons each
 * swap which options panel exists.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartReachesMainMenuWithOnlyItsOptions()
    {
        Assert.Contains("Setup Complete: Loading MainMenu", Logs);
        Assert.NotNull(Find("MainMenu/MainMenuOptions/Play"));
        // Find gives null for a panel that is not present, which is how a closed panel is checked.
        Assert.Null(Find("PlayOptions"));
        Assert.Null(Find("HostLobbyOptions"));
    }

    [Fact]
    public void PanelsFollowTheButtons()
    {
        Run("click Settings");
        Assert.Contains("Settings", Logs);
        Run("click Play");
        Assert.NotNull(Find("PlayOptions"));
        Assert.Null(Find("MainMenuOptions"));
        Run("click HostLobby");
        Assert.NotNull(Find("HostLobbyOptions"));
        Assert.Null(Find("PlayOptions"));
    }

    [Fact]
    public void JoinLobbyShowsTheJoinPanel()
    {
        Run("click Play", "click JoinLobby");
        Assert.NotNull(Find("JoinLobbyOptions"));
        Assert.Null(Find("PlayOptions"));
    }
}
