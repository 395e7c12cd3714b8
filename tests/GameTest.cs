/*
 * Base of the game's xunit tests. Each test object gives the Steam lobby folder and persistent
 * data path new temp folders through environment variables, sets the Steam name to Alice, records
 * every logged message in Logs, and restarts the game. Tests then drive the game with text
 * commands through Program.Run and look up objects by name. Dispose quits, resets the engine and
 * unhooks the log listener. Parallel runs are off for the assembly because the engine, the log
 * event and the environment variables are shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, with its own lobby folder, data folder and Steam name "Alice".</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// OtherLobby writes lobby files here, and HostTests counts them.
    /// </summary>
    protected readonly string LobbyDir = Directory.CreateTempSubdirectory().FullName;
    protected readonly List<string> Logs = new();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("STEAM_LOBBY_DIR", LobbyDir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("STEAM_NAME", "Alice");
        // Hooked before Restart, so start-up messages such as the one MenuTests checks land in
        // Logs.
        Application.logMessageReceived += OnLog;
        Restart();
    }

    public void Dispose()
    {
        Application.Quit();
        Engine.Reset();
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type) => Logs.Add(condition);

    /// <summary>Quits and starts the game again.</summary>
    protected static void Restart()
    {
        // Quit comes before Reset, so the running game's quitting listeners are raised before a
        // new game starts; the data folder is kept, which lets a name survive.
        Application.Quit();
        Engine.Reset();
        Program.Start();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    protected static GameObject Find(string name) => Program.Find<Transform>(name)?.gameObject;

    protected static T Find<T>(string name) where T : Component => Program.Find<T>(name);

    /// <summary>
    /// Goes through Play and HostLobby, names the lobby Cave Run, then picks the visibility and
    /// difficulty and submits.
    /// </summary>
    protected static void Host(string level = "Hard", string visibility = "Public") =>
        Run("click Play", "click HostLobby", "type LobbyName Cave Run", "click " + visibility, "click " + level, "click Submit");

    /// <summary>A lobby file as another copy of the game, owned by "Bob", leaves it.</summary>
    protected void OtherLobby(ulong id, string name, string level, int members = 1)
    {
        // Ids count up from the owner's: id 100 with 3 members gives 100,101,102.
        string ids = string.Join(",", Enumerable.Range(0, members).Select(i => id + (ulong)i));
        File.WriteAllText(Path.Combine(LobbyDir, id + ".json"),
            $"{{\"Owner\":{id},\"OwnerName\":\"Bob\",\"Members\":[{ids}],\"MaxMembers\":4,\"Public\":true,\"Joinable\":true,\"Data\":{{\"name\":\"{name}\",\"level\":\"{level}\"}}}}");
    }
}
