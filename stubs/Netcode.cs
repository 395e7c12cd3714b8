// Stand-in for Netcode for GameObjects (Unity.Netcode). Not the real library: local only, one process
// is the host (client id 0) or a client (id 1) whose server is out of reach; an RPC is a direct call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public struct ServerRpcParams
    {
        public ServerRpcReceiveParams Receive;
    }

    public struct ServerRpcReceiveParams
    {
        private ulong? sender;
        /// <summary>The local client id unless set.</summary>
        public ulong SenderClientId { get => sender ?? NetworkManager.Singleton.LocalClientId; set => sender = value; }
    }

    public class NetworkManager : MonoBehaviour
    {
        internal readonly List<NetworkObject> spawned = new();

        public static NetworkManager Singleton { get; private set; }
        public ulong LocalClientId { get; private set; }
        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public NetworkSceneManager SceneManager { get; } = new();

        private void Awake() => Singleton = this;

        /// <summary>Starts as host and spawns every unspawned network object of the loaded scenes.</summary>
        public bool StartHost()
        {
            LocalClientId = 0;
            IsServer = IsClient = true;
            SpawnSceneObjects();
            return true;
        }

        public bool StartClient()
        {
            LocalClientId = 1;
            IsClient = true;
            return true;
        }

        public void Shutdown(bool discardMessageQueue = false)
        {
            foreach (NetworkObject networkObject in spawned.ToList()) networkObject.Despawn();
            IsServer = IsClient = false;
        }

        internal void SpawnSceneObjects()
        {
            foreach (NetworkObject networkObject in Engine.Roots.SelectMany(Engine.Tree).Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<NetworkObject>()).ToList())
                if (!networkObject.IsSpawned) networkObject.Spawn(LocalClientId);
        }
    }

    public class NetworkSceneManager
    {
        /// <summary>Loads the scene, then spawns its network objects when this peer is the server.</summary>
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            SceneManager.LoadScene(sceneName, loadSceneMode);
            if (NetworkManager.Singleton.IsServer) NetworkManager.Singleton.SpawnSceneObjects();
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong OwnerClientId { get; private set; }
        public bool IsSpawned { get; private set; }
        public bool IsOwner => OwnerClientId == NetworkManager.Singleton.LocalClientId;

        public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false) => Spawn(clientId);

        internal void Spawn(ulong owner)
        {
            OwnerClientId = owner;
            IsSpawned = true;
            NetworkManager.Singleton.spawned.Add(this);
            foreach (NetworkBehaviour behaviour in gameObject.GetComponents<NetworkBehaviour>()) behaviour.OnNetworkSpawn();
        }

        internal void Despawn()
        {
            IsSpawned = false;
            NetworkManager.Singleton.spawned.Remove(this);
            if (this != null) foreach (NetworkBehaviour behaviour in gameObject.GetComponents<NetworkBehaviour>()) behaviour.OnNetworkDespawn();
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsHost => NetworkManager.Singleton.IsHost;
        public virtual void OnNetworkSpawn() { }
        public virtual void OnNetworkDespawn() { }
    }
}
