/*
 * Covers registration, the main menu's player info, category and game lists, the version check, a
 * failed request, the game-list panels and the like bonus. Each test reads the client's screens
 * and checks the resulting server records.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void RegisterRefusesShortOrTakenNamesThenStoresThePlayer()
    {
        // With no stored player, start goes to the register scene.
        Load("start");
        Assert.Equal(1, Count("scene loaded: register"));
        // Characters other than letters are stripped, leaving abc. That name is refused with an
        // error, yet the register button stays enabled.
        Do("type objname a-b $c");
        Do("register goregister");
        Assert.Equal("abc", Obj("objname").GetComponent<InputField>().text);
        Assert.Equal("txterrorcontent", Text("objcontent"));
        Assert.Equal(0, Count("btnregister: disabled"));
        Do("register goavt 4");
        Do("register previousflag");
        Do("register previousflag");
        Do("type objname al ice");
        Do("register goregister", 1);
        // The name is stored locally and a server record is created for it.
        Assert.Equal("alice", PlayerPrefs.GetString("quizitname"));
        Assert.Equal("0&1&4&9&0&0&3.0", Server("maj2.php?nick=alice"));
        // With a stored player, start goes straight to main, which makes two loads counting the
        // one from registering.
        Load("start");
        Assert.Equal(2, Count("scene loaded: main"));

        // After the stored player is cleared, registering the same name again is refused and the
        // button is re-enabled.
        PlayerPrefs.DeleteAll();
        Load("start");
        Do("type objname alice");
        Do("register goregister", 1);
        Assert.Equal("txtexist", Text("objcontent"));
        Assert.True(Obj("btnregister").GetComponent<Button>().interactable);
    }

    [Fact]
    public void MainShowsThePlayerTheCategoriesAndBothLists()
    {
        int bob = Register("bobby");
        int alice = Register("alice");
        // Sets up one finished game won 250 to 100, one game waiting for the acting player and one
        // pending game of its own.
        Finish(bob, alice, 100, 250);
        Server($"gamecreate.php?id={bob}&idp2={alice}&mode=11");
        Server($"gamecreate.php?id={alice}&idp2=0&mode=20");
        Load("main");
        Assert.Equal("alice", Text("infouser/objname"));
        Assert.Equal("avt0", Obj("infouser/objavt").GetComponent<Image>().sprite.name);
        Assert.Equal("Level 1 : 25%", Text("objtextbar"));
        Assert.Equal("50", Text("objcoins"));
        Assert.True(Obj("btnnewgame").GetComponent<Button>().interactable);
        Assert.Equal(8, Obj("menu").GetComponent<menumanager>().listmode.Length);
        Assert.Equal("bobby", Text("entryyourturn(Clone)/objname"));
        Assert.Equal("(1)", Text("objnbryourturn"));
        Assert.Equal("(1)", Text("objnbrpending"));
        Assert.Equal("1", Text("objhistonotif"));

        // A game added on the server shows up after refreshmyturn without reloading main.
        Server($"gamecreate.php?id={bob}&idp2={alice}&mode=12");
        Do("menu refreshmyturn", 0.5);
        Assert.Equal("(2)", Text("objnbryourturn"));
    }

    [Fact]
    public void ANewerVersionLoadsUpdateAndAFailedRequestReloadsMainOnOk()
    {
        Register("alice");
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // Loading under a culture that writes decimals with a comma must still not trigger the
        // update scene.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Load("main");
        System.Globalization.CultureInfo.CurrentCulture = culture;
        Assert.Equal(0, Count("scene loaded: update"));
        // A server version above the client's loads the update scene.
        server.version = 3.1;
        Load("main");
        Assert.Equal(1, Count("scene loaded: update"));

        System.Environment.SetEnvironmentVariable("http_proxy", null);
        Load("main");
        Assert.True(Shown("popup"));
        Assert.Equal("strcontentconnectionerror", Text("objcontent"));
        Do("msg clickok");
        // One load from registering, three from Load and one from clicking OK make five.
        Assert.Equal(5, Count("scene loaded: main"));
    }

    [Fact]
    public void EntriesStartOrDeleteTheirGameAndThePanelsSwap()
    {
        int bob = Register("bobby");
        int alice = Register("alice");
        Server($"gamecreate.php?id={bob}&idp2={alice}&mode=11");
        Server($"gamecreate.php?id={alice}&idp2=0&mode=20");
        Load("main");
        Animator yourturn = Obj("panelyourturn").GetComponent<Animator>(), pending = Obj("panelpending").GetComponent<Animator>();
        Assert.Equal("max", yourturn.state);
        // Expanding the pending panel minimises the your-turn panel.
        Do("panelpending changepos");
        Assert.Equal(("mini", "max"), (yourturn.state, pending.state));

        Do("entrypending(Clone) letsdelete", 0.5);
        Assert.Equal("strdeleteok", Text("objcontent"));
        Assert.Equal("(0)", Text("objnbrpending"));
        // After the delete, the server holds no pending game for the player.
        Assert.Equal("0", Server($"getmypending2.php?id={alice}&lg=0"));

        Do("entryyourturn(Clone) letsgo", 1);
        Assert.False(Shown("main"));
        Assert.Equal(1, Count("objtxtload: txtjoin"));
    }

    [Fact]
    public void TheLikeBonusGivesAHundredCoinsOnce()
    {
        Register("alice");
        // The bonus stays hidden through four more loads and appears on the next one.
        for (int i = 0; i < 4; i++) Load("main");
        Assert.False(Shown("bonuslikefb"));
        Load("main");
        Assert.True(Shown("bonuslikefb"));
        Do("menu gofacebooklike");
        Assert.Equal(1, Count("open URL: https://www.facebook.com/quizithd/"));
        Load("main");
        // Opening the like page pays 100 coins on the next load, 50 + 100 = 150. A further load
        // pays nothing more.
        Assert.Equal(150, Coins);
        Load("main");
        Assert.Equal("150", Text("objcoins"));
    }
}
