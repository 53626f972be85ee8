using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Xunit;

/// <summary>
/// The server stand-in, started in the test process on free ports.
/// </summary>
public sealed class TestServer : IDisposable
{
    public readonly SudokuServer Server = new SudokuServer();

    public TestServer()
    {
        Server.Start(0, 0);
    }

    /// <summary>The address setting that points the game at this server.</summary>
    public string Address => "127.0.0.1:" + Server.HttpPort + ":" + Server.SocketPort;

    /// <summary>Another phone's request, as the game sends it; the reply as a message.</summary>
    public MessageData Post(string key, params object[] fields)
    {
        var md = new MessageData();
        foreach (object f in fields)
        {
            if (f is int i) md.AddInt(i); else md.AddString((string)f);
        }
        using var http = new HttpClient();
        string url = "http://127.0.0.1:" + Server.HttpPort + "/VersuServer/num/" + key + ".action";
        HttpResponseMessage reply = http.PostAsync(url, new ByteArrayContent(md.ToDataBytes())).Result.EnsureSuccessStatusCode();
        return MessageData.CreateMessage(reply.Content.ReadAsByteArrayAsync().Result);
    }

    /// <summary>Another phone logs in with that device id; returns its uid.</summary>
    public int Login(string device)
    {
        var user = new UserInfo();
        Post("login", device).Pakcet2Object(user);
        return user.uid;
    }

    public void Dispose()
    {
        Server.Stop();
    }
}

/// <summary>
/// The game as a user runs it: the Player host in its own process, driven through its commands.
/// Each player has its own data folder and device id unless a test passes them.
/// </summary>
public sealed class Player : IDisposable
{
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(120);
    readonly Process process;
    readonly StringBuilder output = new StringBuilder(), log = new StringBuilder();
    readonly object gate = new object();
    bool exited;
    public readonly string DataFolder;

    public Player(string serverAddress, string device = null, string dataFolder = null, string weChat = null)
    {
        DataFolder = dataFolder ?? NewFolder();
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardInputEncoding = new UTF8Encoding(false),
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["SUDOKU_SERVER"] = serverAddress;
        start.Environment["SUDOKU_DATA"] = DataFolder;
        start.Environment["SUDOKU_DEVICE"] = device ?? "device-" + Guid.NewGuid().ToString("N");
        if (weChat != null)
            start.Environment["SUDOKU_WECHAT"] = weChat;
        process = Process.Start(start);
        process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
        process.BeginErrorReadLine();
        new Thread(ReadOutput) { IsBackground = true }.Start();
        Reply();
    }

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "sudoku-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A data folder whose save file holds these user-mate keys and values, and no user.</summary>
    public static string SavedData(params string[] keyValues)
    {
        var config = new GameConfig();
        for (int i = 0; i < keyValues.Length; i += 2)
            config.userMateList.Add(new UserMate(keyValues[i], keyValues[i + 1]));
        var data = new MessageData();
        data.AddObject(config);
        string dir = NewFolder();
        File.WriteAllBytes(Path.Combine(dir, "udata.md"), data.ToDataBytes());
        return dir;
    }

    // Reads the bytes as they come: a StreamReader waits for more after a full buffer, holding back the prompt.
    void ReadOutput()
    {
        Stream stream = process.StandardOutput.BaseStream;
        Decoder decoder = Encoding.UTF8.GetDecoder();
        var bytes = new byte[4096];
        var chars = new char[4100];
        int n;
        while ((n = stream.Read(bytes, 0, bytes.Length)) > 0)
        {
            int count = decoder.GetChars(bytes, 0, n, chars, 0);
            lock (gate)
            {
                output.Append(chars, 0, count);
                Monitor.PulseAll(gate);
            }
        }
        lock (gate)
        {
            exited = true;
            Monitor.PulseAll(gate);
        }
    }

    /// <summary>Everything printed up to the next prompt, or to the end when the game quits.</summary>
    string Reply()
    {
        var deadline = DateTime.UtcNow + Timeout;
        lock (gate)
        {
            while (true)
            {
                string text = output.ToString();
                int prompt = text.IndexOf("> ", StringComparison.Ordinal);
                if (prompt >= 0)
                {
                    output.Remove(0, prompt + 2);
                    return text.Substring(0, prompt);
                }
                if (exited)
                {
                    output.Clear();
                    return text;
                }
                Assert.True(DateTime.UtcNow < deadline, "the Player did not answer in time: " + text);
                Monitor.Wait(gate, 1000);
            }
        }
    }

    /// <summary>Runs one command and returns what the Player printed; an exception in the game fails the test.</summary>
    public string Do(string command)
    {
        process.StandardInput.WriteLine(command);
        process.StandardInput.Flush();
        string reply = Reply();
        Assert.DoesNotContain("exception:", reply);
        return reply;
    }

