/*
 * Tests the join panel. Lobby files written by OtherLobby stand for other players' lobbies, and
 * the panel lists them as cards and can join one.
 */
using System.Linq;
using DungeonDelvers.BaseNetwork;
using Steamworks.Data;
using TMPro;
using UnityEngine;
using Xunit;

public class JoinTests : GameTest
{
    /// <summary>
    /// Active cards only; each card's first child is skipped and the other texts are joined by
    /// spaces, e.g. "Cave Run Hard 1/4".
    /// </summary>
    private static string[] Cards() =>
        Find("LobbyList").transform.Cast<Transform>().Where(card => card.gameObject.activeSelf)
            .Select(card => string.Join(" ", card.Cast<Transform>().Skip(1).Select(text => text.GetComponent<TMP_Text>().text))).ToArray();

    [Fact]
    public void EachPublicLobbyGetsACard()
    {
        OtherLobby(100, "Cave Run", "3");
        OtherLobby(200, "Crypt", "1");
        Run("click Play", "click JoinLobby");
        Assert.Equal(new[] { "Cave Run Hard 1/4", "Crypt Easy 1/4" }, Cards());
        // Two cards make the list 200 high, and after Refresh there are still two cards at height
        // 200.
        Assert.Equal(200f, Find<RectTransform>("LobbyList").sizeDelta.y);
        Run("click Refresh");
        Assert.Equal(2, Cards().Length);
        Assert.Equal(200f, Find<RectTransform>("LobbyList").sizeDelta.y);
    }

    [Fact]
    public void NoLobbiesIsSaid()
    {
        Run("click Play", "click JoinLobby");
        Assert.Contains("No matching lobbies found.", Logs);
    }

    [Fact]
    public void JoiningMakesAConnectedClient()
    {
        OtherLobby(100, "Cave Run", "3");
        Run("click Play", "click JoinLobby", "click Join");
        Assert.Contains("Successfully entered Bob's lobby", Logs);
        Assert.Empty(Cards());
        // The owner plus the joining player make two members.
        Assert.Equal(2, new Lobby(100).MemberCount);
        ApplicationController app = ApplicationController.Instance;
        Assert.True(app.isConnected && !app.isHost && app.inLobby);
    }

    [Fact]
    public void AFullLobbyCannotBeJoined()
    {
        // Four members in a lobby of four leave no room.
        OtherLobby(100, "Cave Run", "3", 4);
        Run("click Play", "click JoinLobby", "click Join");
        Assert.Contains("Could not join lobby from button", Logs);
        Assert.False(ApplicationController.Instance.isConnected);
    }
}
