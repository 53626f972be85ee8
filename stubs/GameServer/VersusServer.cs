// Stand-in for the game server's versus socket server: frames of [int32 LE length][MessageData.ToDataBytes()];
// op 1 (the nickname) is read and not used, op 2 searches, op 3 starts a match (seed + both players), op 11 a bot match after BotDelay,
// ops 5/7/8 are relayed to the opponent, op 10 ends a match after MatchTime.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class VersusServer
    {
        class Conn
        {
            public TcpClient Tcp;
            public NetworkStream Stream;
            public readonly object SendLock = new object();
            public PlayerInfo Player;
            public double SearchSince = -1; // seconds on the server clock; -1 = not searching
            public Match Match;
        }

        class Match
        {
            public Conn A, B;
            public double Started;
            public Conn Other(Conn c) { return c == A ? B : A; }
        }

        const int MaxFrameBytes = 1 << 20;

        readonly object gate = new object();
        readonly List<Conn> conns = new List<Conn>();
        readonly List<Match> matches = new List<Match>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        readonly Random seeds = new Random(8051); // match seeds: the same sequence on every run
        TcpListener listener;
        Thread acceptThread, timerThread;
        volatile bool running;

        public int Port { get; private set; }
        public double BotDelay { get; set; } = 5;
        public double MatchTime { get; set; } = 1800;

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "Versus accept" };
            acceptThread.Start();
            timerThread = new Thread(TimerLoop) { IsBackground = true, Name = "Versus timer" };
            timerThread.Start();
        }

        public void Stop()
        {
            if (!running)
                return;
            running = false;
            try { listener.Stop(); } catch (Exception) { }
            List<Conn> all;
            lock (gate)
            {
                all = conns.ToList();
                conns.Clear();
                matches.Clear();
            }
            foreach (Conn c in all)
                Close(c);
            acceptThread.Join(2000);
            timerThread.Join(2000);
        }

        double Now { get { return clock.Elapsed.TotalSeconds; } }

        void AcceptLoop()
        {
            while (running)
            {
                TcpClient tcp;
                try
                {
                    tcp = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                tcp.NoDelay = true;
                Conn conn = new Conn { Tcp = tcp, Stream = tcp.GetStream() };
                lock (gate)
                    conns.Add(conn);
                new Thread(() => ReadLoop(conn)) { IsBackground = true, Name = "Versus client" }.Start();
            }
        }

        void ReadLoop(Conn conn)
        {
            byte[] header = new byte[4];
            try
            {
                while (running)
                {
                    if (conn.Stream.ReadAtLeast(header, header.Length, throwOnEndOfStream: false) < header.Length)
                        break;
                    int size = BinaryPrimitives.ReadInt32LittleEndian(header);
                    if (size < 1 || size > MaxFrameBytes)
                        break;
                    byte[] body = new byte[size];
                    if (conn.Stream.ReadAtLeast(body, body.Length, throwOnEndOfStream: false) < body.Length)
                        break;
                    Handle(conn, body);
                }
            }
            catch (Exception)
            {
            }
            Drop(conn);
        }

        void Handle(Conn conn, byte[] body)
        {
            MessageData md = MessageData.CreateMessage(body);
            List<KeyValuePair<Conn, byte[]>> outgoing = new List<KeyValuePair<Conn, byte[]>>();
            byte op = md.GetOperationCode();
            if (op == 2)
            {
                PlayerInfo player = new PlayerInfo();
                try
                {
                    md.Pakcet2Object(player);
                }
                catch (Exception)
                {
                    return;
                }
                lock (gate)
                {
                    EndMatch(conn.Match);
                    conn.Player = player;
                    conn.SearchSince = Now;
                    Pair(outgoing);
                }
            }
            else
            {
                lock (gate)
                {
                    if ((op == 5 || op == 7 || op == 8) && conn.Match != null)
                    {
                        outgoing.Add(new KeyValuePair<Conn, byte[]>(conn.Match.Other(conn), body));
                        if (op != 5)
                            EndMatch(conn.Match);
                    }
                }
            }
            Send(outgoing);
        }

        // Matches searching clients two by two, oldest search first (never a uid with itself).
        void Pair(List<KeyValuePair<Conn, byte[]>> outgoing)
        {
            List<Conn> searching = conns.Where(c => c.SearchSince >= 0).OrderBy(c => c.SearchSince).ToList();
            while (searching.Count >= 2)
            {
                Conn a = searching[0];
                Conn b = searching.FirstOrDefault(c => c != a && c.Player.playerID != a.Player.playerID);
                if (b == null)
                    return;
                searching.Remove(a);
                searching.Remove(b);
                a.SearchSince = b.SearchSince = -1;
                Match m = new Match { A = a, B = b, Started = Now };
                a.Match = b.Match = m;
                matches.Add(m);
                MessageData start = new MessageData();
                start.SetOperationCode(3);
                start.AddInt(seeds.Next(1, 1000000));
                start.AddObject(new List<PlayerInfo> { a.Player, b.Player });
                byte[] bytes = start.ToDataBytes();
                outgoing.Add(new KeyValuePair<Conn, byte[]>(a, bytes));
                outgoing.Add(new KeyValuePair<Conn, byte[]>(b, bytes));
            }
        }

        void EndMatch(Match m)
        {
            if (m == null)
                return;
            matches.Remove(m);
            m.A.Match = null;
            m.B.Match = null;
        }

        void TimerLoop()
        {
            while (running)
            {
                Thread.Sleep(50);
                List<KeyValuePair<Conn, byte[]>> outgoing = new List<KeyValuePair<Conn, byte[]>>();
                lock (gate)
                {
                    double now = Now;
                    foreach (Conn c in conns.Where(c => c.SearchSince >= 0 && now - c.SearchSince >= BotDelay))
                    {
                        c.SearchSince = -1;
                        outgoing.Add(new KeyValuePair<Conn, byte[]>(c, Op(11)));
                    }
                    foreach (Match m in matches.Where(m => now - m.Started >= MatchTime).ToList())
                    {
                        EndMatch(m);
                        outgoing.Add(new KeyValuePair<Conn, byte[]>(m.A, Op(10)));
                        outgoing.Add(new KeyValuePair<Conn, byte[]>(m.B, Op(10)));
                    }
                }
                Send(outgoing);
            }
        }

        static byte[] Op(byte code)
        {
            MessageData md = new MessageData();
            md.SetOperationCode(code);
            return md.ToDataBytes();
        }

        void Send(List<KeyValuePair<Conn, byte[]>> outgoing)
        {
            foreach (KeyValuePair<Conn, byte[]> item in outgoing)
            {
                byte[] frame = new byte[4 + item.Value.Length];
                BinaryPrimitives.WriteInt32LittleEndian(frame, item.Value.Length);
                Buffer.BlockCopy(item.Value, 0, frame, 4, item.Value.Length);
                try
                {
                    lock (item.Key.SendLock)
                        item.Key.Stream.Write(frame, 0, frame.Length);
                }
                catch (Exception)
                {
                    Drop(item.Key);
                }
            }
        }

        // A disconnect ends the client's search or match without telling anyone.
        void Drop(Conn conn)
        {
            lock (gate)
            {
                conns.Remove(conn);
                conn.SearchSince = -1;
                EndMatch(conn.Match);
            }
            Close(conn);
        }

        static void Close(Conn conn)
        {
            try { conn.Tcp.Dispose(); } catch (Exception) { }
        }
    }
}
