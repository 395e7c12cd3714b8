/*
 * When this object spawns on the network, each peer asks the server to create its player. The
 * server instantiates the prefab, spawns it as the player object owned by the requesting client,
 * and names it with the sent player name.
 */
using DungeonDelvers.BaseNetwork;
using DungeonDelvers.Data;
using Unity.Netcode;
using UnityEngine;

namespace DungeonDelvers.LobbyNetwork
{
    public class LobbyStateManager : NetworkBehaviour
    {
        [SerializeField] private GameObject playerPrefab;
        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();
            SpawnPlayerServerRpc(ApplicationController.Instance.clientId, PlayerDataManager.Instance.LocalPlayerData.PlayerName);
        }

        [ServerRpc(RequireOwnership = false)]
        private void SpawnPlayerServerRpc(ulong clientId, string name, ServerRpcParams serverRpcParams = default)
        {
            // The owner is the sender id that Netcode reports, not the clientId argument.
            ulong senderClientId = serverRpcParams.Receive.SenderClientId;
            Debug.Log("Spawning character for clientId: " + senderClientId);
            GameObject player = Instantiate(playerPrefab);
            // The true argument makes the player object be destroyed with the scene.
            player.GetComponent<NetworkObject>().SpawnAsPlayerObject(senderClientId, true);
            // The rename happens here on the server, after the spawn.
            player.name = name;
        }
    }
}
