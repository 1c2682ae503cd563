// Part of the Unity engine stand-in (networking): TCP on loopback. Socket threads only queue; the frame loop
// (EngineLoop.BeforeFrame) hands connects, messages and losses to the handlers on the main thread.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class NetworkTransport
    {
        const int MaxFrame = 16 * 1024 * 1024;
        const int SettleMilliseconds = 2000;
        const double ConnectReportDelay = 1.0;   // UNet reports a failed connect only after a timeout
        const double ConnectGiveUp = 10.0;

        // Connect/Disconnect events have no body; a message's body is [short msgType][payload].
        struct Event
        {
            public NetworkConnection conn;
            public short msgType;
            public byte[] body;
            public bool local;
        }

        internal static readonly object gate = new object();
        static List<Event> queue = new List<Event>();
        static readonly List<NetworkConnection> links = new List<NetworkConnection>();    // this process's open sockets
        static readonly List<NetworkConnection> attempts = new List<NetworkConnection>(); // clients' connects not yet handled
        static bool hooked;

        internal static void Hook()
        {
            if (hooked)
                return;
            hooked = true;
            EngineLoop.BeforeFrame += Pump;
            EngineLoop.OnReset += ResetAll;
        }

        static void StartThread(string name, ThreadStart body)
        {
            Thread thread = new Thread(body);
            thread.IsBackground = true;
            thread.Name = name;
            thread.Start();
        }

        static void Kill(Socket socket)
        {
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            socket.Dispose();
        }

        // ---- socket threads ----

        internal static NetworkConnection Connect(NetworkClient client, string host, int port)
        {
            NetworkConnection c = new NetworkConnection();
            c.client = client;
            c.address = host;
            c.port = port;
            c.connectionId = 1;
            c.reportAt = Time.timeExact + ConnectReportDelay;
            lock (gate)
                attempts.Add(c);
            StartThread("connect " + host + ":" + port, () => ConnectThread(c, host));
            return c;
        }

        static void ConnectThread(NetworkConnection c, string host)
        {
            IPAddress[] addresses = null;
            try
            {
                if (!string.IsNullOrEmpty(host))
                    addresses = Dns.GetHostAddresses(host);
            }
            catch (Exception)
            {
            }
            lock (gate)
            {
                c.resolved = true;
                c.loopback = addresses != null && addresses.Length > 0 && Array.TrueForAll(addresses, IPAddress.IsLoopback);
                if (addresses == null || addresses.Length == 0)
                {
                    c.error = NetworkError.DNSFailure;
                    c.state = 2;
                }
                Monitor.PulseAll(gate);
            }
            if (c.state == 2)
                return;
            foreach (AddressFamily family in new[] { AddressFamily.InterNetwork, AddressFamily.InterNetworkV6 })
            {
                foreach (IPAddress ip in addresses)
                {
                    if (ip.AddressFamily != family)
                        continue;
                    Socket socket = null;
                    try
                    {
                        socket = new Socket(family, SocketType.Stream, ProtocolType.Tcp);
                        lock (gate)
                        {
                            if (c.closing)
                            {
                                socket.Dispose();
                                return;
                            }
                            c.socket = socket;
                        }
                        socket.Connect(new IPEndPoint(ip, c.port));
                    }
                    catch (Exception)
                    {
                        if (socket != null)
                            socket.Dispose();
                        continue;
                    }
                    Established(c, socket);
                    return;
                }
            }
            lock (gate)
            {
                c.error = NetworkError.Timeout;
                c.state = 2;
                Monitor.PulseAll(gate);
            }
        }

        internal static void Accept(Socket listener, int generation)
        {
            StartThread("accept", () =>
            {
                while (true)
                {
                    Socket socket;
                    try
                    {
                        socket = listener.Accept();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    NetworkConnection c = new NetworkConnection();
                    c.serverGeneration = generation;
                    c.connectionId = Interlocked.Increment(ref NetworkServer.nextConnectionId);
                    Established(c, socket);
                }
            });
        }

        static void Established(NetworkConnection c, Socket socket)
        {
            lock (gate)
            {
                try
                {
                    if (c.closing || (c.client == null && c.serverGeneration != NetworkServer.generation))
                        throw new ObjectDisposedException("connection");
                    socket.NoDelay = true;
                    c.localEnd = socket.LocalEndPoint.ToString();
                    c.remoteEnd = socket.RemoteEndPoint.ToString();
                    if (c.client == null)
                        c.address = ((IPEndPoint)socket.RemoteEndPoint).Address.ToString();
                }
                catch (Exception)
                {
                    Kill(socket);
                    return;
                }
                c.socket = socket;
                c.state = 1;
                links.Add(c);
                queue.Add(new Event { conn = c, msgType = MsgType.Connect });
                Monitor.PulseAll(gate);
            }
            StartThread("read " + c.localEnd, () => ReadThread(c, socket));
        }

        // Frames: [int length of what follows][short msgType][payload], little-endian.
        static void ReadThread(NetworkConnection c, Socket socket)
        {
            byte[] head = new byte[4];
            try
            {
                while (ReadFull(socket, head, 4))
                {
                    int length = BinaryPrimitives.ReadInt32LittleEndian(head);
                    if (length < 2 || length > MaxFrame)
                        break;
                    byte[] body = new byte[length];
                    if (!ReadFull(socket, body, length))
                        break;
                    lock (gate)
                    {
                        if (!c.closing)
                            queue.Add(new Event { conn = c, msgType = BinaryPrimitives.ReadInt16LittleEndian(body), body = body });
                        c.queued += 4 + length;
                        Monitor.PulseAll(gate);
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (gate)
            {
                if (!c.closing)
                    queue.Add(new Event { conn = c, msgType = MsgType.Disconnect });
                c.readerDone = true;
                links.Remove(c);
                Monitor.PulseAll(gate);
            }
            Kill(socket);
        }

        static bool ReadFull(Socket socket, byte[] buffer, int count)
        {
            int got = 0;
            while (got < count)
            {
                int n = socket.Receive(buffer, got, count - got, SocketFlags.None);
                if (n <= 0)
                    return false;
                got += n;
            }
            return true;
        }

        // ---- main thread ----

        internal static bool Send(NetworkConnection c, short msgType, MessageBase msg)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write(0);
            writer.Write(msgType);
            msg.Serialize(writer);
            byte[] frame = writer.ToArray();
            // The header here is a four-byte length that counts the two-byte msgType as well as
            // the payload; UNet's is a two-byte size of the payload alone, so these frames only
            // match the ReadThread framing in this stub.
            BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
            try
            {
                c.socket.Send(frame);
            }
            catch (Exception)
            {
                return false;   // the reader thread reports the loss
            }
            c.sent += frame.Length;
            return true;
        }

        // Closes c from this side. An open connection is shut down gracefully (the peer reads what was sent, then
        // the end); notify queues the server's own Disconnect event for the next frame.
        internal static void Close(NetworkConnection c, bool notify, bool hard)
        {
            lock (gate)
            {
                if (c.closing)
                    return;
                c.closing = true;
                attempts.Remove(c);
                if (notify && c.open)
                    queue.Add(new Event { conn = c, msgType = MsgType.Disconnect, local = true });
                Socket socket = c.socket;
                if (socket == null)
                    return;
                if (hard || c.state != 1)
                {
                    Kill(socket);
                    return;
                }
                try
                {
                    socket.Shutdown(SocketShutdown.Send);
                    Task.Delay(5000).ContinueWith(t => Kill(socket));   // in case the peer never closes its side
                }
                catch (Exception)
                {
                    Kill(socket);
                }
            }
        }

        internal static void CloseServerConnections()
        {
            lock (gate)
            {
                foreach (NetworkConnection c in links.ToArray())
                    if (c.client == null)
                        Close(c, false, false);
            }
        }

        static NetworkConnection FindPeer(NetworkConnection c)
        {
            if (c.peer == null && c.localEnd != null)
            {
                foreach (NetworkConnection p in links)
                    if (p != c && p.localEnd == c.remoteEnd && p.remoteEnd == c.localEnd)
                        c.peer = p;
            }
            return c.peer;
        }

        // True when nothing between two ends in this process is still on its way: connects to this process's
        // server, sent bytes and closes have reached the other end's queue (called under the lock).
        static bool Settled(bool giveUp)
        {
            bool settled = true;
            foreach (NetworkConnection c in attempts)
            {
                bool own = NetworkServer.active && c.port == NetworkServer.listenPort;
                bool due = Time.timeExact + EngineLoop.TimeEpsilon >= c.reportAt && (!c.resolved || c.loopback);
                bool blocked = c.state == 0 ? own || due : c.state == 1 && own && !c.readerDone && FindPeer(c) == null;
                if (blocked && !c.gaveUp)
                {
                    settled = false;
                    c.gaveUp = giveUp;
                }
            }
            foreach (NetworkConnection c in links)
            {
                if (c.sent == c.waited && (!c.closing || c.closeWaited))
                    continue;
                NetworkConnection p = FindPeer(c);
                if (p != null && !p.readerDone && (c.closing || (!p.closing && p.queued < c.sent)))
                    settled = false;
            }
            return settled;
        }

        static void Pump()
        {
            List<Event> batch;
            List<NetworkConnection> failed = new List<NetworkConnection>();
            lock (gate)
            {
                // Unlike a real network, where delivery time is not tied to frames, each frame
                // blocks the main thread for up to SettleMilliseconds until in-process sends,
                // closes and loopback connects have reached the other end's queue, so they are
                // handled in the next frame.
                Stopwatch clock = Stopwatch.StartNew();
                while (!Settled(false))
                {
                    int left = SettleMilliseconds - (int)clock.ElapsedMilliseconds;
                    if (left <= 0)
                    {
                        Settled(true);
                        break;
                    }
                    Monitor.Wait(gate, Math.Min(left, 50));
                }
                foreach (NetworkConnection c in links)
                {
                    c.waited = c.sent;
                    c.closeWaited = c.closing;
                }
                batch = queue;
                queue = new List<Event>();
                double now = Time.timeExact + EngineLoop.TimeEpsilon;
                foreach (NetworkConnection c in attempts.ToArray())
                {
                    if (c.state == 0 && now >= c.reportAt - ConnectReportDelay + ConnectGiveUp)
                    {
                        c.error = NetworkError.Timeout;
                        c.state = 2;
                    }
                    if (c.state == 2 && now >= c.reportAt)
                    {
                        Close(c, false, true);
                        failed.Add(c);
                    }
                }
            }
            foreach (Event e in batch)
                Dispatch(e);
            foreach (NetworkConnection c in failed)
                ReportFailure(c);
        }

        static NetworkReader Empty()
        {
            return new NetworkReader(new byte[0]);
        }

        static void Dispatch(Event e)
        {
            NetworkConnection c = e.conn;
            NetworkClient client = c.client;
            if (client == null ? c.serverGeneration != NetworkServer.generation : client.connection != c)
                return;
            if (e.body == null && e.msgType == MsgType.Connect)
            {
                if (c.closing)
                    return;
                c.open = true;
                if (client != null)
                {
                    lock (gate)
                        attempts.Remove(c);
                    client.connected = true;
                    client.Invoke(MsgType.Connect, c, Empty());
                }
                else
                {
                    NetworkServer.Added(c);
                    NetworkServer.Invoke(MsgType.Connect, c, Empty());
                }
            }
            else if (e.body == null)
            {
                if (!c.open || (c.closing && !e.local))
                    return;
                c.open = false;
                if (client != null)
                {
                    client.connected = false;
                    client.Invoke(MsgType.Disconnect, c, Empty());
                }
                else
                {
                    NetworkServer.Removed(c);
                    NetworkServer.Invoke(MsgType.Disconnect, c, Empty());
                }
            }
            else if (c.open && !c.closing)
            {
                NetworkReader reader = new NetworkReader(e.body, 2);
                if (client != null)
                    client.Invoke(e.msgType, c, reader);
                else
                    NetworkServer.Invoke(e.msgType, c, reader);
            }
        }

        // A failed connect: OnClientError on the owning NetworkManager, then the Error and Disconnect handlers.
        static void ReportFailure(NetworkConnection c)
        {
            NetworkClient client = c.client;
            if (client.connection != c)
                return;
            client.connected = false;
            if (client.owner != null)
            {
                try
                {
                    client.owner.OnClientError(c, (int)c.error);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            NetworkWriter writer = new NetworkWriter();
            writer.Write((ushort)c.error);
            client.Invoke(MsgType.Error, c, new NetworkReader(writer.ToArray()));
            client.Invoke(MsgType.Disconnect, c, Empty());
        }

        internal static void Call(NetworkMessageDelegate handler, short msgType, NetworkConnection conn, NetworkReader reader)
        {
            NetworkMessage msg = new NetworkMessage();
            msg.msgType = msgType;
            msg.conn = conn;
            msg.reader = reader;
            try
            {
                handler(msg);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        // EngineLoop.Reset: every socket and listener closed, the server and the clients forgotten.
        static void ResetAll()
        {
            lock (gate)
            {
                foreach (NetworkConnection c in links.ToArray())
                    Close(c, false, true);
                foreach (NetworkConnection c in attempts.ToArray())
                    Close(c, false, true);
                links.Clear();
                attempts.Clear();
                queue.Clear();
            }
            NetworkServer.ResetState();
            foreach (NetworkClient client in NetworkClient.all.ToArray())
                client.Shutdown();
            NetworkClient.all.Clear();
        }
    }
}
