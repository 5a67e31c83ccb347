// Stand-in for the game's server: players, friendships, games and scores kept in memory, every answer
// computed from them and from the request, as the game's scripts read it. It listens on 127.0.0.1 and
// answers by path, whatever the host; categories and questions come from quiz.txt beside it, and every
// picture is one blank placeholder PNG.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
    class Player { public int id, avt, flag, lg, points, seen; public string nick; }
    class Game { public int id, p1, p2, mode, order, finish; public int? s1, s2; public bool joined; public int[] questions; public DateTime created; }
    class Question { public int category, good; public string text; public string[] answers; }
    class Friendship { public int id, a, b; }

    public double version = 3.0;
    readonly List<string[]> categories = new List<string[]>();
    readonly List<Question> questions = new List<Question>();
    readonly List<Player> players = new List<Player>();
    readonly List<Game> games = new List<Game>();
    readonly List<Friendship> friendships = new List<Friendship>();
    readonly byte[] png;
    int seq, nextgame, nextfriendship;
    TcpListener listener;

    public GameServer()
    {
        var folder = AppContext.BaseDirectory;
        png = File.ReadAllBytes(Path.Combine(folder, "blank.png"));
        foreach (var line in File.ReadAllLines(Path.Combine(folder, "quiz.txt")))
        {
            var f = line.Split('|');
            if (f[0] == "C") categories.Add(f.Skip(1).ToArray());
            if (f[0] == "Q") questions.Add(new Question { category = int.Parse(f[1]), text = f[2], answers = f[3..7], good = int.Parse(f[7]) });
        }
    }

    // Listens on 127.0.0.1 at that port (0: a free one) and answers; returns the port.
    public int Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (SocketException) { }
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    public void Stop() => listener.Stop();

    void Serve(TcpClient client)
    {
        using (client)
        try
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            var request = reader.ReadLine()?.Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            if (request == null || request.Length < 2 || request[0] != "GET") return;
            var uri = new Uri(new Uri("http://localhost/"), request[1]);
            var page = uri.AbsolutePath.Substring(uri.AbsolutePath.LastIndexOf('/') + 1);
            string status = "200 OK", type = "text/plain";
            byte[] body = png;
            if (page.EndsWith(".php"))
            {
                string text;
                try
                {
                    var query = new Dictionary<string, string>();
                    foreach (var kv in uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
                        query[kv.Split('=')[0]] = WebUtility.UrlDecode(kv.Substring(kv.IndexOf('=') + 1));
                    lock (this) text = Answer(page, query);
                }
                catch (Exception e)
                {
                    text = e.Message;
                    status = "500 Internal Server Error";
                }
                if (text == null) status = "404 Not Found";
                body = Encoding.UTF8.GetBytes(text ?? "");
            }
            else type = "image/png";
            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
            stream.Write(body);
        }
        catch (Exception) { }
    }

    Player FindPlayer(int id) => players.FirstOrDefault(p => p.id == id);
    Game FindGame(int id) => games.First(g => g.id == id);
    static int? Score(Game g, int id) => id == g.p1 ? g.s1 : g.s2;
    static int Other(Game g, int id) => id == g.p1 ? g.p2 : g.p1;
    static string List(IEnumerable<string> rows) => rows.Count() + string.Concat(rows.Select(r => "&" + r));

    string Category(int mode)
    {
        var c = categories[mode / 10];
        return mode % 10 < c.Length - 1 ? c[mode % 10 + 1] : c[0];
    }

    IEnumerable<Game> Finished(int id) => games.Where(g => g.s2 != null && (g.p1 == id || g.p2 == id));

    string Answer(string page, Dictionary<string, string> q)
    {
        int Int(string key) => int.Parse(q[key]);
        switch (page)
        {
            case "create.php":
                if (players.Any(p => p.nick == q["nick"])) return "exist";
                players.Add(new Player { id = players.Count + 1, nick = q["nick"], avt = Int("avt"), flag = Int("flag"), lg = Int("lg") });
                return players.Count.ToString();
            case "maj2.php":
            {
                var p = players.First(x => x.nick == q["nick"]);
                return p.points + "&" + p.id + "&" + p.avt + "&" + p.flag + "&" + p.lg + "&0&" + version.ToString("0.0##", CultureInfo.InvariantCulture);
            }
            case "listfolder.php":
            {
                if (!q.ContainsKey("fold")) return List(categories.Select(c => c[0]));
                var subs = categories[Int("fold")].Skip(1).ToArray();
                return subs.Length + string.Concat(subs.Select((s, i) => "/" + i + "*" + s));
            }
            case "getmyturn.php":
                return List(games.Where(g => g.p2 == Int("id") && g.s2 == null).Select(g =>
                    g.id + "%" + FindPlayer(g.p1).nick + "/" + Category(g.mode) + "/" + g.created.ToString("dd-MM HH:mm") + "/" + FindPlayer(g.p1).avt + "/" + FindPlayer(g.p1).flag));
            case "getmypending2.php":
                return List(games.Where(g => g.p1 == Int("id") && g.s2 == null).Select(g =>
                {
                    var o = FindPlayer(g.p2);
                    return (o?.nick ?? "?") + "%" + Category(g.mode) + "%" + (g.s1 ?? 0) + "%" + (g.joined ? 0 : 1) + "%" + g.created.ToString("dd-MM HH:mm")
                        + "%" + (o?.avt ?? 0) + "%" + (o?.flag ?? 0) + "%0%" + g.id;
                }));
            case "deletegame.php":
            {
                var g = games.FirstOrDefault(x => x.id == Int("idg") && !x.joined);
                return g != null && games.Remove(g) ? "1" : "0";
            }
            case "newover.php":
            {
                var p = FindPlayer(Int("nick"));
                return Finished(p.id).Count(g => g.finish > p.seen).ToString();
            }
            case "gamescan.php":
            {
                var g = games.FirstOrDefault(x => x.p2 == 0 && x.p1 != Int("id") && x.mode == Int("mode") && x.s1 != null);
                if (g == null) return "0";
                g.p2 = Int("id");
                return g.id.ToString();
            }
            case "gamecreate.php":
            {
                int mode = Int("mode");
                var picked = questions.Select((x, i) => (x, id: i + 1)).OrderBy(t => t.x.category != mode / 10).Take(6).Select(t => t.id).ToArray();
                var g = new Game { id = ++nextgame, p1 = Int("id"), p2 = Int("idp2"), mode = mode, questions = picked, created = DateTime.Now, order = ++seq };
                games.Add(g);
                return g.id + "/" + g.mode;
            }
            case "gamejoin.php":
            {
                var g = FindGame(Int("idg"));
                g.p2 = Int("idp");
                g.joined = true;
                return "1";
            }
            case "getidquestion.php":
                return string.Join("&", FindGame(Int("idgame")).questions);
            case "getquestion.php":
            {
                var x = questions[Int("idq") - 1];
                return x.text + "&/q" + Int("idq") + ".png&" + string.Join("&", x.answers) + "&" + x.good;
            }
            case "p1score2.php":
            {
                var g = FindGame(Int("idg"));
                if (g.s2 == null) g.s1 = Int("score");
                var o = FindPlayer(g.p2);
                return o == null ? "" : o.points + "&" + o.avt + "&" + o.flag + "&" + o.nick;
            }
            case "p2score.php":
            {
                var g = FindGame(Int("idg"));
                if (g.s2 != null) return "";
                g.s2 = Int("score");
                g.s1 ??= -1;
                g.finish = g.order = ++seq;
                Player me = FindPlayer(g.p2), him = FindPlayer(g.p1);
                me.points += g.s2.Value;
                him.points += Math.Max(g.s1.Value, 0);
                return g.s2 + "&" + g.s1 + "&" + me.points + "&" + him.points + "&" + him.id + "&" + him.avt + "&" + him.flag + "&" + him.nick;
            }
            case "globalscore.php":
            {
                int a = Int("id1"), b = Int("id2");
                var between = Finished(a).Where(g => Other(g, a) == b).ToList();
                int won = between.Count(g => Score(g, a) > Score(g, b)), lost = between.Count(g => Score(g, a) < Score(g, b));
                return between.Count + "&" + (between.Count > 0 ? won * 100 / between.Count : 0) + "&" + won + "&" + lost;
            }
            case "getidpushbyid.php":
            {
                var p = FindPlayer(Int("id"));
                return p.id + "&" + p.lg;
            }
            case "stats.php":
            {
                int id = Int("id");
                var pages = new List<string>();
                for (int c = -1; c < categories.Count; c++)
                {
                    var played = Finished(id).Where(g => c < 0 || g.mode / 10 == c).ToList();
                    int n = played.Count, won = played.Count(g => Score(g, id) > Score(g, Other(g, id))), lost = played.Count(g => Score(g, id) < Score(g, Other(g, id)));
                    var scores = played.Select(g => Math.Max(Score(g, id).Value, 0)).DefaultIfEmpty(0);
                    pages.Add(string.Join("&", n, won, lost, n > 0 ? won * 100 / n : 0, n - won - lost, scores.Max(), (int)scores.Average()));
                }
                return string.Join("&", pages);
            }
            case "changeinfo.php":
            {
                var p = FindPlayer(Int("id"));
                p.lg = Int("lg");
                p.avt = Int("avt");
                p.flag = Int("flag");
                return "1";
            }
            case "friendgetv3.php":
            {
                int id = Int("id");
                return List(friendships.Where(f => f.a == id || f.b == id).Select(f =>
                {
                    var o = FindPlayer(f.a == id ? f.b : f.a);
                    return f.id + "/" + o.nick + "/" + o.points + "/" + o.avt + "/" + o.flag + "/" + o.id;
                }));
            }
            case "friendadd.php":
            {
                int id = Int("id1");
                var o = players.FirstOrDefault(p => p.nick == q["id2"]);
                if (o == null) return "0";
                if (friendships.Any(f => (f.a == id && f.b == o.id) || (f.b == id && f.a == o.id))) return "2";
                friendships.Add(new Friendship { id = ++nextfriendship, a = id, b = o.id });
                return "1";
            }
            case "friendupdate.php":
                return friendships.RemoveAll(f => f.id == Int("idfriend")) > 0 ? "1" : "0";
            case "history2.php":
            {
                int id = Int("id");
                var p = FindPlayer(id);
                if (Int("page") == 0) p.seen = seq;
                var rows = games.Where(g => g.p1 == id || g.p2 == id).OrderByDescending(g => g.order).Skip(4 * Int("page")).Take(4);
                return List(rows.Select(g =>
                {
                    var o = FindPlayer(Other(g, id));
                    int? mine = Score(g, id), his = Score(g, Other(g, id));
                    string status = g.s2 == null ? (g.p2 == id ? "Your turn" : "Waiting") : mine > his ? "Victory" : mine < his ? "Defeat" : "Tie";
                    return Category(g.mode) + "%" + (g.s2 == null ? (mine?.ToString() ?? "-") : mine + "/" + his) + "%" + (o?.nick ?? "?") + "%" + g.created.ToString("dd/MM/yyyy")
                        + "%" + status + "%" + (o?.avt ?? 0) + "%" + (o?.flag ?? 0) + "%" + (o?.points ?? 0) + "%" + (o?.id ?? 0);
                }));
            }
        }
        return null;
    }
}
