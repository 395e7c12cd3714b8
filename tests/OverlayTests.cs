/*
 * These xUnit tests drive the game with Run command strings such as click, scene and pick, then
 * inspect the UI objects they find: the console overlay, its hide toggle, a party card built by
 * hand, and a dropdown sample scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OverlayTests : GameTest
{
    /// <summary>
    /// Each direct child of ConsoleList counts as one console line, and its first TMP_Text is
    /// taken, so the array length equals the child count.
    /// </summary>
    private static TMP_Text[] Lines() => Find("ConsoleList").transform.Cast<Transform>().Select(line => line.GetComponentInChildren<TMP_Text>()).ToArray();

    [Fact]
    public void TheConsoleKeepsTheLastFiveLinesErrorsInRed()
    {
        // Five commands leave five lines, and the line from the scene command is the one expected
        // in red.
        Run("click Settings", "click Settings", "click Settings", "click Settings", "scene Nowhere");
        Assert.Equal(5, Lines().Length);
        Assert.Equal(Color.white, Lines()[0].color);
        Assert.Equal(Color.red, Lines()[4].color);
        Assert.Equal(375f, Find<RectTransform>("ConsoleList").sizeDelta.y);
        Run("click ClearConsole");
        Assert.Empty(Lines());
    }

    [Fact]
    public void HideConsoleTogglesThePanel()
    {
        Run("click HideConsole");
        // Hiding makes ConsolePanel unfindable, and the toggle label alternates between V and X.
        Assert.Null(Find("ConsolePanel"));
        Assert.Equal("V", Find<TMP_Text>("HideConsole/Text").text);
        Run("click HideConsole");
        Assert.NotNull(Find("ConsolePanel"));
        Assert.Equal("X", Find<TMP_Text>("HideConsole/Text").text);
    }

    [Fact]
    public void APartyCardShowsNameAndReadiness()
    {
        var member = new GameObject("Member");
        // The name and value pairs wire the card's playerName and readyImage to components on the
        // same object.
        PartyDisplaySingle card = Scenes.Add<PartyDisplaySingle>(member, "playerName", Scenes.Add<TextMeshProUGUI>(member), "readyImage", Scenes.Add<Image>(member));
        card.SetCard("Bob", true);
        Assert.Equal(("Bob", Color.green), (member.GetComponent<TMP_Text>().text, member.GetComponent<Image>().color));
        card.SetReady(false);
        Assert.Equal(Color.red, member.GetComponent<Image>().color);
    }

    [Fact]
    public void TheDropdownSampleAsksForASelection()
    {
        Run("scene DropdownSample", "click Check");
        Assert.Equal("Error: Please make a selection", Find<TMP_Text>("SelectedText").text);
        // Checking with no selection gives an error, and picking in both dropdowns reports both
        // values.
        Run("pick DropdownWithPlaceholder 2", "pick DropdownWithoutPlaceholder 1", "click Check");
        Assert.Equal("Selected values:\n1 - 2", Find<TMP_Text>("SelectedText").text);
    }
}
