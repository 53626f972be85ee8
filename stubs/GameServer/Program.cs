// Stand-in for the game server and the WeChat API, as a console program: GameServer [httpPort] [socketPort] [botDelay] [matchTime].
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            SudokuServer server = new SudokuServer();
            if (args.Length > 2)
                server.BotDelay = double.Parse(args[2], CultureInfo.InvariantCulture);
            if (args.Length > 3)
                server.MatchTime = double.Parse(args[3], CultureInfo.InvariantCulture);
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? int.Parse(args[1]) : 8051);
            Console.WriteLine("http " + server.HttpPort + " socket " + server.SocketPort);

            // Runs until stdin closes or Ctrl+C.
            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            Thread input = new Thread(() =>
            {
                while (Console.In.ReadLine() != null)
                {
                }
                done.Set();
            });
            input.IsBackground = true;
            input.Start();
            done.Wait();
            server.Stop();
            return 0;
        }
    }
}
