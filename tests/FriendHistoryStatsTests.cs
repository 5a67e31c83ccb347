/*
 * Exercises the friends screen, the history pages and the statistics screen. Games and friendships
 * are seeded directly on the test server before main is loaded, so each screen has data to show.
 * The player registered last is the one acting in the client, and the other is the opponent.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendHistoryStatsTests : Play
{
    [Fact]
    public void FriendsAreAddedListedChallengedAndDeleted()
    {
        int bobby = Register("bobby");
        Register("alice");
        Do("menu clickfriend", 0.5);
        Do("type objfield nobody");
        Do("friend addfriend", 0.5);
        Assert.Equal("strnotfound", Text("objcontent"));
        Do("type objfield bobby");
        Do("friend addfriend", 1);
        Assert.Equal("stradded", Text("objcontent"));
        // A successful add clears the input field and lists the friend with their level.
        Assert.Equal("", Obj("objfield").GetComponent<InputField>().text);
        Assert.Equal("Level : 1", Text("entryfriend(Clone)/objlvl"));
        Do("type objfield bobby");
        Do("friend addfriend", 0.5);
        Assert.Equal("stralready", Text("objcontent"));
        // Clearing http_proxy makes the next request fail, and the connection-error text confirms
        // it. After the failure the add button is enabled again.
        System.Environment.SetEnvironmentVariable("http_proxy", null);
        Do("friend addfriend", 0.5);
        Assert.Equal("strcontentconnectionerror", Text("objcontent"));
        Assert.True(Obj("objbtnadd").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AFriendEntryChallengesOrDeletesAndAFacebookFriendOnlyLogs()
    {
        int bobby = Register("bobby");
        int alice = Register("alice");
        // The friendship is created on the server so that the friends screen opens with one entry.
        Server($"friendadd.php?id1={alice}&id2=bobby");
        Do("menu clickfriend", 1);
        Do("entryfriend(Clone) gochalenge");
        Assert.False(Shown("friend"));
        Assert.True(Shown("newphase2"));
        Do("menu clickfriend", 1);
        Do("entryfriend(Clone) deltefriendship", 1);
        Assert.Equal("strsuccesdelete", Text("objcontent"));
        // After the deletion the server reports zero valid friends for the acting player.
        Assert.Equal("0", Server($"friendgetv3.php?id={alice}&valid=1"));

        // A friend added through setupnewfbfriend gets no delete button and an 8x8 placeholder
        // picture. Challenging that friend only logs its id.
        Obj("friend").GetComponent<managefriend>().setupnewfbfriend("zoe", "42");
        Engine.Run(0.5);
        Assert.Equal("zoe", Text("entryfriend(Clone)/objname"));
        Assert.False(Shown("entryfriend(Clone)/objdelete"));
        Assert.Equal("picture 8x8", Obj("entryfriend(Clone)/objavt").GetComponent<Image>().sprite.name);
        Do("entryfriend(Clone) gochalenge");
        Assert.Equal(1, Count("log: Go chalenge FB user : 42"));
    }

    [Fact]
    public void HistoryPagesShowBothPlayersAndPayNewWinsOnce()
    {
        int bobby = Register("bobby");
        int alice = Register("alice");
        // Three games where the acting player scored 200 against 100 and two where they scored 50.
        // The newest rows are therefore defeats.
        for (int i = 0; i < 5; i++) Finish(bobby, alice, 100, i < 3 ? 200 : 50);
        Load("main");
        Assert.Equal("5", Text("objhistonotif"));
        Do("menu clickhistory", 1);
        Assert.Equal(("alice", "bobby", "Level 1"), (Text("row0/objname1"), Text("row0/objname2"), Text("row0/objlvl2")));
        Assert.Equal("50/100", Text("row0/objscore"));
        Assert.Equal("Defeat", Text("row0/objstatus"));
        // Opening history credits 20 coins on top of the starting 50.
        Assert.Equal(50 + 20, Coins);
        Assert.False(Shown("objarrowleft"));
        Assert.True(Shown("objarrowright"));
        // The next page holds the older 200/100 game and is the last page, so only the left arrow
        // remains.
        Do("history gonext", 1);
        Assert.Equal("200/100", Text("row0/objscore"));
        Assert.True(Shown("objarrowleft"));
        Assert.False(Shown("objarrowright"));
        Do("history goprevious", 1);
        // Paging back leaves the balance at 70, so results that were already paid are not paid
        // again.
        Assert.Equal(70, Coins);

        Do("history gofrienrequest 1", 1);
        Assert.Equal("bobby", Text("entryfriend(Clone)/objname"));
        Do("history gochallenge 1");
        Assert.True(Shown("newphase2"));
    }

    [Fact]
    public void StatsShowTheWholeGameThenEachCategoryAndWrapAround()
    {
        int bobby = Register("bobby");
        int alice = Register("alice");
        // One win (200 vs 100) in mode 1 and one loss (200 vs 300) in mode 71. These give the 2,
        // 1, 1 and 50% of the all-modes page.
        Finish(bobby, alice, 100, 200, 1);
        Finish(bobby, alice, 300, 200, 71);
        Load("main");
        Do("menu clickstats", 0.5);
        Assert.Equal(("strallmode", "2", "1", "1", "50%"), (Text("objtitre"), Text("stat0"), Text("stat1"), Text("stat2"), Text("stat3")));
        Do("stats gonext", 0.5);
        Assert.Equal(("History", "1", "200"), (Text("objtitre"), Text("stat0"), Text("stat5")));
        Do("stats goprevious", 0.5);
        // Two steps back from History pass the all-modes page and wrap to Literature, the last
        // category. Its one game was the loss, hence 0%. One step forward wraps back to all modes.
        Do("stats goprevious", 0.5);
        Assert.Equal(("Literature", "1", "0%"), (Text("objtitre"), Text("stat0"), Text("stat3")));
        Do("stats gonext", 0.5);
        Assert.Equal("strallmode", Text("objtitre"));
    }
}
