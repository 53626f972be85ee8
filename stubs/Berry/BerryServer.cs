// Replacement for the maker's network library: the BerryServer socket client (BerryPeer, BerryClient, IBerryPeerListener, ConnectType, ConnectStatus).
//
// Wire: each message is one frame, [int32 little-endian length][that many bytes of MessageData.ToDataBytes()],
// in both directions, over one TCP connection.
// Threads: LoginServer connects on the caller's thread (at most 5 s) and queues its report; a background thread
// reads frames and queues them; Run() delivers everything queued, in order, on the caller's thread.
// Address setting: SUDOKU_SERVER = "host[:httpPort[:socketPort]]". When it is set and the code connects to
// 203.0.113.10, the setting's host is used instead, and port 8051 becomes socketPort (default 8051).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BerryServer
{
    public enum ConnectType
    {
        TCP,
        UDP
    }

    public enum ConnectStatus
    {
        Connecting,
        Connected,
        Error,
        OffLine
    }

    public interface IBerryPeerListener
    {
        // Error: the connection failed or broke; OffLine: the server closed it. Reported once per connection.
        void OnConnectStatusChange(ConnectStatus connectStatus);

        // The connection is up; client is the peer's GetClient().
        void OnFristConnect(BerryClient client);

        // One message from the server.
        void OnReceiveHandler(MessageData messageData);

        // Time sync: this stand-in has no time sync, so it is never raised.
        void OnSyncResponse(BerryClient client);
    }

    public class BerryClient
    {
        private readonly BerryPeer peer;

        internal BerryClient(BerryPeer peer)
        {
            this.peer = peer;
        }

        // Sends one framed message. Never throws on a closed or failed connection: the first failure queues
        // ConnectStatus.Error for the next Run(); after CloseServer it does nothing.
        public void SendMessage(MessageData message)
        {
            peer.Send(message);
        }
    }

    public class BerryPeer
    {
        private const string CodeServerHost = "203.0.113.10";
        private const int CodeSocketPort = 8051;
        private const int ConnectTimeoutMilliseconds = 5000;
        private const int MaxFrameBytes = 16 * 1024 * 1024;

        private enum EventKind { Connected, Message, Status }

        private struct PeerEvent
        {
            public EventKind Kind;
            public int Generation;
            public MessageData Message;
            public ConnectStatus Status;
        }

        private readonly IBerryPeerListener listener;
        private readonly string host;
        private readonly int port;
        private readonly ConnectType type;
        private readonly BerryClient client;

        private readonly object gate = new object();
        private readonly object sendGate = new object();
        private List<PeerEvent> events = new List<PeerEvent>();
        private TcpClient tcp;
        private NetworkStream stream;
        private int generation;       // changes on LoginServer and CloseServer; older events are dropped
        private bool downReported;    // Error or OffLine already queued for the current connection
        private bool closed;          // CloseServer was called (and no LoginServer since)

        public BerryPeer(IBerryPeerListener listener, string host, int port, ConnectType type)
        {
            this.listener = listener;
            this.host = host;
            this.port = port;
            this.type = type;
            client = new BerryClient(this);
        }

        public BerryClient GetClient()
        {
            return client;
        }

        public void LoginServer()
        {
            int gen;
            lock (gate)
            {
                generation++;
                gen = generation;
                closed = false;
                downReported = false;
                events.Clear();
            }
            DropConnection();

            TcpClient connection = null;
            try
            {
                if (type != ConnectType.TCP)
                    throw new NotSupportedException("only TCP is supported");
                string targetHost = host;
                int targetPort = port;
                string setting = Environment.GetEnvironmentVariable("SUDOKU_SERVER");
                if (!string.IsNullOrWhiteSpace(setting) && host == CodeServerHost)
                {
                    string[] parts = setting.Trim().Split(':');
                    targetHost = parts[0];
                    if (port == CodeSocketPort)
                        targetPort = parts.Length > 2 && parts[2].Length > 0 ? int.Parse(parts[2]) : CodeSocketPort;
                }
                connection = new TcpClient();
                connection.NoDelay = true;
                Task connecting = connection.ConnectAsync(targetHost, targetPort);
                connecting.ContinueWith(t => { Exception ignored = t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
                if (!connecting.Wait(ConnectTimeoutMilliseconds))
                    throw new TimeoutException("connect timed out");
            }
            catch (Exception)
            {
                if (connection != null)
                    connection.Dispose();
                ReportDown(gen, ConnectStatus.Error);
                return;
            }

            NetworkStream connectionStream = connection.GetStream();
            lock (gate)
            {
                if (gen != generation)
                {
                    connection.Dispose();
                    return;
                }
                tcp = connection;
                stream = connectionStream;
                events.Add(new PeerEvent { Kind = EventKind.Connected, Generation = gen });
            }
            Thread reader = new Thread(() => ReadLoop(connection, connectionStream, gen));
            reader.IsBackground = true;
            reader.Name = "BerryPeer reader";
            reader.Start();
        }

        // Delivers, on the caller's thread and in arrival order, everything queued since the last call.
        public void Run()
        {
            List<PeerEvent> batch;
            lock (gate)
            {
                if (events.Count == 0)
                    return;
                batch = events;
                events = new List<PeerEvent>();
            }

            int next = 0;
            try
            {
                while (next < batch.Count)
                {
                    PeerEvent e = batch[next++];
                    lock (gate)
                    {
                        if (e.Generation != generation)
                            continue;
                    }
                    switch (e.Kind)
                    {
                        case EventKind.Connected: listener.OnFristConnect(client); break;
                        case EventKind.Message: listener.OnReceiveHandler(e.Message); break;
                        case EventKind.Status: listener.OnConnectStatusChange(e.Status); break;
                    }
                }
            }
            finally
            {
                // A callback threw: keep what it did not reach for the next Run().
                if (next < batch.Count)
                {
                    lock (gate)
                    {
                        batch.RemoveRange(0, next);
                        events.InsertRange(0, batch);
                    }
                }
            }
        }

        // Closes quietly: no callback is delivered after this.
        public void CloseServer()
        {
            lock (gate)
            {
                closed = true;
                generation++;
                events.Clear();
            }
            DropConnection();
        }

        internal void Send(MessageData message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            byte[] payload = message.ToDataBytes();
            NetworkStream target;
            int gen;
            lock (gate)
            {
                if (closed || downReported)
                    return;
                target = stream;
                gen = generation;
            }
            if (target == null)
            {
                ReportDown(gen, ConnectStatus.Error);
                return;
            }
            byte[] frame = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, payload.Length);
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            try
            {
                lock (sendGate)
                    target.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                ReportDown(gen, ConnectStatus.Error);
            }
        }

        private void ReadLoop(TcpClient connection, NetworkStream source, int gen)
        {
            byte[] header = new byte[4];
            try
            {
                while (true)
                {
                    if (source.ReadAtLeast(header, header.Length, throwOnEndOfStream: false) < header.Length)
                    {
                        ReportDown(gen, ConnectStatus.OffLine);
                        return;
                    }
                    int size = BinaryPrimitives.ReadInt32LittleEndian(header);
                    if (size < 0 || size > MaxFrameBytes)
                    {
                        ReportDown(gen, ConnectStatus.Error);
                        return;
                    }
                    byte[] body = new byte[size];
                    if (source.ReadAtLeast(body, body.Length, throwOnEndOfStream: false) < body.Length)
                    {
                        ReportDown(gen, ConnectStatus.OffLine);
                        return;
                    }
                    MessageData message = MessageData.CreateMessage(body);
                    lock (gate)
                    {
                        if (gen != generation || downReported)
                            return;
                        events.Add(new PeerEvent { Kind = EventKind.Message, Generation = gen, Message = message });
                    }
                }
            }
            catch (Exception)
            {
                ReportDown(gen, ConnectStatus.Error);
            }
        }

        // Queues Error or OffLine once for the connection gen (nothing if it is no longer current), then drops it.
        private void ReportDown(int gen, ConnectStatus status)
        {
            lock (gate)
            {
                if (closed || gen != generation || downReported)
                    return;
                downReported = true;
                events.Add(new PeerEvent { Kind = EventKind.Status, Generation = gen, Status = status });
            }
            DropConnection(gen);
        }

        // Closes the socket of connection gen (any connection when gen is -1) without reporting anything.
        private void DropConnection(int gen = -1)
        {
            TcpClient old;
            lock (gate)
            {
                if (gen != -1 && gen != generation)
                    return;
                old = tcp;
                tcp = null;
                stream = null;
            }
            if (old == null)
                return;
            try
            {
                old.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
