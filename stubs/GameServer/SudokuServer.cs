// Stand-in for the game server (HTTP actions under /VersuServer/num/) and the WeChat sign-in API (/sns/...):
// every answer is computed from in-memory state built by earlier requests, in the format the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    public class SudokuServer
    {
        public const int FirstUid = 10001;
        public const int StartGold = 100;
        public const int WelcomeMailGold = 50;
        public const int MailDays = 7;
        public const int AdGold = 20;
        public const int AdDailyLimit = 3;
        public const int DefaultYinMax = 50;
        public const int DefaultGuoMax = 30;
        public const int LevelCap = 100;
        public const int PageSize = 10;
        public const int ChallengeTypes = 5;
        public const int ChallengesPerType = 3;
        public const int CommentsShown = 50;
        public static readonly string[] ChallengeLabels = { "08:00", "12:00", "20:00" };
        // Versus reward table (verRank): rank -> coins.
        public static readonly int[,] RankRewards = { { 1, 500 }, { 2, 300 }, { 3, 100 } };
        // Ranked modes in RankUserLevel field order: sigong, liugong, putong, zhuanjia, dashi, daoshi, yinshi, guoshou.
        static readonly string[] Modes = { "4_1", "6_1", "9_1", "9_2", "9_3", "9_4", "9_5", "9_6" };

        class User
        {
            public int Uid;
            public string Name;
            public string Avatar = "1";
            public int Gold = StartGold;
            public string Ip = "";
            public SortedDictionary<int, int> Stars = new SortedDictionary<int, int>(); // map level -> best stars
            public Dictionary<string, int> ModeDone = new Dictionary<string, int>();   // "9_1" -> levels done
            public int YinMax = DefaultYinMax, GuoMax = DefaultGuoMax;
            public DateTime AdDay;
            public int AdCount;
            public int Wins, VersusScore, VersusGames;
            public int LevelsPassed { get { return Stars.Count == 0 ? 0 : Stars.Keys.Max(); } }
            public int StarTotal { get { return Stars.Values.Sum(); } }
        }

        class Mail
        {
            public int Id, Uid, Gold;
            public string Head, Text;
            public bool Read;
            public DateTime Created;
        }

        class Challenge
        {
            public int Type, Nid, Code;
            public string Label;
            public HashSet<int> Participants = new HashSet<int>();
            public Dictionary<int, int[]> Results = new Dictionary<int, int[]>(); // uid -> { best time, order of that result }
            public List<int> Ranking()
            {
                return Results.OrderBy(r => r.Value[0]).ThenBy(r => r.Value[1]).Select(r => r.Key).ToList();
            }
        }

        readonly object gate = new object();
        readonly VersusServer versus = new VersusServer();
        readonly Dictionary<string, Func<MessageData, HttpListenerRequest, byte[]>> actions;
        readonly Dictionary<int, User> users = new Dictionary<int, User>();
        readonly Dictionary<string, int> devices = new Dictionary<string, int>();
        readonly Dictionary<string, int> openIds = new Dictionary<string, int>();
        readonly List<Mail> mails = new List<Mail>();
        readonly List<UserComment2> comments = new List<UserComment2>();
        readonly List<Challenge> challenges = new List<Challenge>();
        List<LevelDataWG> levels = new List<LevelDataWG>();
        List<UnlockAwardName> titles = new List<UnlockAwardName>();
        HttpListener listener;
        int nextUid = FirstUid, nextMailId = 1, resultOrder;

        public int HttpPort { get; private set; }
        public int SocketPort { get { return versus.Port; } }
        /// <summary>Seconds before a lone searching client gets op 11.</summary>
        public double BotDelay { get { return versus.BotDelay; } set { versus.BotDelay = value; } }
        /// <summary>Seconds before op 10 ends a running match.</summary>
        public double MatchTime { get { return versus.MatchTime; } set { versus.MatchTime = value; } }
        /// <summary>What ioschacktime answers: "1" shows the WeChat button in the settings.</summary>
        public string IosCheck { get; set; } = "1";

        public SudokuServer()
        {
            for (int type = 0; type < ChallengeTypes; type++)
            {
                for (int i = 0; i < ChallengesPerType; i++)
                {
                    int nid = type * ChallengesPerType + i + 1;
                    challenges.Add(new Challenge { Type = type, Nid = nid, Code = 20000 + nid * 1117, Label = ChallengeLabels[i] });
                }
            }
            actions = new Dictionary<string, Func<MessageData, HttpListenerRequest, byte[]>>
            {
                { "login", Login }, { "regainLevelInfo", RegainLevelInfo }, { "mailsGlodNotice", MailsGlodNotice },
                { "passLevelz", PassLevel }, { "Wholechalleing", ChallengeResult }, { "Wholechallengelevel", ChallengeList },
                { "searchwholelevel", SearchChallenge }, { "getopenLevelios", GetOpenLevels }, { "openNextLevelios", OpenNextLevels },
                { "changePicAndname", ChangeName }, { "lookAdNum", LookAdNum }, { "adManager", AdReward },
                { "pageMail", PageMail }, { "receiveGlod", ReceiveMail }, { "commentpage", CommentPage }, { "commenting", Commenting },
                { "fixRank", FixRank }, { "verRank", VerRankTable }, { "rankpass", RankPass }, { "levelrank", LevelRank },
                { "userpassrank", UserPassRank }, { "MyRank", MyTimePoints }, { "levelTimeRank", LevelTimeRank },
                { "MyTimeRank", MyTimeRank }, { "versusRank", VersusRank }, { "myRank", MyVersusRank },
                { "saveWinGameData", SaveWin }, { "saveFialedGameData", SaveLoss }, { "wxlogin", WxLogin },
                { HttpUrls.ioschacktime, IosChackTime },
            };
        }

        /// <summary>Starts HTTP on 127.0.0.1:httpPort and the versus socket server on 127.0.0.1:socketPort (0 = a free port).</summary>
        public void Start(int httpPort, int socketPort)
        {
            levels = TableFileReader.Instance.LoadToBean<LevelDataWG>("LevelDataWG");
            titles = TableFileReader.Instance.LoadToBean<UnlockAwardName>("UnlockAwardName");
            for (int attempt = 0; ; attempt++)
            {
                int port = httpPort != 0 ? httpPort : FreePort();
                HttpListener http = new HttpListener();
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Prefixes.Add("http://localhost:" + port + "/");
                try
                {
                    http.Start();
                }
                catch (HttpListenerException)
                {
                    http.Close();
                    if (httpPort != 0 || attempt >= 5)
                        throw;
                    continue;
                }
                listener = http;
                HttpPort = port;
                break;
            }
            versus.Start(socketPort);
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            HttpListener http = listener;
            listener = null;
            if (http != null)
            {
                try { http.Close(); } catch (Exception) { }
            }
            versus.Stop();
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task AcceptLoop()
        {
            HttpListener http = listener;
            while (http != null && http.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await http.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            byte[] reply = new byte[0];
            string contentType = "application/octet-stream";
            try
            {
                string path = request.Url.AbsolutePath;
                const string actionRoot = "/VersuServer/num/";
                if (path.StartsWith(actionRoot) && path.EndsWith(".action"))
                {
                    string key = path.Substring(actionRoot.Length, path.Length - actionRoot.Length - ".action".Length);
                    Func<MessageData, HttpListenerRequest, byte[]> action;
                    if (actions.TryGetValue(key, out action))
                    {
                        MemoryStream body = new MemoryStream();
                        request.InputStream.CopyTo(body);
                        MessageData message = MessageData.CreateMessage(body.ToArray());
                        lock (gate)
                            reply = action(message, request);
                    }
                    else
                    {
                        status = 404;
                    }
                }
                else if (path == "/sns/oauth2/access_token" || path == "/sns/userinfo")
                {
                    contentType = "application/json; charset=utf-8";
                    reply = Encoding.UTF8.GetBytes(path == "/sns/userinfo"
                        ? WeChatUserInfo(request.QueryString["access_token"], request.QueryString["openid"])
                        : WeChatToken(request.QueryString["code"]));
                }
                else
                {
                    status = 404;
                }
            }
            catch (Exception e) when (e is EndOfStreamException || e is InvalidDataException || e is FormatException)
            {
                status = 400; // a body the action cannot read
                reply = new byte[0];
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + request.Url + ": " + e);
                status = 500;
                reply = new byte[0];
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        // ---------------------------------------------------------------- reply helpers

        static byte[] Ints(params int[] values)
        {
            MessageData md = new MessageData();
            foreach (int v in values)
                md.AddInt(v);
            return md.ToDataBytes();
        }

        static byte[] Obj(object value)
        {
            MessageData md = new MessageData();
            md.AddObject(value);
            return md.ToDataBytes();
        }

        static List<T> Page<T>(List<T> rows, int page)
        {
            if (page < 1)
                page = 1;
            return rows.Skip((page - 1) * PageSize).Take(PageSize).ToList();
        }

        // The 10-row page holding the 1-based rank.
        static List<T> PageOf<T>(List<T> rows, int rank)
        {
            return Page(rows, (rank - 1) / PageSize + 1);
        }

        static string Clock(int seconds)
        {
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }

        User Find(int uid)
        {
            User user;
            return users.TryGetValue(uid, out user) ? user : null;
        }

        static UserInfo Info(User u)
        {
            return new UserInfo { uid = u.Uid, nikename = u.Name, avatar = u.Avatar, glod = u.Gold, phoneip = u.Ip };
        }

        // ---------------------------------------------------------------- account

        // login: bare device id -> UserInfo; a new device id makes a new user with a welcome mail.
        byte[] Login(MessageData md, HttpListenerRequest request)
        {
            string device = md.GetString();
            if (string.IsNullOrEmpty(device))
                return new byte[0];
            int uid;
            User user;
            if (devices.TryGetValue(device, out uid))
            {
                user = users[uid];
            }
            else
            {
                user = new User { Uid = nextUid++ };
                user.Name = "玩家" + user.Uid;
                users[user.Uid] = user;
                devices[device] = user.Uid;
                mails.Add(new Mail
                {
                    Id = nextMailId++, Uid = user.Uid, Gold = WelcomeMailGold, Created = DateTime.Now,
                    Head = "欢迎来到数独大作战", Text = "欢迎加入！送上" + WelcomeMailGold + "金币，祝您游戏愉快。",
                });
            }
            user.Ip = request.RemoteEndPoint == null ? "" : request.RemoteEndPoint.Address.ToString();
            return Obj(Info(user));
        }

        // regainLevelInfo: bare uid -> GameConfig rebuilt from the map progress (the stars, the titles they reach as
        // UIPanelLevelFinish sets them, each ranked mode's count); 2 bytes when there is none.
        byte[] RegainLevelInfo(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            if (u == null || u.Stars.Count == 0)
                return new byte[2];
            GameConfig config = new GameConfig();
            config.userInfo = Info(u);
            config.userMateList.Add(new UserMate("HadPassLevels", u.LevelsPassed + ""));
            foreach (KeyValuePair<int, int> level in u.Stars)
                config.userMateList.Add(new UserMate("IsPlayed-" + level.Key, level.Key + "-" + Math.Max(1, level.Value - 1) + "-" + level.Value));
            foreach (KeyValuePair<string, int> mode in u.ModeDone)
                config.userMateList.Add(new UserMate(mode.Key, mode.Value + ""));
            config.userMateList.Add(new UserMate("firstAddUpNum", u.StarTotal + ""));
            int title = 0;
            for (; title < titles.Count && u.StarTotal >= titles[title].titleNeedStarNUM; title++)
                config.userMateList.Add(new UserMate("WG_" + title, "1"));
            if (title > 0)
                config.userMateList.Add(new UserMate("firstAddIndex", title + ""));
            return Obj(config);
        }

        // ioschacktime: no body -> IosCheck.
        byte[] IosChackTime(MessageData md, HttpListenerRequest request)
        {
            MessageData reply = new MessageData();
            reply.AddString(IosCheck);
            return reply.ToDataBytes();
        }

        // changePicAndname: uid, name, avatar -> -1 when another user has the name, else 1.
        byte[] ChangeName(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            string name = md.GetString();
            string avatar = md.GetString();
            if (u == null || string.IsNullOrEmpty(name) || users.Values.Any(o => o != u && o.Name == name))
                return Ints(-1);
            u.Name = name;
            if (!string.IsNullOrEmpty(avatar))
                u.Avatar = avatar;
            return Ints(1);
        }

        // mailsGlodNotice: bare uid -> unread mails, gold, level score (best stars on the map), hourly points.
        byte[] MailsGlodNotice(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            if (u == null)
                return Ints(0, 0, 0, 0);
            return Ints(mails.Count(m => m.Uid == u.Uid && !m.Read), u.Gold, u.StarTotal, HourlyPoints().GetValueOrDefault(u.Uid));
        }

        // ---------------------------------------------------------------- level map and ranked modes

        // passLevelz: uid, level, isPlayed, stars -> coins paid: the slot's first-clear coins the first time,
        // its normal coins on a replay (the slot is stars-1); the best stars are kept. A replay is what
        // SelectModePanel offers the normal coins for and UIPanelLevelFinish shows under "通关"; its client
        // sends the best stars, so a replay of a lower row is paid the best row's normal coins.
        byte[] PassLevel(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            int level = md.GetInt();
            md.GetInt(); // the client's isPlayed flag: the server's own record decides
            int stars = Math.Max(0, Math.Min(3, md.GetInt()));
            if (u == null || level < 1)
                return Ints(0);
            LevelDataWG data = level <= levels.Count ? levels[level - 1] : null;
            int slot = Math.Max(stars, 1) - 1;
            int best;
            bool first = !u.Stars.TryGetValue(level, out best);
            int coins = 0;
            if (data != null)
            {
                int[] firstCoins = { data.Level1FirstCoinNum, data.Level2FirstCoinNum, data.Level3FirstCoinNum };
                int[] normalCoins = { data.Level1NormalCoinNum, data.Level2NormalCoinNum, data.Level3NormalCoinNum };
                coins = first ? firstCoins[slot] : normalCoins[slot];
                LevelInfoWG info = slot == 0 ? data.Level1ID : slot == 1 ? data.Level2ID : data.Level3ID;
                int index;
                if (info != null && (first || stars > best) && int.TryParse(info.levelNum, out index))
                {
                    string mode = info.leveltype + "_" + info.difficuty;
                    int done;
                    u.ModeDone.TryGetValue(mode, out done);
                    u.ModeDone[mode] = Math.Max(done, index + 1);
                }
            }
            u.Stars[level] = first ? stars : Math.Max(best, stars);
            u.Gold += coins;
            return Ints(coins);
        }

        // getopenLevelios: bare uid -> yin (9_5) limit, guo (9_6) limit.
        byte[] GetOpenLevels(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            return u == null ? Ints(DefaultYinMax, DefaultGuoMax) : Ints(u.YinMax, u.GuoMax);
        }

        // openNextLevelios: uid, "yin"/"guo" -> new gold after paying UIPanelChallange's cost for +5, or -1.
        byte[] OpenNextLevels(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            string type = md.GetString();
            if (u == null || (type != "yin" && type != "guo"))
                return Ints(-1);
            bool yin = type == "yin";
            int max = yin ? u.YinMax : u.GuoMax;
            int cost = yin ? 100 + (max - DefaultYinMax) / 5 * 50 : 600 + (max - DefaultGuoMax) / 5 * 50;
            if (max >= LevelCap || u.Gold < cost)
                return Ints(-1);
            u.Gold -= cost;
            if (yin)
                u.YinMax += 5;
            else
                u.GuoMax += 5;
            return Ints(u.Gold);
        }

        // ---------------------------------------------------------------- hourly challenges

        // Points of every user who finished a challenge (uid -> points): 5 per challenge finished,
        // +5 / +3 / +1 for 1st / 2nd / 3rd place.
        Dictionary<int, int> HourlyPoints()
        {
            Dictionary<int, int> points = new Dictionary<int, int>();
            foreach (Challenge c in challenges)
            {
                List<int> ranking = c.Ranking();
                for (int place = 0; place < ranking.Count; place++)
                {
                    int uid = ranking[place];
                    points[uid] = points.GetValueOrDefault(uid) + 5 + (place == 0 ? 5 : place == 1 ? 3 : place == 2 ? 1 : 0);
                }
            }
            return points;
        }

        // Wholechallengelevel: uid, type, page (from 1) -> List<Intlevel2>; listing makes the user a participant.
        byte[] ChallengeList(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            int type = md.GetInt();
            int page = md.GetInt();
            List<Intlevel2> rows = new List<Intlevel2>();
            bool known = Find(uid) != null;
            foreach (Challenge c in Page(challenges.Where(c => c.Type == type).OrderBy(c => c.Nid).ToList(), page))
            {
                if (known)
                    c.Participants.Add(uid);
                List<int> ranking = c.Ranking();
                Intlevel2 row = new Intlevel2();
                row.intlevel = new Intlevel { nid = c.Nid, levelCode = c.Code, ttime = c.Label, usernum = c.Participants.Count, ptime = c.Results.Count };
                row.state = c.Results.ContainsKey(uid) ? Clock(c.Results[uid][0]) : "0";
                for (int i = 0; i < ranking.Count && i < 3; i++)
                    row.list.Add(RankEntry(c, ranking, i));
                int own = ranking.IndexOf(uid);
                if (own >= 3)
                    row.list.Add(RankEntry(c, ranking, own));
                rows.Add(row);
            }
            return Obj(rows);
        }

        IntlevelUser RankEntry(Challenge c, List<int> ranking, int place)
        {
            User u = Find(ranking[place]);
            return new IntlevelUser { index = place, uid = u.Uid, nikename = u.Name, avatar = u.Avatar, time = Clock(c.Results[u.Uid][0]) };
        }

        // Wholechalleing: uid, time, code, type, regId, nid -> the user's 1-based place (-1: no such challenge).
        byte[] ChallengeResult(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            int time = md.GetInt();
            int code = md.GetInt();
            int type = md.GetInt();
            md.GetString();
            int nid = md.GetInt();
            Challenge c = challenges.FirstOrDefault(x => x.Type == type && x.Nid == nid && x.Code == code)
                ?? challenges.FirstOrDefault(x => x.Type == type && x.Code == code);
            if (u == null || c == null || time < 0)
                return Ints(-1);
            c.Participants.Add(u.Uid);
            int[] old;
            if (!c.Results.TryGetValue(u.Uid, out old) || time < old[0])
                c.Results[u.Uid] = new[] { time, resultOrder++ };
            return Ints(c.Ranking().IndexOf(u.Uid) + 1);
        }

        // searchwholelevel: type, text -> levelCode of that type's challenge whose nid is the text, else -1.
        byte[] SearchChallenge(MessageData md, HttpListenerRequest request)
        {
            int type = md.GetInt();
            string text = (md.GetString() ?? "").Trim().TrimStart('#');
            int nid;
            Challenge c = int.TryParse(text, out nid) ? challenges.FirstOrDefault(x => x.Type == type && x.Nid == nid) : null;
            return Ints(c == null ? -1 : c.Code);
        }

        // ---------------------------------------------------------------- ads

        bool AdsLeft(User u)
        {
            if (u.AdDay != DateTime.Today)
            {
                u.AdDay = DateTime.Today;
                u.AdCount = 0;
            }
            return u.AdCount < AdDailyLimit;
        }

        // lookAdNum: bare uid -> videos left today, or -1.
        byte[] LookAdNum(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            if (u == null || !AdsLeft(u))
                return Ints(-1);
            return Ints(AdDailyLimit - u.AdCount);
        }

        // adManager: uid, device id -> coins paid, or -1 past the daily limit.
        byte[] AdReward(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            if (u == null || !AdsLeft(u))
                return Ints(-1);
            u.AdCount++;
            u.Gold += AdGold;
            return Ints(AdGold);
        }

        // ---------------------------------------------------------------- mail

        /// <summary>Mail from the game's operators to a user, with gold to claim (0 for a plain notice).</summary>
        public void SendMail(int uid, string head, string text, int gold)
        {
            lock (gate)
                mails.Add(new Mail { Id = nextMailId++, Uid = uid, Gold = gold, Head = head, Text = text, Created = DateTime.Now });
        }

        // pageMail: uid, page (from 1) -> List<MailMsg>, newest first; empty body when the page has none.
        byte[] PageMail(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            int page = md.GetInt();
            List<MailMsg> rows = Page(mails.Where(m => m.Uid == uid).OrderByDescending(m => m.Id).ToList(), page)
                .Select(m => new MailMsg
                {
                    id = m.Id, mailHead = m.Head, mailText = m.Text, isIncludeGlod = m.Gold,
                    exisTime = Math.Max(0, MailDays - (int)(DateTime.Now - m.Created).TotalDays),
                }).ToList();
            return rows.Count == 0 ? new byte[0] : Obj(rows);
        }

        // receiveGlod: mailId, action (0 read, 1 claim, 2 delete). A claim pays once and removes the mail.
        byte[] ReceiveMail(MessageData md, HttpListenerRequest request)
        {
            int id = md.GetInt();
            int action = md.GetInt();
            Mail mail = mails.FirstOrDefault(m => m.Id == id);
            if (mail == null)
                return new byte[0];
            if (action == 0)
            {
                mail.Read = true;
                return Ints(1);
            }
            if (action == 1)
            {
                User u = Find(mail.Uid);
                if (mail.Gold <= 0 || u == null)
                    return new byte[0];
                u.Gold += mail.Gold;
                mails.Remove(mail);
                return Ints(mail.Gold);
            }
            if (action == 2)
            {
                mails.Remove(mail);
                return Ints(1);
            }
            return new byte[0];
        }

        // ---------------------------------------------------------------- comments

        // commentpage: bare uid -> List<UserComment2>, newest first.
        byte[] CommentPage(MessageData md, HttpListenerRequest request)
        {
            md.GetInt();
            return Obj(Enumerable.Reverse(comments).Take(CommentsShown).ToList());
        }

        // commenting: uid, text -> 1 (stored with the user's name and the time), -1 for an unknown user.
        byte[] Commenting(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            string text = md.GetString();
            if (u == null || string.IsNullOrEmpty(text))
                return Ints(-1);
            comments.Add(new UserComment2 { name = u.Name, time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), commentext = text });
            return Ints(1);
        }

        // ---------------------------------------------------------------- level ranking (levels passed, then stars)

        List<User> LevelRanking()
        {
            return users.Values.Where(u => u.Stars.Count > 0)
                .OrderByDescending(u => u.LevelsPassed).ThenByDescending(u => u.StarTotal).ThenBy(u => u.Uid).ToList();
        }

        RankUserLevel LevelRow(User u, List<User> ranking)
        {
            int[] done = Modes.Select(m => u.ModeDone.ContainsKey(m) ? u.ModeDone[m] : 0).ToArray();
            return new RankUserLevel
            {
                index = ranking.IndexOf(u) + 1, uid = u.Uid, nikename = u.Name, avatar = u.Avatar, score = u.StarTotal,
                sigong = done[0], liugong = done[1], putong = done[2], zhuanjia = done[3],
                dashi = done[4], daoshi = done[5], yinshi = done[6], guoshou = done[7],
            };
        }

        // rankpass: page (from 1) -> List<RankUserLevel> (index 1-based).
        byte[] RankPass(MessageData md, HttpListenerRequest request)
        {
            List<User> ranking = LevelRanking();
            return Obj(Page(ranking, md.GetInt()).Select(u => LevelRow(u, ranking)).ToList());
        }

        // levelrank: page (from 1) -> List<LevelNum> (index 0-based).
        byte[] LevelRank(MessageData md, HttpListenerRequest request)
        {
            List<User> ranking = LevelRanking();
            return Obj(Page(ranking, md.GetInt()).Select(u => new LevelNum
            {
                id = u.Uid, headid = u.Avatar, nickeName = u.Name, levelNum = u.LevelsPassed, index = ranking.IndexOf(u),
            }).ToList());
        }

        // userpassrank: uid -> the page of List<RankUserLevel> holding the user; empty body when unranked.
        byte[] UserPassRank(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            List<User> ranking = LevelRanking();
            int rank = ranking.FindIndex(u => u.Uid == uid) + 1;
            return rank == 0 ? new byte[0] : Obj(PageOf(ranking, rank).Select(u => LevelRow(u, ranking)).ToList());
        }

        // ---------------------------------------------------------------- hourly-points ranking

        List<Leveltime> TimeRanking()
        {
            Dictionary<int, int> points = HourlyPoints();
            List<Leveltime> rows = users.Values
                .Select(u => new Leveltime { uid = u.Uid, name = u.Name, pic = u.Avatar, score = points.GetValueOrDefault(u.Uid) })
                .Where(r => r.score > 0).OrderByDescending(r => r.score).ThenBy(r => r.uid).ToList();
            for (int i = 0; i < rows.Count; i++)
                rows[i].index = i + 1;
            return rows;
        }

        // MyRank: uid -> Leveltime of the user (index 0 when unranked).
        byte[] MyTimePoints(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            Leveltime row = TimeRanking().FirstOrDefault(r => r.uid == uid);
            User u = Find(uid);
            if (row == null)
                row = new Leveltime { uid = uid, name = u == null ? "" : u.Name, pic = u == null ? "1" : u.Avatar };
            return Obj(row);
        }

        // levelTimeRank: page (from 1) -> List<Leveltime>.
        byte[] LevelTimeRank(MessageData md, HttpListenerRequest request)
        {
            return Obj(Page(TimeRanking(), md.GetInt()));
        }

        // MyTimeRank: uid -> the page of List<Leveltime> holding the user; empty body when unranked.
        byte[] MyTimeRank(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            List<Leveltime> ranking = TimeRanking();
            int rank = ranking.FindIndex(r => r.uid == uid) + 1;
            return rank == 0 ? new byte[0] : Obj(PageOf(ranking, rank));
        }

        // ---------------------------------------------------------------- versus ranking (wins)

        List<Versus2> VersusRanking()
        {
            List<Versus2> rows = users.Values.Where(u => u.VersusGames > 0)
                .OrderByDescending(u => u.Wins).ThenByDescending(u => u.VersusScore).ThenBy(u => u.Uid)
                .Select(u => new Versus2 { uid = u.Uid, name = u.Name, avatar = u.Avatar, score = u.VersusScore, num = u.Wins }).ToList();
            for (int i = 0; i < rows.Count; i++)
                rows[i].rankNum = i + 1;
            return rows;
        }

        // fixRank: uid -> Versus2 of the user (rankNum 0 when unranked).
        byte[] FixRank(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            Versus2 row = VersusRanking().FirstOrDefault(r => r.uid == uid);
            User u = Find(uid);
            if (row == null)
                row = new Versus2 { uid = uid, name = u == null ? "" : u.Name, avatar = u == null ? "1" : u.Avatar };
            return Obj(row);
        }

        // versusRank: uid, page (from 1) -> Versus3 { page - 1, the rows }.
        byte[] VersusRank(MessageData md, HttpListenerRequest request)
        {
            md.GetInt();
            int page = Math.Max(1, md.GetInt());
            return Obj(new Versus3 { page = page - 1, list = Page(VersusRanking(), page) });
        }

        // myRank: uid -> Versus3 of the page holding the user (page 0-based); empty body when unranked.
        byte[] MyVersusRank(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            List<Versus2> ranking = VersusRanking();
            int rank = ranking.FindIndex(r => r.uid == uid) + 1;
            return rank == 0 ? new byte[0] : Obj(new Versus3 { page = (rank - 1) / PageSize, list = PageOf(ranking, rank) });
        }

        // verRank: bare uid -> List<VerRank> of the user's versus rank and the coins it earns (RankRewards, else 0);
        // rank 0 while the user has no rank.
        byte[] VerRankTable(MessageData md, HttpListenerRequest request)
        {
            int uid = md.GetInt();
            int rank = VersusRanking().FindIndex(r => r.uid == uid) + 1;
            int coins = 0;
            for (int i = 0; i < RankRewards.GetLength(0); i++)
                if (RankRewards[i, 0] == rank)
                    coins = RankRewards[i, 1];
            return Obj(new List<VerRank> { new VerRank { rank = rank, num = coins } });
        }

        // saveWinGameData: uid, -1 -> new versus score (+1 win, +2 points).
        byte[] SaveWin(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            if (u == null)
                return Ints(-1);
            u.VersusGames++;
            u.Wins++;
            u.VersusScore += 2;
            return Ints(u.VersusScore);
        }

        // saveFialedGameData: uid, -1 -> new versus score (-2 points).
        byte[] SaveLoss(MessageData md, HttpListenerRequest request)
        {
            User u = Find(md.GetInt());
            if (u == null)
                return Ints(-1);
            u.VersusGames++;
            u.VersusScore -= 2;
            return Ints(u.VersusScore);
        }

        // ---------------------------------------------------------------- WeChat

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static string Hash(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant().Substring(0, 24);
        }

        // GET /sns/oauth2/access_token: the openid is derived from the WeChat user signed in on the phone that made
        // the code ("code-" + user), so two phones with one user share its openid.
        string WeChatToken(string code)
        {
            // WeChat answers errcode 40029 for a code it did not issue or that has lapsed, but
            // here any non-empty code is accepted. The appid, secret and grant_type parameters of
            // the real request are never read, because only the code query value reaches this
            // method.
            if (string.IsNullOrEmpty(code))
                return JsonSerializer.Serialize(new Dictionary<string, object> { { "errcode", 40029 }, { "errmsg", "invalid code" } }, Json);
            // A WeChat code can be exchanged only once and expires after a few minutes. Here the
            // same code can be exchanged any number of times, and each exchange gives the same
            // openid and tokens, because all of them are hashes of the code's text. For example,
            // "code-x" and "x" both give the openid "o" followed by the first 24 hex digits of
            // SHA-256("openid:x").
            string user = code.StartsWith("code-") ? code.Substring(5) : code;
            string openid = "o" + Hash("openid:" + user);
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "access_token", "token_" + Hash("token:" + openid) }, { "expires_in", 7200 },
                { "refresh_token", "refresh_" + Hash("refresh:" + openid) }, { "openid", openid }, { "scope", "snsapi_userinfo" },
            }, Json);
        }

        // GET /sns/userinfo: the profile of the openid the token was issued for.
        static string WeChatUserInfo(string token, string openid)
        {
            // A real WeChat access token stops working once its expires_in (7200 seconds) has
            // passed. Here the token is recomputed from the openid on every call, so it never
            // expires, and the check proves only that it was issued for this openid.
            if (string.IsNullOrEmpty(openid) || token != "token_" + Hash("token:" + openid))
                return JsonSerializer.Serialize(new Dictionary<string, object> { { "errcode", 40001 }, { "errmsg", "invalid credential" } }, Json);
            // WeChat returns the signed-in user's own nickname, sex, region and avatar. Here the
            // profile is built from the openid alone: the nickname is 微信用户 plus the four hex
            // digits after the leading "o", sex is 0 and the province and city are empty.
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "openid", openid }, { "nickname", "微信用户" + openid.Substring(1, 4) }, { "sex", 0 },
                { "province", "" }, { "city", "" }, { "country", "CN" },
                { "headimgurl", "http://127.0.0.1/sns/headimg/" + openid }, { "privilege", new string[0] },
            }, Json);
        }

        // wxlogin: device id, userinfo JSON -> 1 byte when the openid is now (or already) bound to this device's
        // user; BnuserAndNumlevel of the other account when it is bound elsewhere (the device then signs in to it).
        byte[] WxLogin(MessageData md, HttpListenerRequest request)
        {
            string device = md.GetString();
            string json = md.GetString();
            string openid = null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json ?? ""))
                {
                    JsonElement value;
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("openid", out value))
                        openid = value.GetString();
                }
            }
            catch (JsonException)
            {
            }
            int uid;
            if (string.IsNullOrEmpty(openid) || device == null || !devices.TryGetValue(device, out uid))
                throw new InvalidDataException("wxlogin needs a known device id and a userinfo JSON with an openid");
            int owner;
            if (!openIds.TryGetValue(openid, out owner))
            {
                openIds[openid] = uid;
                return new byte[1];
            }
            if (owner == uid)
                return new byte[1];
            devices[device] = owner;
            User bound = users[owner];
            return Obj(new BnuserAndNumlevel { UserInfo = Info(bound), numlevel = LevelRow(bound, LevelRanking()) });
        }
    }
}
