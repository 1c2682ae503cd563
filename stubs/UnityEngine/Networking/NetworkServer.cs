// Part of the Unity engine stand-in (networking): the server side of UNet's high-level API (static, as in UNet).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        /// <summary>
        /// Connections are added when their Connect is handled and removed when their Disconnect
        /// is, so the list is in connect order and a position in it is not a connection's id; UNet
        /// instead keeps each connection at the index of its connectionId and may leave nulls for
        /// disconnected clients.
        /// </summary>
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        static readonly ReadOnlyCollection<NetworkConnection> s_ReadOnly = s_Connections.AsReadOnly();
        static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        static readonly List<Socket> s_Listeners = new List<Socket>();
        internal static int generation;
        internal static int nextConnectionId;

        public static bool active { get; private set; }
        public static int listenPort { get; private set; }
        public static ReadOnlyCollection<NetworkConnection> connections { get { return s_ReadOnly; } }

        // Listens on the loopback interface (IPv4, and IPv6 when the system has it).
        public static bool Listen(int serverPort)
        {
            NetworkTransport.Hook();
            CloseListeners();
            foreach (IPAddress ip in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
            {
                Socket listener = null;
                try
                {
                    // .NET sets SO_REUSEADDR on Unix, so a restart can bind the port while old connections linger.
                    listener = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    listener.Bind(new IPEndPoint(ip, serverPort));
                    listener.Listen(64);
                }
                catch (SocketException e)
                {
                    if (listener != null)
                        listener.Dispose();
                    if (ip.AddressFamily == AddressFamily.InterNetworkV6 && s_Listeners.Count > 0)
                        continue;
                    Debug.LogError("NetworkServer.Listen failed on port " + serverPort + ": " + e.Message);
                    CloseListeners();
                    return false;
                }
                s_Listeners.Add(listener);
                NetworkTransport.Accept(listener, generation);
                if (serverPort == 0)
                    serverPort = ((IPEndPoint)listener.LocalEndPoint).Port;
            }
            listenPort = serverPort;
            active = true;
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            s_Handlers[msgType] = handler;
        }

        // Stops listening and closes every connection (the clients see a Disconnect); handlers are forgotten.
        public static void Shutdown()
        {
            CloseListeners();
            NetworkTransport.CloseServerConnections();
            s_Connections.Clear();
            s_Handlers.Clear();
            active = false;
        }

        internal static void ResetState()
        {
            Shutdown();
            nextConnectionId = 0;
        }

        static void CloseListeners()
        {
            lock (NetworkTransport.gate)
            {
                generation++;
                foreach (Socket listener in s_Listeners)
                    listener.Dispose();
                s_Listeners.Clear();
            }
        }

        internal static void Added(NetworkConnection conn)
        {
            s_Connections.Add(conn);
        }

        internal static void Removed(NetworkConnection conn)
        {
            s_Connections.Remove(conn);
        }

        internal static void Invoke(short msgType, NetworkConnection conn, NetworkReader reader)
        {
            if (s_Handlers.TryGetValue(msgType, out NetworkMessageDelegate handler))
                NetworkTransport.Call(handler, msgType, conn, reader);
            else if (msgType != MsgType.Connect && msgType != MsgType.Disconnect && msgType != MsgType.Error)
                Debug.LogError("Unknown message ID " + msgType + " connId:" + conn.connectionId);
        }
    }
}
