// Stand-in for Facepunch.Steamworks (Steamworks, Steamworks.Data). Not Steam: matchmaking works on a
// folder of lobbies (setting STEAM_LOBBY_DIR, else under the temp dir), one small JSON file a lobby,
// so copies of the game on this machine see each other's lobbies. Tasks complete at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public struct Friend
    {
        public ulong Id;
        public string Name;
    }

    public static class SteamClient
    {
        /// <summary>The setting STEAM_NAME, else the user name.</summary>
        public static string Name => Environment.GetEnvironmentVariable("STEAM_NAME") ?? Environment.UserName;
        public static ulong SteamId { get; } = (ulong)Random.Shared.NextInt64(1, long.MaxValue);
    }

    public static class SteamMatchmaking
    {
        public static event Action<Lobby> OnLobbyEntered;
        public static LobbyQuery LobbyList => new();

        /// <summary>A hidden lobby whose owner and only member is this user.</summary>
        public static Task<Lobby?> CreateLobbyAsync(int maxMembers = 2)
        {
            var lobby = new Lobby((ulong)Random.Shared.NextInt64(1, long.MaxValue));
            new LobbyRecord { Owner = SteamClient.SteamId, OwnerName = SteamClient.Name, Members = { SteamClient.SteamId }, MaxMembers = maxMembers }.Write(lobby.Id);
            Entered(lobby);
            return Task.FromResult<Lobby?>(lobby);
        }

        internal static void Entered(Lobby lobby) => OnLobbyEntered?.Invoke(lobby);
    }
}

namespace Steamworks.Data
{
    public enum RoomEnter { Success = 1, DoesntExist = 2, NotAllowed = 3, Full = 4 }

    public struct Lobby
    {
        public Lobby(ulong id) => Id = id;
        public ulong Id { get; }
        private LobbyRecord Record => LobbyRecord.Read(Id);
        public Friend Owner => Record is { } record ? new() { Id = record.Owner, Name = record.OwnerName } : default;
        public int MemberCount => Record?.Members.Count ?? 0;
        public int MaxMembers => Record?.MaxMembers ?? 0;
        public string GetData(string key) => Record?.Data.GetValueOrDefault(key) ?? "";
        public bool SetData(string key, string value) => Change(r => r.Data[key] = value);
        public bool SetPublic() => Change(r => r.Public = true);
        public bool SetPrivate() => Change(r => r.Public = false);
        public bool SetJoinable(bool joinable) => Change(r => r.Joinable = joinable);

        public Task<RoomEnter> Join()
        {
            LobbyRecord record = Record;
            ulong me = SteamClient.SteamId;
            RoomEnter result = record == null ? RoomEnter.DoesntExist
                : record.Members.Contains(me) ? RoomEnter.Success
                : !record.Joinable ? RoomEnter.NotAllowed
                : record.Members.Count >= record.MaxMembers ? RoomEnter.Full : RoomEnter.Success;
            if (result == RoomEnter.Success)
            {
                if (!record.Members.Contains(me)) record.Members.Add(me);
                record.Write(Id);
                SteamMatchmaking.Entered(this);
            }
            return Task.FromResult(result);
        }

        /// <summary>Leaves the lobby; its file goes with the last member.</summary>
        public void Leave()
        {
            LobbyRecord record = Record;
            if (record == null) return;
            record.Members.Remove(SteamClient.SteamId);
            if (record.Members.Count == 0) File.Delete(LobbyRecord.PathOf(Id)); else record.Write(Id);
        }

        private bool Change(Action<LobbyRecord> change)
        {
            LobbyRecord record = Record;
            if (record == null) return false;
            change(record);
            record.Write(Id);
            return true;
        }
    }

    public struct LobbyQuery
    {
        private int? maxResults;

        public LobbyQuery WithMaxResults(int max)
        {
            maxResults = max;
            return this;
        }

        /// <summary>The public, joinable lobbies; null when there are none.</summary>
        public Task<Lobby[]> RequestAsync()
        {
            Lobby[] found = Directory.GetFiles(LobbyRecord.Folder, "*.json").Order()
                .Select(path => ulong.Parse(Path.GetFileNameWithoutExtension(path)))
                .Where(id => LobbyRecord.Read(id) is { Public: true, Joinable: true })
                .Take(maxResults ?? int.MaxValue).Select(id => new Lobby(id)).ToArray();
            return Task.FromResult(found.Length == 0 ? null : found);
        }
    }

    /// <summary>What the lobby file holds.</summary>
    internal class LobbyRecord
    {
        public ulong Owner { get; set; }
        public string OwnerName { get; set; }
        public List<ulong> Members { get; set; } = new();
        public int MaxMembers { get; set; }
        public bool Public { get; set; }
        public bool Joinable { get; set; } = true;
        public Dictionary<string, string> Data { get; set; } = new();

        internal static string Folder => Directory.CreateDirectory(Environment.GetEnvironmentVariable("STEAM_LOBBY_DIR") ?? Path.Combine(Path.GetTempPath(), "DungeonDelvers-lobbies")).FullName;
        internal static string PathOf(ulong id) => Path.Combine(Folder, id + ".json");

        internal static LobbyRecord Read(ulong id) => File.Exists(PathOf(id)) ? JsonSerializer.Deserialize<LobbyRecord>(File.ReadAllText(PathOf(id))) : null;

        internal void Write(ulong id)
        {
            string temporary = PathOf(id) + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(this));
            File.Move(temporary, PathOf(id), true);
        }
    }
}
