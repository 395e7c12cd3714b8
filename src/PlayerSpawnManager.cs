/*
 * Keeps a single spawner across scenes that, once networked, asks the server for a player object
 * whenever the Lobby scene loads on a peer. Each peer sends its own client id and player name
 * through a server RPC. The server compares that id with the real sender before instantiating the
 * prefab and spawning it as that client's player object.
 */
using DungeonDelvers.BaseNetwork;
using DungeonDelvers.Data;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerSpawnManager : NetworkBehaviour
{
    [SerializeField] private GameObject playerPrefab;
    public static PlayerSpawnManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        else
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();
        // The hook is added only after network spawn, so the RPC can be sent, and it is removed
        // again in OnNetworkDespawn.
        SceneManager.sceneLoaded += OnSceneChanged;
    }

    private void OnSceneChanged(Scene scene, LoadSceneMode loadSceneMode)
    {
        Debug.Log("Scene Changed");

        if (scene.name.Equals("Lobby"))
        {
            // This id must equal the sender id the server sees, or the request is dropped.
            ulong clientId = ApplicationController.Instance.clientId;
            string name = PlayerDataManager.Instance.LocalPlayerData.PlayerName;
            SpawnPlayerServerRpc(clientId, name);
        }
    }

    /// <summary>
    /// RequireOwnership false lets clients that don't own this spawner call it; the sender check
    /// below limits each caller to its own id.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void SpawnPlayerServerRpc(ulong clientId, string name, ServerRpcParams serverRpcParams = default)
    {
        if (clientId != serverRpcParams.Receive.SenderClientId)
        {
            Debug.LogWarning("Spawn request for client " + clientId.ToString() + " sent by client " + serverRpcParams.Receive.SenderClientId.ToString() + " was ignored");
            return;
        }

        Debug.Log("Spawning character with id: " + clientId.ToString());
        GameObject newObj = Instantiate(playerPrefab);
        // Passing true as destroyWithScene destroys the player object when its scene unloads.
        newObj.GetComponent<NetworkObject>().SpawnAsPlayerObject(clientId, true);
        newObj.name = name;
    }

    public override void OnNetworkDespawn()
    {
        base.OnNetworkDespawn();
        SceneManager.sceneLoaded -= OnSceneChanged;
    }

    private void SpawnAfterSceneLoaded(string sceneName, LoadSceneMode loadSceneMode, List<ulong> clientsCompleted, List<ulong> clientsTimedOut)
    {
        Debug.Log("Scene Changed");

        if (!sceneName.Equals("Lobby")) { return; }

        if (IsHost)
        {
            foreach (ulong clientId in clientsCompleted)
            {
                Debug.Log("Spawning client: " + clientId.ToString());

                GameObject newObj = Instantiate(playerPrefab);
                newObj.GetComponent<NetworkObject>().SpawnAsPlayerObject(clientId, true);
            }
        }
    }
}
