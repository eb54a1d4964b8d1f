// Stand-in for Mirror (networking) with the Ignorance transport, as one process: without Mirror's code weaving,
// a [Command] or [ClientRpc] method runs where it is called, as in Mirror's host mode. Nothing goes over a network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public class SyncVarAttribute : Attribute { }
    public class CommandAttribute : Attribute { }
    public class ClientRpcAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
        public bool isServer => NetworkServer.active;
        public virtual void OnStartClient() { }
    }

    public class NetworkIdentity : Component
    {
        public uint netId { get; internal set; }
    }

    public class NetworkAnimator : Behaviour { }

    public static class NetworkTime
    {
        public static double rtt => 0;
    }

    public static class NetworkServer
    {
        public static bool active;
        public static Dictionary<int, GameObject> connections = new Dictionary<int, GameObject>();
        static uint lastNetId;

        internal static void reset() { active = false; connections.Clear(); lastNetId = 0; }

        public static void Spawn(GameObject obj)
        {
            var identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null) identity.netId = ++lastNetId;
        }

        public static void Destroy(GameObject obj) => UnityEngine.Object.Destroy(obj);
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public GameObject playerPrefab;

        public void StartServer()
        {
            NetworkServer.active = true;
            var transport = GetComponent<IgnoranceThreaded>();
            Debug.Log("Server listening on " + transport.ServerBindAddress + ":" + transport.CommunicationPort);
        }

        public void StartClient()
        {
            Debug.Log("Client connecting to " + networkAddress + ":" + GetComponent<IgnoranceThreaded>().CommunicationPort);
            spawnPlayer(true, playerPrefab.transform.position);
        }

        // A client's connection and its player: the local one, or another client's.
        public GameObject spawnPlayer(bool local, Vector3 position)
        {
            var player = Instantiate(playerPrefab, position, playerPrefab.transform.rotation);
            NetworkServer.Spawn(player);
            NetworkServer.connections[NetworkServer.connections.Count] = player;
            foreach (var b in player.GetComponentsInChildren<NetworkBehaviour>(true)) b.isLocalPlayer = local;
            foreach (var b in player.GetComponentsInChildren<NetworkBehaviour>(true)) b.OnStartClient();
            return player;
        }
    }

    public class IgnoranceThreaded : MonoBehaviour
    {
        public ushort CommunicationPort = 7777;
        public string ServerBindAddress = "127.0.0.1";
    }
}
