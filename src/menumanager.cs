/*
 * Drives the main menu scene: on start it restores the player's saved settings, builds the server
 * query strings and launches parallel requests for the profile, the games awaiting the player's
 * turn, the category list and the history badge. Server replies are plain text split on '&', '/',
 * '%' or '*', with a leading count followed by that many entries. The parsed values fill the user
 * card, the coin label and two scrolling game lists built from prefabs. The new-game flow goes
 * from a first-level mode to a sub-category and then hands a category id to managegame. Coins live
 * only in PlayerPrefs, and every reward passes through setupbonus.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class menumanager : MonoBehaviour
{
    public GameObject objmsg;
    public GameObject objme;
    public GameObject objwait;

    /// <summary>
    /// Every localized string array here is indexed by lg, so each needs an entry for every
    /// language value stored in PlayerPrefs.
    /// </summary>
    public string[] strtitlemsgerror;
    public string[] strcontentconnectionerror;

    public string[] strtitleok;
    public string[] strdeleteok;

    public string[] strtitlemsgbonus;
    public string[] strcontentbonus;
    public string[] strtxtcoinslg;

    /// <summary>
    /// lg, id and name are read once in Start and reused to build every query string.
    /// </summary>
    private int lg;
    private int id;
    public string name;
    public int point;
    public int avt;
    public int flag;
    public int coins;
    private bool pro;
    private int nbrhistonotif;
    public string[] listmode;

    /// <summary>
    /// Loop counter shared by several methods and coroutines; instantiepending and
    /// instantieyourturn also read its final value after their loops to size the content panels.
    /// </summary>
    private int i;
    public Sprite[] spriteflag;
    public Sprite[] spriteavt;
    public Sprite[] spritesublevel;
    public GameObject objinfouser;
    public GameObject objcoins;

    public string[] splitpending;
    int nbrpending;
    public GameObject[] objlistpending;
    public GameObject prefabpending;
    public GameObject parentpending;
    public GameObject objnbrpending;
    public GameObject objpanelpending;

    public string[] splitmyturn;
    int nbrmyturn;
    public GameObject[] objlistyourturn;
    public GameObject prefabyourturn;
    public GameObject parentmyturn;
    public GameObject objnbryourturn;
    public GameObject objpanelyourturn;

    public GameObject objhistonotif;
    public GameObject objhisto;
    public GameObject objfriend;
    public GameObject objstats;
    public GameObject objsetting;
    public GameObject objshop;
    public GameObject objbtnnewgame;
    public GameObject objnewgame;
    public GameObject objnewphase1;
    public GameObject objnewphase2;
    public GameObject objnewphase3;

    public GameObject[] objlistcat;
    public GameObject[] objlistcattoanim;
    /// <summary>
    /// The chosen first-level folder, set by clickfirstcat and combined with the sub-category index
    /// in clicksubcat.
    /// </summary>
    private int folderslctd;
    private int lengthfolder;
    private string[] listsubfolder;
    public GameObject[] objlistsubcat;
    public GameObject[] objlistsubcattoanim;
    public GameObject[] objlistsubcatimpar;
    public GameObject[] objlistsubcattoanimimpair;

    /// <summary>
    /// Zero means a random opponent; a positive value is the friend id to challenge, set by
    /// chalengefriend and cleared by clickrandom.
    /// </summary>
    private int angainstplayerid;
    private bool ischoosefriend;

    public GameObject objmain;
    public GameObject objgame;
    public GameObject[] objsounds;
    public GameObject objbonusnotif;
    public GameObject objnotif;
    public GameObject objnotif2;
    public GameObject objbonuslikefb;

    /// <summary>
    /// Compared with the version field of the profile reply; a higher server value sends the player
    /// to the update scene.
    /// </summary>
    private float version = 3.0f;
    string urlmaj = "http://www.valnotec.com/quizit/maj2.php?nick=";
    string urlgetpending = "http://www.valnotec.com/quizit/getmypending2.php?id=";
    string urlmyturn = "http://www.valnotec.com/quizit/getmyturn.php?id=";
    string urldeletegame = "http://www.valnotec.com/quizit/deletegame.php?idg=";
    string urllistfolder = "http://www.valnotec.com/quizit/listfolder.php?";
    string urlhistonotif = "http://www.valnotec.com/quizit/newover.php?nick=";
    /// <summary>
    /// Reused cursor for placing list rows; both instantiate methods reset its y to -125 before
    /// laying out rows.
    /// </summary>
    Vector3 v3start = new Vector3(0.0f, -125.0f, 0.0f);
    Vector3 v3scale = new Vector3(1.0f, 1.0f, 1.0f);

    //PUSH
    string urlregistermypush = "http://www.valnotec.com/quizit/setmypushid.php?id=";
    string urlapplybonus = "http://www.valnotec.com/quizit/bonusplayer.php?idp=";

    void Start()
    {
        // The wait overlay stays up until getfolders or error hides it.
        objwait.SetActive(true);
        lg = PlayerPrefs.GetInt("quizitlg");
        id = PlayerPrefs.GetInt("quizitid");
        name = PlayerPrefs.GetString("quizitname");
        // Sound stays on unless the key exists and holds 0, so a fresh install is unmuted.
        bool issound = true;
        if (PlayerPrefs.HasKey("quizitsound"))
        {
            if (PlayerPrefs.GetInt("quizitsound") == 0)
            {
                issound = false;
            }
        }
        for (i = 0; i < objsounds.Length; i++)
        {
            objsounds[i].GetComponent<AudioSource>().mute = !issound;
        }
        // Counts menu openings. On the sixth, if the like bonus was never given, the counter drops
        // back to 1 and the like panel shows, so the panel returns every five openings after that.
        if (PlayerPrefs.HasKey("quizitopenmain"))
        {
            PlayerPrefs.SetInt("quizitopenmain", PlayerPrefs.GetInt("quizitopenmain") + 1);
        }
        else
        {
            PlayerPrefs.SetInt("quizitopenmain", 1);
        }
        if (PlayerPrefs.GetInt("quizitopenmain") == 6)
        {
            if (!PlayerPrefs.HasKey("quizitbonusfblike"))
            {
                PlayerPrefs.SetInt("quizitopenmain", 1);
                objbonuslikefb.SetActive(true);
            }
        }
        // gofacebooklike leaves this key before opening the page; on the next menu start it is
        // swapped for the permanent like flag and 100 coins are granted once.
        if (PlayerPrefs.HasKey("quizitgivebonusfacebook"))
        {
            PlayerPrefs.DeleteKey("quizitgivebonusfacebook");
            PlayerPrefs.SetInt("quizitbonusfblike",1);
            setupbonus(100);
        }
        // Query parameters are appended to the base strings in place, which relies on Start
        // running only once per component.
        urlmaj = urlmaj + WWW.EscapeURL(name);
        urlgetpending = urlgetpending + id.ToString() + "&lg=" + lg.ToString();
        urlmyturn = urlmyturn + id.ToString() + "&lg=" + lg.ToString();
        urllistfolder = urllistfolder + "lg=" + lg.ToString();
        urlhistonotif = urlhistonotif + id.ToString();
        // These four requests run concurrently; getpending is started later by getfolders, not
        // here.
        StartCoroutine(gomaj());
        StartCoroutine(getmyturn());
        StartCoroutine(getfolders());
        StartCoroutine(gethistonotif());
    }

    //CLICK MENU
    public void clicksetting()
    {
        objsetting.SetActive(true);
        objsetting.GetComponent<managesetiing>().loadsetting();
    }
    public void clickshop()
    {
        objshop.SetActive(true);
    }
    public void clickhistory()
    {
        // Opening history clears the badge and hands the unread count to managehistory before
        // resetting it to zero.
        objhistonotif.GetComponent<TextMeshProUGUI>().text = " ";
        objhisto.SetActive(true);
        objhisto.GetComponent<managehistory>().gohisto(nbrhistonotif);
        nbrhistonotif = 0;
    }
    public void clickstats()
    {
        objstats.SetActive(true);
        objstats.GetComponent<managestats>().gostats();
    }
    public void clickfriend()
    {
        objfriend.SetActive(true);
        objfriend.GetComponent<managefriend>().getfriend();
    }

    public void chalengefriend(int idfriend)
    {
        // Skips the opponent choice: the friend becomes the opponent and the first-level category
        // animation starts at once; getfolders also calls this for a stored rematch.
        objnewgame.SetActive(true);
        ischoosefriend = true;
        angainstplayerid = idfriend;
        objnewphase1.GetComponent<Animator>().SetTrigger("gohide");
        objnewphase2.SetActive(true);
        StartCoroutine(showcatanim("goshow"));
    }

    public void clicknewgame()
    {
        // Ignored while the new-game panel or the friend list is already open, so repeated taps
        // don't retrigger the show animation.
        if (!objnewgame.active && !objfriend.active)
        {
            objnewgame.SetActive(true);
            objnewphase1.GetComponent<Animator>().SetTrigger("goshow");
        }
    }
    public void resetnewgame()
    {
        objnewphase2.SetActive(true);
        objnewphase3.SetActive(false);
        StartCoroutine(showcatanim("goshow"));
    }
    public void clickrandom()
    {
        ischoosefriend = false;
        angainstplayerid = 0;
        objnewphase1.GetComponent<Animator>().SetTrigger("gohide");
        objnewphase2.SetActive(true);
        StartCoroutine(showcatanim("goshow"));
    }
    public void clickfriendoponent()
    {
        objnewgame.SetActive(false);
        objfriend.SetActive(true);
        objfriend.GetComponent<managefriend>().getfriend();
    }
    public void clicksubcat(int val)
    {
        // The category id is the folder times ten plus the sub-category; for example, folder 3 and
        // sub-category 2 give 32.
        int idcat = folderslctd * 10 + val;
        objmain.SetActive(false);
        objgame.SetActive(true);

        // A stored opponent id creates a direct game; otherwise managegame looks for a random
        // match with scangame.
        if (angainstplayerid > 0)
        {
            objgame.GetComponent<managegame>().creategame(angainstplayerid, idcat);
        }
        else
        {
            objgame.GetComponent<managegame>().scangame(idcat);
        }
    }

    IEnumerator showcatanim(string anim)
    {
        // Fills the eight first-level buttons from listmode and triggers the given animation on
        // each, 0.1 s apart for a staggered effect; listmode must hold at least eight entries.
        for (int i = 0; i < 8; i++)
        {
            objlistcat[i].GetComponent<TextMeshProUGUI>().SetText(listmode[i]);
            objlistcattoanim[i].GetComponent<Animator>().SetTrigger(anim);
            yield return new WaitForSeconds(0.1f);
        }
    }

    //FOLDER & SUBFOLDER

    //CHOOSE FOLDER
    public void clickfirstcat(int val)
    {
        // Stored before the request so that clicksubcat can build the category id.
        folderslctd = val;
        StartCoroutine(showcatanim("gohide"));
        StartCoroutine(getsubcat(val));
    }
    IEnumerator getsubcat(int val)
    {
        objwait.SetActive(true);
        WWW www = new WWW(urllistfolder + "&fold=" + val.ToString());
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            error(true);
        }
        else
        {
            objnewphase2.SetActive(false);
            objnewphase3.SetActive(true);

            // The reply is '/'-separated: a count, then entries made of a sprite index, '*' and a
            // name; "2/4*A/1*B" yields two sub-categories using sprites 4 and 1.
            string[] split = www.text.Split('/');
            lengthfolder = int.Parse(split[0]);
            listsubfolder = new string[lengthfolder];
            Debug.Log("There is " + lengthfolder + " cat");

            for (int i = 0; i < lengthfolder; i++)
            {
                listsubfolder[i] = split[i + 1];
                string[] extract = listsubfolder[i].Split('*');
                string namesubcat = extract[1];
                Debug.Log("Show " + i + ") " + namesubcat);
                // Counts of one or three use the separate odd-count layout arrays; any other count
                // uses the regular arrays.
                if (lengthfolder == 1 || lengthfolder == 3)
                {
                    objlistsubcattoanimimpair[i].GetComponent<Animator>().SetTrigger("goshow");
                    objlistsubcattoanimimpair[i].GetComponent<Image>().sprite = spritesublevel[int.Parse(extract[0])];
                    objlistsubcatimpar[i].GetComponent<TextMeshProUGUI>().SetText(namesubcat);
                }
                else
                {
                    objlistsubcattoanim[i].GetComponent<Animator>().SetTrigger("goshow");
                    objlistsubcattoanim[i].GetComponent<Image>().sprite = spritesublevel[int.Parse(extract[0])];
                    objlistsubcat[i].GetComponent<TextMeshProUGUI>().SetText(namesubcat);
                }
                yield return new WaitForSeconds(0.1f);
            }
            // With more than one sub-category, slot 8 of the regular animated array is shown as
            // well.
            if (lengthfolder > 1)
            {
                objlistsubcattoanim[8].GetComponent<Animator>().SetTrigger("goshow");
            }
        }
        // Reached on both success and error, so the wait overlay is always hidden afterwards.
        objwait.SetActive(false);
    }

    public void gogame(int idgame)
    {
        Debug.Log("Join game id : " + idgame);
        objmain.SetActive(false);
        objgame.SetActive(true);
        objgame.GetComponent<managegame>().joingameid(idgame);
    }

    //DELETE
    public void deletegame(int idgame)
    {
        StartCoroutine(delgame(idgame.ToString()));
    }

    IEnumerator delgame(string str)
    {
        string url = urldeletegame + str;
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            error(false);
        }
        else
        {
            // Only a reply of exactly "1" shows the confirmation, but the pending list is
            // refreshed after any successful request.
            if (www.text == "1")
            {
                objmsg.GetComponent<managepopmsg>().goshowmsg(strtitleok[lg], strdeleteok[lg], false);
            }
            StartCoroutine(getpending());
        }
    }

    //GORESTART
    IEnumerator gomaj()
    {
        WWW www = new WWW(urlmaj);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            error(true);
        }
        else
        {
            // The profile reply is '&'-separated: field 0 holds points, 2 the avatar index, 3 the
            // flag index, 5 is "1" for pro and 6 holds the required version. The version is parsed
            // with invariant culture, so a '.' decimal reads the same on every device locale.
            string[] tosplit = www.text.Split('&');

            if (version < float.Parse(tosplit[6], System.Globalization.CultureInfo.InvariantCulture))
            {
                SceneManager.LoadScene("update");
            }
            else
            {
                point = int.Parse(tosplit[0]);
                avt = int.Parse(tosplit[2]);
                flag = int.Parse(tosplit[3]);
                if (tosplit[5] == "1")
                {
                    pro = true;
                }
                objinfouser.GetComponent<setplayer>().infoplayer(spriteavt[avt], spriteflag[flag], point);
                // The first run seeds the wallet with 50 coins before it is displayed.
                if (!PlayerPrefs.HasKey("quizitcoinamount"))
                {
                    PlayerPrefs.SetInt("quizitcoinamount", 50);
                }
                objcoins.GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetInt("quizitcoinamount").ToString();
                // A friend name left in PlayerPrefs is added only after the profile loads;
                // addfriendfrommenu deletes the key, so this runs once.
                if (PlayerPrefs.HasKey("quizitaddfriendname"))
                {
                    addfriendfrommenu(PlayerPrefs.GetString("quizitaddfriendname"));
                }
            }
        }
    }

    public void addfriendfrommenu(string strname)
    {
        objfriend.SetActive(true);
        objfriend.GetComponent<managefriend>().addfriendname(strname);
        objfriend.GetComponent<managefriend>().getfriend();
        PlayerPrefs.DeleteKey("quizitaddfriendname");
    }

    //PENDING
    public void refreshpending()
    {
        objnbrpending.GetComponent<TextMeshProUGUI>().SetText("(...)");
        StartCoroutine(getpending());
    }
    IEnumerator getpending()
    {
        // Old rows are destroyed using the previous count before the request, so the list is empty
        // during the wait and after an error.
        for (i = 0; i < nbrpending; i++)
        {
            Destroy(objlistpending[i]);
        }
        WWW www = new WWW(urlgetpending);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            error(false);
        }
        else
        {
            // The reply is a count followed by that many entries, all '&'-separated; the label
            // shows the count even when it is zero.
            string[] split = www.text.Split('&');
            nbrpending = int.Parse(split[0]);
            splitpending = new string[nbrpending];

            objnbrpending.GetComponent<TextMeshProUGUI>().SetText("(" + nbrpending.ToString() + ")");

            for (i = 0; i < nbrpending; i++)
            {
                splitpending[i] = split[i + 1];
            }
            if (nbrpending > 0)
            {
                instantiepending();
            }
        }
    }

    //INSTANTIE PENDING
    void instantiepending()
    {
        objlistpending = new GameObject[nbrpending];
        v3start.y = -125.0f;
        for (i = 0; i < nbrpending; i++)
        {
            objlistpending[i] = Instantiate(prefabpending);
            objlistpending[i].transform.SetParent(parentpending.transform);
            objlistpending[i].GetComponent<RectTransform>().anchoredPosition = v3start;
            objlistpending[i].GetComponent<RectTransform>().localScale = v3scale;
            // Each entry is split on '%': fields 0, 1, 4 and 2 are passed as text, 5 and 6 index
            // the avatar and flag sprites, 8 is parsed as an int, and field 3 equal to "1" marks
            // the game as deletable.
            string[] newsplit = splitpending[i].Split('%');
            bool del = false;
            if (newsplit[3] == "1")
            {
                del = true;
            }
            objlistpending[i].GetComponent<manageentrypenginglist>().setup(newsplit[0], newsplit[1], newsplit[4], newsplit[2], spriteavt[int.Parse(newsplit[5])], spriteflag[int.Parse(newsplit[6])], int.Parse(newsplit[8]), objme, del);
            v3start.y = v3start.y - 250.0f;
        }

        Vector2 v2 = parentpending.GetComponent<RectTransform>().sizeDelta;
        // After the loop i equals the row count, so the height is 250 per row; three rows sit at y
        // -125, -375 and -625 inside a panel 750 high.
        v2.y = 250 * i;
        parentpending.GetComponent<RectTransform>().sizeDelta = v2;
    }

    //YOURTURN
    public void refreshmyturn()
    {
        objnbryourturn.GetComponent<TextMeshProUGUI>().SetText("(...)");
        StartCoroutine(getmyturn());
    }
    IEnumerator getmyturn()
    {
        for (i = 0; i < nbrmyturn; i++)
        {
            Destroy(objlistyourturn[i]);
        }
        WWW www = new WWW(urlmyturn);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            // Unlike getpending, a failure here passes reset true to the popup.
            error(true);
        }
        else
        {
            string[] split = www.text.Split('&');
            nbrmyturn = int.Parse(split[0]);
            splitmyturn = new string[nbrmyturn];

            objnbryourturn.GetComponent<TextMeshProUGUI>().SetText("(" + nbrmyturn.ToString() + ")");

            for (i = 0; i < nbrmyturn; i++)
            {
                splitmyturn[i] = split[i + 1];
            }
            if (nbrmyturn > 0)
            {
                instantieyourturn();
            }
        }
    }

    //INSTANTIE YOURTURN
    void instantieyourturn()
    {
        objlistyourturn = new GameObject[nbrmyturn];
        v3start.y = -125.0f;
        for (i = 0; i < nbrmyturn; i++)
        {
            objlistyourturn[i] = Instantiate(prefabyourturn);
            objlistyourturn[i].transform.SetParent(parentmyturn.transform);
            objlistyourturn[i].GetComponent<RectTransform>().anchoredPosition = v3start;
            objlistyourturn[i].GetComponent<RectTransform>().localScale = v3scale;
            // Entry format is the game id, then '%', then five '/'-separated fields: three texts,
            // the avatar index and the flag index.
            string[] newsplit = splitmyturn[i].Split('%');

            int idgame = int.Parse(newsplit[0]);

            newsplit = newsplit[1].Split('/');

            objlistyourturn[i].GetComponent<manageentryyourturnlist>().setup(newsplit[0], newsplit[1], newsplit[2], spriteavt[int.Parse(newsplit[3])], spriteflag[int.Parse(newsplit[4])], idgame, objme);
            v3start.y = v3start.y - 250.0f;
        }

        Vector2 v2 = parentmyturn.GetComponent<RectTransform>().sizeDelta;
        v2.y = 250 * i;
        parentmyturn.GetComponent<RectTransform>().sizeDelta = v2;

        // The panel is shown only when at least one turn exists, because this method runs only for
        // a nonzero count.
        objpanelyourturn.GetComponent<managepanelyourturn>().goshow();
    }

    IEnumerator getfolders()
    {
        WWW www = new WWW(urllistfolder);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            error(true);
        }
        else
        {
            // The reply is a count followed by that many mode names, all '&'-separated.
            string[] split = www.text.Split('&');
            listmode = new string[int.Parse(split[0])];
            for (i = 0; i < int.Parse(split[0]); i++)
            {
                listmode[i] = split[i + 1];
            }
            objwait.SetActive(false);

            // The new-game button is enabled only when there is more than one mode; otherwise the
            // error popup opens with reset.
            if (listmode.Length > 1)
            {
                objbtnnewgame.GetComponent<Button>().interactable = true;
            }
            else
            {
                error(true);
            }

            // A rematch opponent stored under this key opens the challenge flow once the modes
            // exist, then the key is removed.
            if (PlayerPrefs.HasKey("quiitremachid"))
            {
                chalengefriend(PlayerPrefs.GetInt("quiitremachid"));
                PlayerPrefs.DeleteKey("quiitremachid");
            }
            // Pending games load only after the folder list has loaded successfully.
            StartCoroutine(getpending());
        }
    }
    IEnumerator gethistonotif()
    {
        WWW www = new WWW(urlhistonotif);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            // A failure here only logs, leaving the badge blank without showing the error popup.
            Debug.Log("pb mineur de connexion");
        }
        else
        {
            nbrhistonotif = int.Parse(www.text);
            // The badge text is left untouched when the count is zero.
            if (www.text != "0")
            {
                objhistonotif.GetComponent<TextMeshProUGUI>().SetText(www.text);
            }
        }
    }
    public void setupbonus(int val)
    {
        // Adds val to the stored coin total and refreshes the label; only positive amounts show
        // the message, e.g. 100 shows the localized text, then "100", then the localized coin
        // word.
        PlayerPrefs.SetInt("quizitcoinamount", PlayerPrefs.GetInt("quizitcoinamount") + val);
        objcoins.GetComponent<TextMeshProUGUI>().text = PlayerPrefs.GetInt("quizitcoinamount").ToString();
        if (val > 0)
        {
            objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgbonus[lg], strcontentbonus[lg] + " " + val.ToString() + " " + strtxtcoinslg[lg], false);
        }        
    }

    public void gofacebooklike()
    {
        PlayerPrefs.SetInt("quizitgivebonusfacebook", 1);
        Application.OpenURL("https://www.facebook.com/quizithd/");
    }

    void error(bool reset)
    {
        // Forwards reset as the popup's third argument; start-up requests pass true, while pending
        // and delete requests pass false.
        objwait.SetActive(false);
        objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[lg], strcontentconnectionerror[lg], reset);
    }

    IEnumerator registermypushid()
    {
        string mydeviceid = "123456789";
        string urlregister = urlregistermypush + id.ToString() + "&deviceid=" + mydeviceid;
        WWW www = new WWW(urlregister);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            error(true);
        }
        else
        {
            if (www.text == string.Empty)
            {
                Debug.Log("OK REGISTERED");
            }
            else
            {
                Debug.Log("FAIL REGISTERED");
            }
        }
    }

}
