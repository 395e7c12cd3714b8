/*
 * Relays chat text. A client calls the server RPC, which sends the message back out to each client
 * through the client RPC. There, the static event passes the message to its listeners. Only one
 * persistent instance is kept.
 */
using Unity.Netcode;
using UnityEngine;

namespace DungeonDelvers.BaseNetwork
{
    public class NetworkChatManager : NetworkBehaviour
    {
        public delegate void ChatMessageRecieved(string message);
        public static event ChatMessageRecieved OnChatMessageRecieved;
        public static NetworkChatManager Instance { get; private set; }

        public void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                return;
            }
            Destroy(gameObject);
        }
        public override void OnNetworkSpawn()
        {
            base.OnNetworkSpawn();
        }

        /// <summary>
        /// Without ownership required, any client can send a message, not just the object's owner.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        public void SendMessageToServerRpc(string message)
        {
            SendMessageToClientRpc(message);
        }

        [ClientRpc]
        public void SendMessageToClientRpc(string message)
        {
            // If no listener is subscribed, the message is dropped.
            OnChatMessageRecieved?.Invoke(message);
        }
    }
}
