/*
 * Tests hosting, covering the host panel's choices, the Steam lobby it publishes and the player
 * spawned for the host. It also checks that quitting removes the lobby and that a spawn request
 * naming another client is ignored.
 */
using System.IO;
using DungeonDelvers.BaseNetwork;
using Steamworks;
using Steamworks.Data;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HostTests : GameTest
{
    [Fact]
    public void HostingCreatesTheLobbyAndSpawnsThePlayer()
    {
        Host();
        Run("frames 1");
        Assert.Contains("Submit Button Pressed", Logs);
        Lobby lobby = Assert.Single(SteamMatchmaking.LobbyList.RequestAsync().Result);
        // Hard, the default in Host, is stored in the lobby data as "3"; 4 is the member limit.
        Assert.Equal(("Cave Run", "3", 4), (lobby.GetData("name"), lobby.GetData("level"), lobby.MaxMembers));
        ApplicationController app = ApplicationController.Instance;
        Assert.True(app.isConnected && app.isHost && app.inLobby);
        Assert.Equal(0ul, app.clientId);
        Assert.NotNull(Find("LobbyState"));
        Assert.True(Find<NetworkObject>("Alice").IsOwner);
        Assert.NotNull(Find("SteamPlayer:0"));
    }

    [Fact]
    public void VisibilityAndDifficultyAreChosen()
    {
        Run("click Play", "click HostLobby", "click Private", "click Legendary");
        // A chosen option button is scaled to 1.4 while the others stay at 1.
        Assert.Equal(1.4f, Find("Private").transform.localScale.x, 3);
        Assert.Equal(1f, Find("Public").transform.localScale.x);
        Assert.Equal(1.4f, Find("Legendary").transform.localScale.x, 3);
        Assert.Equal(1f, Find("Easy").transform.localScale.x);
        Run("click Submit");
        // A private lobby is left out of the list request, which gives null, yet its file is still
        // written to LobbyDir.
        Assert.Null(SteamMatchmaking.LobbyList.RequestAsync().Result);
        Assert.Single(Directory.GetFiles(LobbyDir));
    }

    [Fact]
    public void QuitLeavesTheLobbyAndShutsTheNetworkDown()
    {
        Host();
        Run("quit");
        Assert.Contains("Shutting Down", Logs);
        // Leaving the lobby deletes its file.
        Assert.Empty(Directory.GetFiles(LobbyDir));
        ApplicationController app = ApplicationController.Instance;
        Assert.False(app.isConnected || app.isHost || app.inLobby);
        SceneManager.LoadScene("Lobby");
        Assert.Single(Logs, "Scene Changed");
    }

    [Fact]
    public void SpawnRequestForAnotherClientIsIgnored()
    {
        Host();
        // Makes the local id 5 while the host is client 0, so the spawn request sent on the scene
        // change names another client and is dropped; only the host's first spawn, id 0, is
        // logged.
        ApplicationController.Instance.clientId = 5;
        Run("scene Lobby");
        Assert.Contains("Spawn request for client 5 sent by client 0 was ignored", Logs);
        Assert.Single(Logs, "Spawning character with id: 0");
    }
}
