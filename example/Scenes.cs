// The host's part, as the engine does it with the game's scene files: the scenes' objects, the scripts
// on them and what an inspector holds. Where a field is left empty here, it gets the inspector's
// plain value (Fill): a child object of the field's name, a text per language that is the field's
// name, a blank sprite of that name.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App42Sample.Push;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects by hand; every builder runs inside Engine.Load, where Awake is held
/// back until the whole scene exists and the changes made while building print nothing.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Only builders are registered here, and Engine.Load runs one each time its scene loads, so
    /// every load starts from new objects. The start scene holds nothing but managestart, which
    /// moves on to register or main.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("start", () => Obj("start").AddComponent<managestart>());
        Engine.AddScene("register", BuildRegister);
        Engine.AddScene("main", BuildMain);
    }

    /// <summary>
    /// A null parent makes a root object. Passing true changes nothing, because a new object is
    /// already active. Passing false hides the object, and through activeInHierarchy every child
    /// placed under it as well.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Copies are numbered from 0: Objs("cat", 3, p) gives cat0, cat1 and cat2 under p.
    /// </summary>
    static GameObject[] Objs(string name, int n, GameObject parent, bool active = true) =>
        Enumerable.Range(0, n).Select(i => Obj(name + i, parent, active)).ToArray();

    /// <summary>
    /// Sprites use the same numbering: Sprites("flag", 2) gives flag0 and flag1.
    /// </summary>
    static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = name + i }).ToArray();

    /// <summary>
    /// Sets only public instance fields that are still null, so it must run after a builder has
    /// done its own wiring. Only GameObject, string[] and Sprite fields get a value; GameObject[]
    /// and int[] fields keep whatever the builder set. The three strings line up with language
    /// indexes 0 to 2, the values that scripts read through quizitlg. Fill visits only the scripts
    /// that exist when it starts, and the objects it creates carry none.
    /// </summary>
    static void Fill()
    {
        foreach (var s in Engine.Scripts())
            foreach (var f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(s) != null) continue;
                // The child is made under the script's own object. Inside a prefab it is therefore
                // copied with the prefab, and Engine.Clone points the copy's field at the copied
                // child.
                if (f.FieldType == typeof(GameObject)) f.SetValue(s, Obj(f.Name, s.gameObject));
                if (f.FieldType == typeof(string[])) f.SetValue(s, new[] { f.Name, f.Name, f.Name });
                if (f.FieldType == typeof(Sprite)) f.SetValue(s, new Sprite { name = f.Name });
            }
    }

    /// <summary>
    /// Each scene build makes one message popup, and every manager that is given it shares it; its
    /// popup child starts hidden.
    /// </summary>
    static GameObject Popup()
    {
        var msg = Obj("msg");
        msg.AddComponent<managepopmsg>().objpop = Obj("popup", msg, false);
        return msg;
    }

    static void BuildRegister()
    {
        var r = Obj("register").AddComponent<manageregister>();
        r.objmsg = Popup();
        // Ten avatar children and ten flag sprites, indexed 0 to 9.
        r.objavts = Objs("avt", 10, r.gameObject);
        r.spriteflags = Sprites("flag", 10);
        Obj("btnregister");
        Fill();
    }

    /// <summary>
    /// Of the root panels, only menu and main start visible. wait, game, result, friend, setting
    /// and the unlock popup start hidden and are handed to the managers below as shared objects.
    /// </summary>
    static void BuildMain()
    {
        var msg = Popup();
        var wait = Obj("wait", null, false);
        var menu = Obj("menu");
        var main = Obj("main");
        var game = Obj("game", null, false);
        var result = Obj("result", null, false);
        var friend = Obj("friend", null, false);
        var setting = Obj("setting", null, false);
        var popavt = Obj("popunlockavt", null, false);

        // menumanager lives on menu, which is also its objme; the other managers point back to
        // menu as objmanage or objmanager.
        var m = menu.AddComponent<menumanager>();
        m.objmsg = msg;
        m.objme = menu;
        m.objwait = wait;
        m.objmain = main;
        m.objgame = game;
        m.objfriend = friend;
        m.objsetting = setting;
        m.objhisto = Obj("history", null, false);
        m.objstats = Obj("stats", null, false);
        m.objshop = Obj("store", null, false);
        m.spriteavt = Sprites("avt", 10);
        m.spriteflag = Sprites("flag", 10);
        m.spritesublevel = Sprites("sublevel", 9);
        m.objbtnnewgame = Obj("btnnewgame", main);
        m.objbtnnewgame.GetComponent<Button>().interactable = false;
        m.objbonuslikefb = Obj("bonuslikefb", main, false);
        m.objnewgame = Obj("newgame", main, false);
        m.objnewphase1 = Obj("newphase1", m.objnewgame);
        m.objnewphase2 = Obj("newphase2", m.objnewgame, false);
        m.objnewphase3 = Obj("newphase3", m.objnewgame, false);
        m.objlistcat = Objs("cat", 8, m.objnewphase2);
        m.objlistcattoanim = Objs("catanim", 8, m.objnewphase2);
        m.objlistsubcat = Objs("subcat", 9, m.objnewphase3);
        m.objlistsubcattoanim = Objs("subcatanim", 9, m.objnewphase3);
        m.objlistsubcatimpar = Objs("subcatodd", 3, m.objnewphase3);
        m.objlistsubcattoanimimpair = Objs("subcatanimodd", 3, m.objnewphase3);
        m.objinfouser = Obj("infouser", main);
        m.objinfouser.AddComponent<setplayer>();
        // Engine.Asset keeps these templates out of play. An asset is never active in the
        // hierarchy, so its scripts get no Awake, Start or Update; only copies made by
        // Object.Instantiate run.
        m.prefabpending = Engine.Asset(Obj("entrypending"));
        m.prefabpending.AddComponent<manageentrypenginglist>();
        m.prefabyourturn = Engine.Asset(Obj("entryyourturn"));
        m.prefabyourturn.AddComponent<manageentryyourturnlist>();
        m.objpanelyourturn = Obj("panelyourturn", main);
        m.objpanelpending = Obj("panelpending", main);
        m.parentmyturn = Obj("listyourturn", m.objpanelyourturn);
        m.parentpending = Obj("listpending", m.objpanelpending);
        // Both panels use the same class, and each names the other as otherpanel.
        var yourturn = m.objpanelyourturn.AddComponent<managepanelyourturn>();
        var pending = m.objpanelpending.AddComponent<managepanelyourturn>();
        yourturn.otherpanel = m.objpanelpending;
        pending.otherpanel = m.objpanelyourturn;
        foreach (var panel in new[] { m.objpanelyourturn, m.objpanelpending })
        {
            var a = panel.GetComponent<Animator>();
            a.states = new Dictionary<string, string> { ["gogrow"] = "max", ["goungrow"] = "mini" };
            a.state = "mini";
        }

        var g = game.AddComponent<managegame>();
        g.objmsg = msg;
        g.objmanage = menu;
        g.objme = game;
        g.objwait = wait;
        g.objresult = result;
        // Four answer buttons, each with a text child and a hidden good mark that
        // settxtanswer.questionover shows.
        g.objanswer = Objs("answer", 4, game);
        foreach (var answer in g.objanswer)
        {
            var s = answer.AddComponent<settxtanswer>();
            s.objgame = game;
            s.objtxt = Obj(answer.name + "text", answer);
            s.objgood = Obj(answer.name + "good", answer, false);
        }

        var r = result.AddComponent<manageresult>();
        r.objmsg = msg;
        r.objmanage = menu;
        r.objme = result;
        r.objmain = main;
        r.objfriend = friend;
        r.objwait = wait;
        // Fifteen coin objects, all hidden at first.
        r.objcoinstoanim = Objs("coin", 15, result, false);
        r.objnothing = Obj("nothing", result, false);
        r.objads = Obj("ads", result);
        r.objads.AddComponent<showinter>();
        r.objrateanim = Obj("rate", result);
        r.objrateanim.AddComponent<rateus>().objmsg = msg;

        var f = friend.AddComponent<managefriend>();
        f.objmsg = msg;
        f.objmanager = menu;
        f.objme = friend;
        f.objwait = wait;
        f.prefablist = Engine.Asset(Obj("entryfriend"));
        f.prefablist.AddComponent<manageentrylistfriend>();

        var h = m.objhisto.AddComponent<managehistory>();
        h.objmsg = msg;
        h.objmanager = menu;
        h.objwait = wait;
        // Four history rows, the same number the server's history2.php returns per page.
        h.objentries = Objs("row", 4, m.objhisto);
        foreach (var row in h.objentries) row.AddComponent<setuphistory>();

        var st = m.objstats.AddComponent<managestats>();
        st.objmsg = msg;
        st.objmanager = menu;
        st.objwait = wait;
        st.objtoanim = Objs("statanim", 6, m.objstats);
        // Only the sixth animated stat, index 5, gets a controller; triggers sent to the others
        // leave their state unchanged.
        st.objtoanim[5].GetComponent<Animator>().states = new Dictionary<string, string> { ["gohide"] = "hide", ["goshow"] = "show" };
        st.objresult = Objs("stat", 6, m.objstats);

        var se = setting.AddComponent<managesetiing>();
        se.objmsg = msg;
        se.objmenu = menu;
        se.objme = setting;
        se.objwait = wait;
        se.objavtslctd = Objs("avtslctd", 10, setting);
        se.objlg = Objs("lg", 3, setting);
        // Avatars 5 to 9 get a locked entry, and each entry knows its number, the setting panel
        // and the shared unlock popup.
        for (int n = 5; n < 10; n++)
        {
            var locked = Obj("lockedavt" + n, setting).AddComponent<manageunlockavatar>();
            locked.nbr = n;
            locked.settingmanager = setting;
            locked.objpopunlockavt = popavt;
        }
        var pop = popavt.AddComponent<managepopunlockavt>();
        pop.objmanager = menu;
        pop.objsetting = setting;
        pop.objmsg = msg;
        // Prices are indexed by avatar number. Avatars 0 to 4 cost nothing, and avatar 7 costs
        // price[7] = 300, which gounlock compares with quizitcoinamount.
        pop.price = new[] { 0, 0, 0, 0, 0, 100, 200, 300, 400, 500 };

        var pay = Obj("paiement").AddComponent<paiement>();
        pay.objmanage = menu;
        pay.objwait = wait;
        pay.objstore = m.objshop;

        Obj("share").AddComponent<postfb>().objmanager = menu;
        Obj("notification").AddComponent<managenotification>();
        Obj("PushSampleIOS").AddComponent<PushScript>();
        // Fill runs after all the wiring above, so it fills only what was left empty.
        Fill();
        // objsounds is built after Fill because its entries are fields that Fill gives their
        // objects; read any earlier, they would still be null.
        var pm = msg.GetComponent<managepopmsg>();
        m.objsounds = new[] { pm.objaudiofail, pm.objaudioerror, g.objsoundtimerlow, g.objaudiocorrect, g.objaudiowrong, g.objaudioload, g.objaudiobeep, g.objaudiodblbip,
            r.objsoundvictory, r.objsoundloose, r.objaudiowait, yourturn.objsoundappear, yourturn.objsounddisapear, pending.objsoundappear, pending.objsounddisapear };
    }
}
