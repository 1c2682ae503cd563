// Part of the Unity engine stand-in (networking): one TCP connection, a client's to its server or one the server accepted.
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public bool isReady;

        // Owned by the transport (NetworkTransport.cs); fields the socket threads touch are guarded by its lock.
        internal NetworkClient client;      // null for a connection the server accepted
        internal int serverGeneration;
        internal Socket socket;
        internal bool open;                 // its Connect was handled and its loss not yet (main thread)
        internal bool closing;              // closed by this side
        internal volatile bool readerDone;  // the reader thread has queued all it will queue
        internal string localEnd, remoteEnd;
        internal long sent, queued, waited;
        internal bool closeWaited;
        internal NetworkConnection peer;    // the other end, when it belongs to this process
        // A client's connect in progress.
        internal int state;                 // 0 connecting, 1 connected, 2 failed
        internal NetworkError error;
        internal int port;
        internal double reportAt;
        internal bool resolved, loopback, gaveUp;

        public bool isConnected { get { return open && !closing; } }

        // Frames the message ([int length][short msgType][payload]) and writes it; false if the connection is down.
        public bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected)
                return false;
            return NetworkTransport.Send(this, msgType, msg);
        }

        // Closes the connection; on the server its Disconnect handler runs in the next frame.
        public void Disconnect()
        {
            NetworkTransport.Close(this, client == null, false);
            if (client != null && client.connection == this)
                client.connected = false;
        }

        public override string ToString()
        {
            return "connectionId: " + connectionId + " isReady: " + isReady + " address: " + address;
        }
    }
}
