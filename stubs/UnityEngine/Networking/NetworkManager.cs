// Part of the Unity engine stand-in (networking): UNet's NetworkManager (no Awake/Start/Update: subclasses declare their own).
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public NetworkClient client;

        public bool StartServer()
        {
            if (!NetworkServer.Listen(networkPort))
            {
                Debug.LogError("StartServer listen failed.");
                return false;
            }
            return true;
        }

        public void StopServer()
        {
            if (!NetworkServer.active)
                return;
            NetworkServer.Shutdown();
        }

        /// <summary>
        /// Unlike Unity, which also registers the manager's client message handlers and calls
        /// OnStartClient, this stub only creates, owns and connects the client.
        /// </summary>
        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            client.owner = this;
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public void StopClient()
        {
            if (client != null)
            {
                client.Disconnect();
                client.Shutdown();
                client = null;
            }
        }

        // Called when this manager's client fails to connect (NetworkError.Timeout, DNSFailure).
        public virtual void OnClientError(NetworkConnection conn, int errorCode)
        {
        }
    }
}
