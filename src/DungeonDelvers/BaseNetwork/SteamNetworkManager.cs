using Steamworks;
using Steamworks.Data;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DungeonDelvers.BaseNetwork
{
    /// <summary>
    /// Persistent singleton that joins the Steam lobby to the network session: hosts a lobby, follows
    /// one entered as a guest, and leaves it on disconnect.
    /// </summary>
    public class SteamNetworkManager : MonoBehaviour
    {
        public static SteamNetworkManager Instance { get; private set; }
        private string lobbyName;
        private int difficultyLevel;
        private bool isPublic;
        private Lobby? currentLobby;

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

            ApplicationController.Instance.localSteamId = SteamClient.SteamId;
            SteamMatchmaking.OnLobbyEntered += OnLobbyEntered;
        }

        void OnDestroy()
        {
            SteamMatchmaking.OnLobbyEntered -= OnLobbyEntered;
        }

        public void SetLobbyPreferences(string name, int difficulty, bool isPublic)
        {
            lobbyName = name;
            difficultyLevel = difficulty;
            this.isPublic = isPublic;
        }

        /// <summary>
        /// Starts the host, creates a lobby for 4 with the chosen preferences and loads the Lobby scene.
        /// </summary>
        public async void InitiateHost()
        {
            NetworkManager.Singleton.StartHost();
            Lobby lobby = (await SteamMatchmaking.CreateLobbyAsync(4)).Value;
            currentLobby = lobby;
            if (isPublic) lobby.SetPublic();
            else lobby.SetPrivate();
            lobby.SetJoinable(true);
            lobby.SetData("name", lobbyName);
            lobby.SetData("level", difficultyLevel.ToString());

            ApplicationController.Instance.HostCreated();
            ApplicationController.Instance.clientId = NetworkManager.Singleton.LocalClientId;
            ApplicationController.Instance.SetInLobby(true);
            NetworkManager.Singleton.SceneManager.LoadScene("Lobby", LoadSceneMode.Single);
        }

        /// <summary>
        /// A lobby entered as a guest: starts the client.
        /// </summary>
        private void OnLobbyEntered(Lobby lobby)
        {
            if (NetworkManager.Singleton.IsHost) { return; }
            currentLobby = lobby;
            ApplicationController.Instance.SetClient();
            NetworkManager.Singleton.StartClient();
            ApplicationController.Instance.clientId = NetworkManager.Singleton.LocalClientId;
            ApplicationController.Instance.SetInLobby(true);
        }

        public void Disconnect()
        {
            currentLobby?.Leave();
            currentLobby = null;
            NetworkManager.Singleton.Shutdown();
            ApplicationController.Instance.Disconnected();
        }
    }
}