    /// <summary>Runs several commands; returns the last reply.</summary>
    public string Do(params string[] commands)
    {
        string reply = string.Empty;
        foreach (string c in commands)
        {
            reply = Do(c);
        }
        return reply;
    }

    public string Show(string path = "")
    {
        return Do(("show " + path).TrimEnd());
    }

    /// <summary>The text of one object as show prints it, or null when it is not on screen.</summary>
    public string Text(string path)
    {
        foreach (string line in Show(path).Split('\n'))
        {
            if (line.StartsWith(path + ": \"", StringComparison.Ordinal))
            {
                int start = path.Length + 3;
                return line.Substring(start, line.LastIndexOf('"') - start);
            }
        }
        return null;
    }

    /// <summary>Lets game time pass until show prints the text (the network answers in real time).</summary>
    public string WaitFor(string text, string path = "", double seconds = 30)
    {
        var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(seconds);
        while (true)
        {
            string shown = Show(path);
            if (shown.Contains(text))
            {
                return shown;
            }
            Assert.True(DateTime.UtcNow < deadline, "not shown: " + text + "\n" + shown);
            Do("wait 0.5");
        }
    }

    /// <summary>Starts the game, lets the splash log in and load the main menu.</summary>
    public Player Start()
    {
        WaitFor("Canvas_Main_New/Panel_Main");
        Do("wait 3");
        return this;
    }

    /// <summary>Quits the game and returns what it logged (the engine's Debug output).</summary>
    public string QuitAndLog()
    {
        Do("quit");
        process.WaitForExit();
        lock (log)
            return log.ToString();
    }

    /// <summary>Opens a gated feature the first time: the policy dialog, then consent.</summary>
    public void ThroughGate(string display)
    {
        Do("send UIController " + display);
        Assert.Contains("隐私策略", Text("UIDialog/dialog/text_message"));
        Consent();
    }

    /// <summary>Accepts the privacy policy that the dialog asks for; returns what that printed.</summary>
    public string Consent()
    {
        Do("click UIDialog/dialog/btn_ok");
        return Do("send Canvas_Main_New/UIPanel_PrivacyPolicy ConfirmPolicy");
    }

    /// <summary>Closes the first-play guide if it is shown.</summary>
    public void CloseGuide()
    {
        if (!Show("Canvas_GUIDE").Contains("not active")) Do("key Escape");
    }

    /// <summary>Taps a cell of a board of the game window, then a key.</summary>
    public void Put(string board, int cell, char key) =>
        Do("click Canvas_Main_Game/" + board + "/Cell_" + cell, "click Canvas_Main_Game/UIKeyBoard/gridlayout/Key_" + key);

    /// <summary>Solves the shown ranked level of numlevel with that header on that board; returns the result panel.</summary>
    public string Solve(string board, string level)
    {
        var (exam, result) = Levels.Get(level);
        return Solve(board, exam, result);
    }

    /// <summary>Puts the solution's digit into each blank cell of the puzzle; returns the result panel.</summary>
    public string Solve(string board, string exam, string result)
    {
        for (int i = 0; i < exam.Length; i++)
            if (exam[i] == '0')
                Put(board, i, result[i]);
        return Show("Canvas_Main_Game/Panel_Accounts");
    }

    /// <summary>The digits on a board of the game window, cell by cell, 0 for a blank.</summary>
    public string Board(string board)
    {
        char[] cells = Enumerable.Repeat('0', (board[2] - '0') * (board[2] - '0')).ToArray();
        foreach (Match m in Regex.Matches(Show("Canvas_Main_Game/" + board), @"Cell_(\d+)/text_value: ""(\d)"""))
            cells[int.Parse(m.Groups[1].Value)] = m.Groups[2].Value[0];
        return new string(cells);
    }

    public bool HasExited
    {
        get
        {
            lock (gate)
            {
                return exited;
            }
        }
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill(true);
        }
        process.WaitForExit();
        process.Dispose();
    }
}

/// <summary>
/// The levels shipped in numlevel, with their solutions, as the tests read them.
/// </summary>
public static class Levels
{
    static readonly string[] Lines = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "numlevel.txt")).Split('\n');

    /// <summary>Puzzle and solution of the level with that header, e.g. "4_1_1".</summary>
    public static (string exam, string result) Get(string header)
    {
        string line = Lines.First(l => l.StartsWith("[" + header + "]", StringComparison.Ordinal)).Trim();
        string[] parts = line.Substring(line.IndexOf(']') + 1).Split('-');
        return (parts[0], parts[1]);
    }
}

/// <summary>
/// The game's static data on a fresh data folder, for tests run in this process.
/// </summary>
public static class InProcess
{
    public static void FreshData()
    {
        Environment.SetEnvironmentVariable("SUDOKU_DATA", Player.NewFolder());
        Restart();
    }

    /// <summary>What a restart of the app does to the game's static data: it is read again from udata.md.</summary>
    public static void Restart() => typeof(PlayerData).TypeInitializer.Invoke(null, null);
}
