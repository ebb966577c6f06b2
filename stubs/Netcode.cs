// Stand-in for Unity Netcode for GameObjects (Unity.Netcode): one host that is server and client at
// once. RPCs in their post-processed form loop back on the host through __rpc_func_table; nothing
// crosses a network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public delegate void RpcReceiveHandler(NetworkBehaviour target, FastBufferReader reader, __RpcParams rpcParams);

    public struct FastBufferReader { }

    public struct FastBufferWriter { }

    public struct __RpcParams { }

    public struct ServerRpcParams { }

    public struct ClientRpcParams { }

    public enum RpcDelivery { Reliable, Unreliable }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        /// <summary>
        /// Not enforced in this stub, so any caller's server RPC runs; Netcode rejects a
        /// non-owner's call when this is true.
        /// </summary>
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    public class NetworkManager : MonoBehaviour
    {
        /// <summary>Each RPC id's handler, registered by the post-processed code.</summary>
        public static readonly Dictionary<uint, RpcReceiveHandler> __rpc_func_table = new();

        public static NetworkManager Singleton { get; private set; }

        public NetworkConfig NetworkConfig = new();
        public ulong LocalClientId;
        public bool IsListening { get; private set; }
        public bool IsServer => IsListening;
        public bool IsClient => IsListening;
        public bool IsHost => IsListening;

        private void Awake() => Singleton = this;

        /// <summary>Starts the session as its host: server and client from then on.</summary>
        public bool StartHost() => IsListening = true;

        public void AddNetworkPrefab(GameObject prefab) => NetworkConfig.Prefabs.m_Prefabs.Add(new NetworkPrefab { Prefab = prefab });
    }

    public class NetworkConfig
    {
        public NetworkPrefabs Prefabs = new();
    }

    public class NetworkPrefabs
    {
        public List<NetworkPrefab> m_Prefabs = new();
    }

    public class NetworkPrefab
    {
        public GameObject Prefab;
    }

    public class NetworkObject : MonoBehaviour { }

    public struct NetworkObjectReference
    {
        private NetworkObject networkObject;

        public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new() { networkObject = networkObject };

        /// <summary>
        /// True whenever an object was stored, with no lookup; Netcode's TryGet finds the object by
        /// id among spawned objects.
        /// </summary>
        public bool TryGet(out NetworkObject found) => found = networkObject;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public enum __RpcExecStage { None, Server, Client }

        public __RpcExecStage __rpc_exec_stage;

        /// <summary>The client that owns this object; the host (client 0) unless handed on.</summary>
        public ulong OwnerClientId;

        public NetworkManager NetworkManager => NetworkManager.Singleton;
        /// <summary>
        /// Compares a plain settable field; in Netcode the owner comes from the NetworkObject.
        /// </summary>
        public bool IsOwner => NetworkManager && OwnerClientId == NetworkManager.LocalClientId;

        protected FastBufferWriter __beginSendServerRpc(uint rpcMethodId, ServerRpcParams serverRpcParams, RpcDelivery rpcDelivery) => default;

        protected void __endSendServerRpc(ref FastBufferWriter bufferWriter, uint rpcMethodId, ServerRpcParams serverRpcParams, RpcDelivery rpcDelivery) =>
            NetworkManager.__rpc_func_table[rpcMethodId](this, default, default);

        protected FastBufferWriter __beginSendClientRpc(uint rpcMethodId, ClientRpcParams clientRpcParams, RpcDelivery rpcDelivery) => default;

        protected void __endSendClientRpc(ref FastBufferWriter bufferWriter, uint rpcMethodId, ClientRpcParams clientRpcParams, RpcDelivery rpcDelivery) =>
            NetworkManager.__rpc_func_table[rpcMethodId](this, default, default);
    }
}

namespace Unity.Netcode.Components
{
    public class NetworkTransform : NetworkBehaviour { }
}

namespace Unity.Netcode.Samples
{
    public class ClientNetworkTransform : Components.NetworkTransform { }
}
