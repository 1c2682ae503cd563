// Part of the Unity engine stand-in (networking): the client side of UNet's high-level API.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        internal static readonly List<NetworkClient> all = new List<NetworkClient>();

        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal NetworkManager owner;
        internal bool connected;
        NetworkConnection m_Connection;

        public NetworkClient()
        {
            NetworkTransport.Hook();
            all.Add(this);
        }

        public NetworkConnection connection { get { return m_Connection; } }
        public bool isConnected { get { return connected; } }

        // Starts connecting (a connection in progress is dropped). The outcome arrives as MsgType.Connect, or, no
        // sooner than a second of game time later, as OnClientError + MsgType.Error + MsgType.Disconnect.
        public void Connect(string serverIp, int serverPort)
        {
            Disconnect();
            if (!all.Contains(this))
                all.Add(this);
            m_Connection = NetworkTransport.Connect(this, serverIp, serverPort);
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (m_Connection == null)
            {
                Debug.LogError("NetworkClient Send with no connection");
                return false;
            }
            if (!connected)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            return m_Connection.Send(msgType, msg);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        // Closes the connection; this client's own Disconnect handler is not called.
        public void Disconnect()
        {
            connected = false;
            if (m_Connection != null)
            {
                NetworkTransport.Close(m_Connection, false, false);
                m_Connection = null;
            }
        }

        public void Shutdown()
        {
            Disconnect();
            all.Remove(this);
        }

        internal void Invoke(short msgType, NetworkConnection conn, NetworkReader reader)
        {
            if (handlers.TryGetValue(msgType, out NetworkMessageDelegate handler))
                NetworkTransport.Call(handler, msgType, conn, reader);
            else if (msgType != MsgType.Connect && msgType != MsgType.Disconnect && msgType != MsgType.Error)
                Debug.LogError("Unknown message ID " + msgType + " connId:" + conn.connectionId);
        }
    }
}
