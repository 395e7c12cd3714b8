/*
 * Keeps one persistent object holding this client's connection, host, lobby and game-session
 * flags, loads the main menu on start, and disconnects the Steam network manager when the
 * application quits. Other code reports connection changes through HostCreated, SetClient and
 * Disconnected. The lobby and session setters each clear the other flag before storing their own
 * value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DungeonDelvers.BaseNetwork
{
    public class ApplicationController : MonoBehaviour
    {
        public static ApplicationController Instance { get; private set; }
        public bool isConnected;
        public bool isHost;
        public bool inLobby;
        public bool inGameSession;
        public ulong clientId;
        public ulong localSteamId;
        public bool isTyping;
        void Awake()
        {
            // A later copy destroys itself, so the first instance stays the one reached through
            // Instance across scene loads.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                Application.quitting += OnApplicationQuit;
            }
            else
                Destroy(gameObject);
        }

        void OnApplicationQuit()
        {
            Debug.Log("Shutting Down");
            // Unsubscribes the handler that Awake registered on Application.quitting.
            Application.quitting -= OnApplicationQuit;
            SteamNetworkManager.Instance.Disconnect();
        }

        public void SetInLobby(bool value)
        {
            // This runs even when value is false, so calling SetInLobby(false) also ends any game
            // session.
            if (inGameSession)
                SetGameSession(false);
            inLobby = value;
        }

        public void SetGameSession(bool value)
        {
            if (inLobby)
                SetInLobby(false);
            inGameSession = value;
        }

        void Start()
        {
            Debug.Log("Setup Complete: Loading MainMenu");
            SceneManager.LoadScene("MainMenu");
        }

        public void HostCreated()
        {
            isConnected = true;
            isHost = true;
        }

        public void SetClient()
        {
            isConnected = true;
            isHost = false;
        }

        public void Disconnected()
        {
            isHost = false;
            isConnected = false;
            // Leaving the lobby through SetInLobby also clears the game-session flag.
            SetInLobby(false);
        }
    }
}
