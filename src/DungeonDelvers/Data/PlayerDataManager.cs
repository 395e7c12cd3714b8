using System;
using System.IO;
using Steamworks;
using UnityEngine;

namespace DungeonDelvers.Data
{
    [Serializable]
    public class PlayerData
    {
        public string PlayerName;
    }

    /// <summary>
    /// Persistent singleton holding the local player's data, stored as JSON under the persistent data path.
    /// </summary>
    public class PlayerDataManager : MonoBehaviour
    {
        public static PlayerDataManager Instance { get; private set; }
        public PlayerData LocalPlayerData { get; private set; }
        private string FilePath => Path.Combine(Application.persistentDataPath, "PlayerData.json");

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
                return;
            }

            // No saved file yet: start with the Steam name.
            LocalPlayerData = File.Exists(FilePath)
                ? JsonUtility.FromJson<PlayerData>(File.ReadAllText(FilePath))
                : new PlayerData { PlayerName = SteamClient.Name };
        }

        public void SaveChangedName(string name)
        {
            LocalPlayerData.PlayerName = name;
            File.WriteAllText(FilePath, JsonUtility.ToJson(LocalPlayerData));
        }
    }
}
