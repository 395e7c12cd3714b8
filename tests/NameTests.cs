/*
 * Tests the player name: a name typed into PlayerName is kept across a Restart, which reuses the
 * test's data folder. It then names the spawned player and its chat lines.
 */
using DungeonDelvers.Data;
using TMPro;
using Xunit;

public class NameTests : GameTest
{
    [Fact]
    public void ANameIsSavedAndReadBackAfterANewLoad()
    {
        Assert.Equal("Alice", Find<TMP_Text>("NamePlaceholder").text);
        Run("type PlayerName Bob");
        Assert.Contains("Saving new name: Bob", Logs);
        Restart();
        Assert.Equal("Bob", Find<TMP_Text>("NamePlaceholder").text);
        Host();
        Run("key Slash", "type ChatInput hello");
        Assert.NotNull(Find("Bob"));
        Assert.Equal("Bob: hello", Find<TMP_Text>("ChatCard(Clone)/Text").text);
    }

    [Fact]
    public void AnEmptyNameIsNotSaved()
    {
        // A blank name is not saved, so only one Saving log appears and Bob stays.
        Run("type PlayerName Bob", "type PlayerName ");
        Assert.Single(Logs, log => log.StartsWith("Saving"));
        Restart();
        Assert.Equal("Bob", PlayerDataManager.Instance.LocalPlayerData.PlayerName);
    }
}
