// Stand-in for UNet (UnityEngine.Networking), not UNet: one process is the server and the local
// client. No game server can be had here, so a client only records where it would connect.
using System;
using System.Linq;

namespace UnityEngine.Networking
{
    public class SyncVarAttribute : Attribute { public string hook; }
    public class CommandAttribute : Attribute { }
    public class ClientRpcAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer { get { return NetworkServer.active; } }
        public bool isLocalPlayer { get; internal set; }
    }

    public class NetworkStartPosition : MonoBehaviour { }

    public static class NetworkServer
    {
        public static bool active;

        // Objects are already in the one scene that server and clients share.
        public static void Spawn(GameObject obj) { }
    }

    public static class NetworkClient
    {
        public static bool active;
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public int numPlayers;
        public GameObject playerPrefab;

        void Awake() { singleton = this; }

        public void StartServer() { NetworkServer.active = true; }

        // Server and local client: the local player spawns at the start positions in turn.
        public void StartHost()
        {
            StartServer();
            NetworkClient.active = true;
            numPlayers++;
            var starts = FindObjectsOfType<NetworkStartPosition>();
            var start = starts[(numPlayers - 1) % starts.Length].transform;
            var player = Instantiate(playerPrefab, start.position, start.rotation);
            foreach (var b in player.components.OfType<NetworkBehaviour>()) b.isLocalPlayer = true;
        }

        public void StartClient()
        {
            NetworkClient.active = true;
            Debug.Log("client: connecting to " + networkAddress + ":" + networkPort);
        }
    }
}
