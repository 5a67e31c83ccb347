// Test helpers: a new server stand-in for each test, the scenes as example/ builds them, typed lines as
// the host takes them, and what is shown.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly GameServer server = new GameServer();
    readonly StringWriter output = new StringWriter();
    static readonly FieldInfo good = typeof(settxtanswer).GetField("good", BindingFlags.NonPublic | BindingFlags.Instance);

    static Play() => Scenes.Register();

    protected Play()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Start(0));
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
    }

    public void Dispose() => server.Stop();

    protected string Out => output.ToString();
    protected int Count(string line) => Regex.Matches(Out, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    protected static void Do(string line, double seconds = 0.1)
    {
        Program.Do(line);
        Engine.Run(seconds);
    }

    protected static void Load(string scene)
    {
        Engine.Load(scene);
        Engine.Run(1);
    }

    // PARENT/NAME or NAME: the newest object of that name
    protected static GameObject Obj(string path)
    {
        var p = path.Split('/');
        return Engine.objects.Last(o => o.name == p[^1] && (p.Length == 1 || o.transform.parent?.gameObject.name == p[0]));
    }

    protected static string Text(string path) => Obj(path).GetComponent<TextMeshProUGUI>().text;
    protected static bool Shown(string path) => Obj(path).activeInHierarchy;
    protected static int Coins => PlayerPrefs.GetInt("quizitcoinamount");
    protected static string Server(string page) => new WWW("http://www.quizserver.example/quizit/" + page).text;

    // registers on a new phone through the register scene, ends in "main"; the player's id
    protected static int Register(string nick)
    {
        PlayerPrefs.DeleteAll();
        Load("start");
        Do("type objname " + nick);
        Do("register goregister", 1);
        return PlayerPrefs.GetInt("quizitid");
    }

    // the same phone, now that player's
    protected static void As(int id, string nick)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("quizitid", id);
        PlayerPrefs.SetString("quizitname", nick);
        Load("main");
    }

    protected static string Answer(bool right) =>
        Enumerable.Range(0, 4).Select(i => "answer" + i).First(n => Obj(n).GetComponent<Button>().interactable && (bool)good.GetValue(Obj(n).GetComponent<settxtanswer>()) == right);

    // plays the six questions of a game that is loading: the first `right` ones rightly at once, the rest wrongly
    protected static void Answers(int right)
    {
        Engine.Run(4);
        for (int q = 0; q < 6; q++) Do(Answer(q < right) + " onclick", 1.3);
        Engine.Run(4);
    }

    protected static void StartRandomGame()
    {
        Do("menu clicknewgame");
        Do("menu clickrandom");
        Do("menu clickfirstcat 3", 1);
        Do("menu clicksubcat 1");
    }

    protected static void RandomGame(int right)
    {
        StartRandomGame();
        Answers(right);
    }

    // a game that the two players finished, straight on the server
    protected static void Finish(int p1, int p2, int s1, int s2, int mode = 11)
    {
        var id = Server($"gamecreate.php?id={p1}&idp2={p2}&mode={mode}").Split('/')[0];
        Server($"p1score2.php?score={s1}&idg={id}");
        Server($"gamejoin.php?idp={p2}&idg={id}");
        Server($"p2score.php?score={s2}&idg={id}");
    }
}
