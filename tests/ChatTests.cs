/*
 * Tests the chat in a hosted lobby. The slash key opens it, and lines typed into ChatInput become
 * cards under ChatList. The tests also cover spam filtering, the three-card limit and each way of
 * closing the chat.
 */
using System.Linq;
using DungeonDelvers.BaseNetwork;
using TMPro;
using UnityEngine;
using Xunit;

public class ChatTests : GameTest
{
    public ChatTests() => Host();

    /// <summary>
    /// Text of each card under ChatList, in child order.
    /// </summary>
    private static string[] Cards() => Find("ChatList").transform.Cast<Transform>().Select(card => card.GetComponentInChildren<TMP_Text>().text).ToArray();

    /// <summary>
    /// The chat counts as open while the ChatPlaceholder text is disabled.
    /// </summary>
    private static bool Chatting() => !Find<TMP_Text>("ChatPlaceholder").enabled;

    [Fact]
    public void ALineIsShownWithTheName()
    {
        Run("key Slash");
        Assert.True(Chatting() && ApplicationController.Instance.isTyping);
        Run("type ChatInput <b>hello</b>");
        Assert.Equal(new[] { "Alice: <b>hello</b>" }, Cards());
        // Rich text is off on the card, so the <b> tags show as typed instead of being applied.
        Assert.False(Find("ChatList").transform.Cast<Transform>().Single().GetComponentInChildren<TMP_Text>().richText);
        Assert.Equal("", Find<TMP_InputField>("ChatInput").text);
        Assert.False(Chatting() || ApplicationController.Instance.isTyping);
        // Submitting only spaces adds no card and leaves the chat closed.
        Run("key Slash", "type ChatInput    ");
        Assert.Single(Cards());
        Assert.False(Chatting());
    }

    [Fact]
    public void TheSameLineFourTimesIsSpam()
    {
        Run("type ChatInput hi", "type ChatInput hi", "type ChatInput hi", "type ChatInput hi");
        // The fourth identical line is refused with a warning, leaving three cards.
        Assert.Equal(3, Cards().Length);
        Assert.Contains("DONT SPAM THE CHAT", Logs);
        Run("type ChatInput ho", "type ChatInput hi");
        // A different line resets the count, so hi is taken again: hi,hi,hi becomes hi,hi,ho, then
        // hi,ho,hi, as the oldest card drops out each time.
        Assert.Equal(new[] { "Alice: hi", "Alice: ho", "Alice: hi" }, Cards());
    }

    [Fact]
    public void AtMostThreeCardsStay()
    {
        Run("type ChatInput 1", "type ChatInput 2", "type ChatInput 3", "type ChatInput 4");
        Assert.Equal(new[] { "Alice: 2", "Alice: 3", "Alice: 4" }, Cards());
    }

    [Fact]
    public void EscapeClosesTheChatAndBackspaceOnlyWhenEmpty()
    {
        Run("key Slash", "key Escape");
        Assert.False(Chatting());
        Run("key Slash");
        Find<TMP_InputField>("ChatInput").text = "abc";
        // Backspace with text in the field keeps the chat open; only an empty field closes it.
        Run("key Backspace");
        Assert.True(Chatting());
        Find<TMP_InputField>("ChatInput").text = "";
        Run("key Backspace");
        Assert.False(Chatting() || ApplicationController.Instance.isTyping);
    }

    [Fact]
    public void ClickingElsewhereClosesTheChatAndEndsTyping()
    {
        Run("key Slash", "click HideConsole");
        Assert.False(Chatting() || ApplicationController.Instance.isTyping);
    }
}
