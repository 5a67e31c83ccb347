/*
 * Plays the settings, avatar purchase, in-app pack, social posts, rating and reminder features
 * through the Play harness's scripted commands. It checks their effects on screens, stored
 * preferences, the coin balance and the test server. Every test starts by registering a player.
 * The counts below assume that registering leaves 50 coins and one load of the main scene.
 */
using SA.Pattern;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExtrasTests : Play
{
    [Fact]
    public void SettingsStoreAChangeAndReloadOrJustClose()
    {
        int alice = Register("alice");
        Do("menu clicksetting");
        // Closing settings with nothing changed leaves the main-scene count at the single load
        // from registering, so gook only reloads when a setting changed.
        Do("setting gook");
        Assert.False(Shown("setting"));
        Assert.Equal(1, Count("scene loaded: main"));

        Do("menu clicksetting");
        Do("setting changeavt 2");
        Do("setting previousflag");
        Do("setting setlanguage 1");
        // The avatar, flag and language changes are sent to the server and main is reloaded, which
        // brings the count to two.
        Do("setting gook", 1);
        Assert.Equal(2, Count("scene loaded: main"));
        Assert.Equal("0&1&2&0&1&0&3.0", Server("maj2.php?nick=alice"));
        Assert.Equal("avt2", Obj("infouser/objavt").GetComponent<Image>().sprite.name);

        Do("menu clicksetting");
        // With sound off, the not-found reply to an add-friend request plays no error sound.
        // Turning sound back on makes the same request play it exactly once.
        Do("setting changesound false");
        Do("setting gook", 1);
        Assert.Equal(3, Count("scene loaded: main"));
        Do("menu clickfriend");
        Do("type objfield x");
        Do("friend addfriend", 0.5);
        Assert.Equal("strnotfound", Text("objcontent"));
        Assert.Equal(0, Count("objaudioerror: sound"));

        Do("menu clicksetting");
        Do("setting changesound true");
        Do("setting gook", 1);
        Do("menu clickfriend");
        Do("type objfield x");
        Do("friend addfriend", 0.5);
        Assert.Equal(1, Count("objaudioerror: sound"));
    }

    [Fact]
    public void ALockedAvatarIsBoughtWithEnoughCoinsOnly()
    {
        Register("alice");
        Do("menu clicksetting");
        Do("lockedavt6 onclick");
        Assert.Equal("200", Text("objprice"));
        Do("popunlockavt gounlock");
        Assert.Equal("strnotenough", Text("objcontent"));
        Assert.False(PlayerPrefs.HasKey("quizitavatar6"));

        // 250 coins minus the 200 price shown above leaves the 50 asserted next.
        PlayerPrefs.SetInt("quizitcoinamount", 250);
        Do("popunlockavt gounlock");
        Assert.Equal(50, Coins);
        Assert.False(Shown("popunlockavt"));
        Assert.True(Shown("avtslctd6"));
        // After switching to another avatar, clicking the bought one selects it directly instead
        // of reopening the purchase popup.
        Do("setting changeavt 0");
        Do("lockedavt6 onclick");
        Assert.False(Shown("popunlockavt"));
        Assert.True(Shown("avtslctd6"));
    }

    [Fact]
    public void APackIsUnpaidUnlessPaidThenGivesCoinsAndEndsTheAds()
    {
        Register("alice");
        Load("main");
        Do("menu clickshop");
        Assert.True(Shown("store"));
        Do("paiement gobuypack quizitcoinpack2");
        // Without PayNextPurchase the purchase fails and the balance stays at the starting 50.
        Assert.Equal(1, Count("dialog Product Purchase Failed: 1 not paid"));
        Assert.Equal(50, Coins);

        AndroidInAppPurchaseManager.Instance.PayNextPurchase();
        Do("paiement gobuypack quizitcoinpack2");
        // The starting 50 plus the pack's 600 gives 650. The paid pack also stops the interstitial
        // ad in the following game.
        Assert.Equal(650, Coins);
        Assert.Equal("strcontentbonus 600 strtxtcoinslg", Text("objcontent"));
        Assert.False(Shown("store"));
        RandomGame(0);
        Assert.Equal(0, Count("ad: interstitial shown"));
    }

    [Fact]
    public void APostPaysTenCoinsOncePerScreenForFivePosts()
    {
        Register("alice");
        // Two posts on the same screen pay only once: 50 + 10 = 60.
        Do("share gopostfb true");
        Do("share goposttw false");
        Assert.Equal(60, Coins);
        // Each reload allows another paid post, yet the balance only reaches 100 = 60 + 4 × 10.
        // Payment therefore stops after five paid posts in total.
        for (int i = 0; i < 5; i++)
        {
            Load("main");
            Do("share goposttw false");
        }
        Assert.Equal(100, Coins);
        // A failed post result, fed straight to the social manager, shows the failure dialog.
        IOSSocialManager.OnFacebookPostResult(new ISN_Result(false));
        Assert.Equal(1, Count("dialog Facebook: Post failed! :("));
    }

    [Fact]
    public void RatingOpensTheStoreFromThreeStarsAndIsOfferedOnce()
    {
        Register("alice");
        RandomGame(0);
        // A two-star rating only thanks the player, while three stars opens the store page.
        Do("type rate 2");
        Do("rate gorate", 2);
        Assert.Equal("txtthanks", Text("objcontent"));
        Assert.Equal(0, Count("open URL: https://play.google.com/store/apps/details?id=com.lanrotro.quizit"));
        Do("type rate 3");
        Do("rate gorate");
        Assert.Equal(1, Count("open URL: https://play.google.com/store/apps/details?id=com.lanrotro.quizit"));
        Do("result gohome", 1);
        // In a later game the rating prompt is not offered again; the nothing object is shown in
        // its place.
        RandomGame(0);
        Assert.True(Shown("nothing"));
    }

    [Fact]
    public void EachStartOfMainSchedulesTenReminders()
    {
        Register("alice");
        Load("main");
        var scheduled = Singleton<AndroidNotificationManager>.instance.scheduled;
        Assert.Equal(10, scheduled.Count);
        // The delays are 12 h, 24 h and 48 h for the first three reminders and 9 days for the
        // tenth.
        Assert.Equal(new[] { "txtnotif1 in 43200 s", "txtnotif2 in 86400 s", "txtnotif3 in 172800 s" }, scheduled.GetRange(0, 3));
        Assert.Equal("txtnotif4 in 777600 s", scheduled[9]);
    }
}
