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

            // Runs until stdin closes or Ctrl+C; "mail <uid> <gold> <title> <text>" sends a mail (gold 0 is a notice).
            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            Thread input = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    string[] words = line.Split(' ', 5, StringSplitOptions.RemoveEmptyEntries);
                    int uid, gold;
                    if (words.Length == 5 && words[0] == "mail" && int.TryParse(words[1], out uid) && int.TryParse(words[2], out gold))
                        server.SendMail(uid, words[3], words[4], gold);
                    else if (words.Length > 0)
                        Console.WriteLine("usage: mail <uid> <gold> <title> <text>");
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
