/*
 * Tests how the hosted player Alice moves under input actions pressed and released by name. Time
 * is counted in frames of 1/60 s.
 */
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    public MovementTests() => Host();

    private static Transform Player => Find("Alice").transform;

    [Fact]
    public void MoveWalksOnTheGroundAndTurnsTowardItsWay()
    {
        Run("press Move 0 1", "frames 59");
        // 59 frames of walking cover about 2 units, a speed near 2 per second.
        Assert.Equal(2f, Player.position.z, 1);
        Assert.Equal(0f, Player.position.y);
        Run("release Move", "frames 10");
        Assert.Equal(2f, Player.position.z, 1);
        Run("press Move 1 0", "frames 30");
        Assert.True(Player.position.x > 0.5f);
        Assert.True(Player.forward.x > 0.1f);
    }

    [Fact]
    public void SprintToggles()
    {
        Run("press Move 0 1", "press Sprint", "frames 59");
        float sprinted = Player.position.z;
        // Sprinting for 59 frames reaches 3.5 to 3.6, about 1.75 times the walk; pressing Sprint
        // again turns it off.
        Assert.InRange(sprinted, 3.5f, 3.6f);
        Run("press Sprint", "frames 59");
        Assert.InRange(Player.position.z - sprinted, 1.95f, 2.05f);
    }

    [Fact]
    public void AJumpLands()
    {
        float top = 0;
        Run("press Jump");
        // Steps one frame at a time to record the highest y; the jump must peak between 1 and 1.25
        // and end at 0.
        for (int frame = 0; frame < 60; frame++, Engine.RunFrame()) top = System.Math.Max(top, Player.position.y);
        Assert.InRange(top, 1f, 1.25f);
        Assert.Equal(0f, Player.position.y);
    }

    [Fact]
    public void NoMovementWhileTyping()
    {
        Run("key Slash", "press Move 0 1", "press Jump", "frames 30");
        Assert.Equal(Vector3.zero, Player.position);
    }
}
