/*
 * Plays whole games through the client: random matchmaking, friend challenges, answer timing, a
 * failed question load, the joker and the second player's outcomes. Answers and Answer decide how
 * many or which answers are right. As switches the client to the other registered player so both
 * sides of one game can be played.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void TwoPlayersPlayARandomGameAndSeeTheirResults()
    {
        int bobby = Register("bobby");
        Register("alice");
        // The first player answers three right and waits for an opponent, so the opponent's score
        // shows as ???.
        RandomGame(3);
        Assert.Equal("300/???", Text("objscores"));
        Assert.Equal("txtwaiting", Text("objresult"));
        Assert.Equal(1, Count("rate: animation goshow"));
        Assert.Equal(1, Count("ad: interstitial shown"));

        // The other player's random game joins the waiting one. That player loses 200 to 300 and
        // the first player is sent a push notice.
        As(bobby, "bobby");
        RandomGame(2);
        Assert.Equal(1, Count("objtxtload: txtjoin"));
        Assert.Equal("200/300", Text("objscores"));
        Assert.Equal("txtdefeaite", Text("objresult"));
        Assert.Equal("alice", Text("result/objname2"));
        Assert.Equal("Level 1 : 20%", Text("result/objtxtpoint"));
        Assert.Equal("0%", Text("objstats2"));
        Assert.Equal(1, Count("push to alice: The game against bobby is now over. Come back and check the result"));
        Assert.Equal(2, Count("ad: interstitial shown"));

        Do("result goaddfriend", 1);
        Assert.Equal("stradded", Text("objcontent"));
        Assert.Equal("alice", Text("entryfriend(Clone)/objname"));
    }

    [Fact]
    public void AFriendsChallengeWaitsInTheirTurnAndARematchChallengesAgain()
    {
        int bobby = Register("bobby");
        int alice = Register("alice");
        // Challenges the friend by id, then picks a category and a subcategory.
        Do("menu chalengefriend " + bobby);
        Do("menu clickfirstcat 2", 1);
        Do("menu clicksubcat 0");
        Answers(1);
        Assert.Equal("bobby", Text("result/objname2"));
        Assert.Equal("alice vs bobby", Text("objtitlestats"));
        Assert.Equal(1, Count("push to bobby: alice just challenge you."));

        As(bobby, "bobby");
        // The challenged player finds the game in their turn list. Equal answer counts end in a
        // tie.
        Do("entryyourturn(Clone) letsgo");
        Answers(1);
        Assert.Equal("txttie", Text("objresult"));
        Do("result rematch", 1);
        Assert.True(Shown("newphase2"));
        Do("menu clickfirstcat 4", 1);
        Do("menu clicksubcat 1", 1);
        // The rematch puts a new game in the first player's turn list, which the server reply
        // reflects.
        Assert.StartsWith("1&", Server($"getmyturn.php?id={alice}&lg=0"));
    }

    [Fact]
    public void AnAnswerScoresByTimeLeftAndTimesOutWrong()
    {
        Register("alice");
        StartRandomGame();
        // A right answer given at once scores 100.
        Engine.Run(4);
        Do(Answer(true) + " onclick");
        Assert.Equal("100 points", Text("game/objtxtpoint"));
        Engine.Run(1.2 + 3);
        Do(Answer(true) + " onclick");
        // The second right answer comes 3 s into its timer and gains 86 to 91, less than 100
        // because time has passed.
        int gained = int.Parse(Regex.Match(Text("game/objtxtpoint"), @"\d+").Value) - 100;
        Assert.InRange(gained, 86, 91);
        // The low-timer sound plays before the timeout. The wrong-answer sound only plays once the
        // timer runs out 1.5 s later.
        Engine.Run(1.2 + 8.5);
        Assert.Equal(1, Count("objsoundtimerlow: sound"));
        Assert.Equal(0, Count("objaudiowrong: sound"));
        Engine.Run(1.5);
        Assert.Equal(1, Count("objaudiowrong: sound"));
    }

    [Fact]
    public void AQuestionThatFailsToLoadShowsTheErrorAndTheGameDoesNotStart()
    {
        Register("alice");
        Do("menu clicknewgame");
        Do("menu clickrandom");
        Do("menu clickfirstcat 3", 1);
        Program.Do("menu clicksubcat 1");
        while (!Out.Contains("1/6")) Engine.Run(0.02);
        server.Stop();
        Engine.Run(4);
        Assert.Equal("strcontentconnectionerror", Text("objcontent"));
        Assert.Equal(0, Count("objaudiobeep: sound"));
    }

    [Fact]
    public void TheJokerTakesTwoWrongAnswersForFiftyCoins()
    {
        Register("alice");
        StartRandomGame();
        Engine.Run(4);
        // The joker costs all 50 coins, hides its button and disables two answers.
        Do("game joker");
        Assert.Equal(0, Coins);
        Assert.False(Shown("objbtnjoker"));
        Assert.Equal(2, System.Array.FindAll(Obj("game").GetComponent<managegame>().objanswer, a => !a.GetComponent<Button>().interactable).Length);
        Do(Answer(true) + " onclick", 1.3);
        // With no coins left on the next question, the joker charges nothing and disables no
        // answer.
        Do("game joker");
        Assert.Equal(0, Coins);
        Assert.All(Obj("game").GetComponent<managegame>().objanswer, a => Assert.True(a.GetComponent<Button>().interactable));
    }

    [Theory]
    [InlineData(100, 3, "txtvictoire", "300/100", 15)]
    [InlineData(300, 1, "txtdefeaite", "100/300", 0)]
    [InlineData(200, 2, "txttie", "200/200", 0)]
    [InlineData(-1, 0, "txtvictoire", "txtwindeco", 5)]
    public void TheSecondPlayerWinsLosesTiesOrWinsByTheOpponentLeaving(int his, int right, string result, string scores, int coins)
    {
        int bobby = Register("bobby");
        int alice = Register("alice");
        // The game id is the part of the server reply before the first slash.
        var game = Server($"gamecreate.php?id={bobby}&idp2={alice}&mode=31").Split('/')[0];
        // When his is -1 no first-player score is posted, which is treated as the opponent
        // leaving. That case pays 5 coins, a 300 to 100 win pays 15, and a loss or tie pays
        // nothing.
        if (his >= 0) Server($"p1score2.php?score={his}&idg={game}");
        Load("main");
        Do("entryyourturn(Clone) letsgo");
        Answers(right);
        Assert.Equal(result, Text("objresult"));
        Assert.Equal(scores, Text("objscores"));
        Assert.Equal(50 + coins, Coins);
    }
}
