/*
 * Loads, shows, adds and deletes the player's friends through the quiz server and keeps one
 * instantiated row per friend under a scrolling parent. getlistfriend fetches an
 * ampersand-separated reply and stores one record string per friend; showfriendlist then turns
 * each record into a row, stacks the rows 250 units apart and grows the parent to fit. Adding or
 * deleting a friend hides the current rows and reloads the whole list, while Facebook friends are
 * appended one at a time by setupnewfbfriend. Messages are chosen by the language index stored
 * under "quizitlg".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class managefriend : MonoBehaviour
{

    public GameObject objmsg;
    public GameObject objmanager;
    public GameObject objme;
    public GameObject objwait;

    public string[] strtitlemsgerror;
    public string[] strcontentconnectionerror;
    public string[] strnotfound;
    public string[] strgoodtitle;
    public string[] stradded;
    public string[] stralready;
    public string[] strsuccesdelete;

    public GameObject objfield;
    public GameObject objbtnadd;

    private string urladd = "http://www.quizserver.example/quizit/friendadd.php?id1=";
    private string urldelete = "http://www.quizserver.example/quizit/friendupdate.php?idfriend=";
    private string urlgetfriend = "http://www.quizserver.example/quizit/friendgetv3.php?id=";
    private string urlgetviafb = "http://www.quizserver.example/quizit/getidwithfb.php?idfb=";

    private int nbrfriend;
    public string[] strlistfriend;
    /// <summary>
    /// Shared loop counter; several methods read its value after a loop as the number of rows
    /// placed.
    /// </summary>
    private int i;
    public GameObject[] objpop;
    public GameObject prefablist;
    public GameObject objparent;
    /// <summary>
    /// Anchored position of the next row: it starts at -125 and moves down 250 for each row.
    /// </summary>
    private Vector3 v3start = new Vector3(0, -125, 0);
    private Vector3 v3scale = new Vector3(0, 0, 1);
    public bool loadover;

    
    private void Start() {
        loadover = false;
    }



    public void setupnewfbfriend(string fbfriendname , string idfb){
        // Grows objpop by one by copying the old rows into a new array one longer, then puts the
        // new Facebook row in the last slot, below the previous row.
        GameObject[] objtemp = objpop;
        nbrfriend++;
        objpop = new GameObject[nbrfriend];

        for (i = 0; i < nbrfriend - 1; i++)
        {
            objpop[i] = objtemp[i];
        }

        // After the copy loop, i equals nbrfriend - 1, which is the free last slot.
        objpop[i] = Instantiate(prefablist);
        objpop[i].transform.SetParent(objparent.transform);
        objpop[i].GetComponent<RectTransform>().anchoredPosition = v3start;
        objpop[i].GetComponent<RectTransform>().localScale = v3scale;
        // Only the name and the Facebook id matter here, because the Facebook path in
        // setupfriendlist ignores the level, sprites and ids.
        objpop[i].GetComponent<manageentrylistfriend>().setupfriendlist(fbfriendname,"0",null,null,0,objme,0,idfb);

        v3start.y = v3start.y - 250;
        i++;
        Vector2 tempsize = objparent.GetComponent<RectTransform>().sizeDelta;
        // With i now equal to nbrfriend, the parent is sized at 250 units per row; for example, 3
        // rows give a height of 750.
        tempsize.y = (250 * (i));
        objparent.GetComponent<RectTransform>().sizeDelta = tempsize;
    }

    public void getfriend(){
        StartCoroutine(getlistfriend());
    }

    private IEnumerator getlistfriend(){

        
        objwait.SetActive(true);
        // Asks the server for the friends of the stored player id.
        string url = urlgetfriend + PlayerPrefs.GetInt("quizitid") + "&valid=1";
        WWW www = new WWW(url);
        yield return www;
        if(!string.IsNullOrEmpty(www.error)){
            error();
        }else{

            // The reply holds the friend count followed by one record per friend, all separated by
            // '&', for example "2&rec1&rec2".
            string[] tosplit = www.text.Split('&');
            nbrfriend = int.Parse(tosplit[0]);
            objwait.SetActive(false);

            if(nbrfriend > 0){
              // Any entries beyond the stated count are ignored.
              strlistfriend = new string[nbrfriend];
              for(i=0;i<nbrfriend;i++){
                  strlistfriend[i] = tosplit[i+1];
              }
              // Rows are built in a coroutine so they appear one at a time, 0.1 seconds apart.
              StartCoroutine(showfriendlist()); 
            }else{  
              Debug.Log("empty friend list");
              // For an empty list this resets the next-row position, marks loading done and drops
              // the row array, so later rows start from nothing.
              nbrfriend = 0;
              v3start.y = -125;
              loadover = true;
              objpop = null;
              
            }
        }
    }

    private IEnumerator showfriendlist(){
        v3start.y = -125;
        objpop = new GameObject[nbrfriend];
        for(i=0;i<nbrfriend;i++){
            objpop[i] = Instantiate(prefablist);
            objpop[i].transform.SetParent(objparent.transform);
            objpop[i].GetComponent<RectTransform>().anchoredPosition = v3start;
            objpop[i].GetComponent<RectTransform>().localScale = v3scale;

            // Each record is split on '/' into friendship id, name, points, avatar index, flag
            // index and player id, in that order.
            string[] tempextract = strlistfriend[i].Split('/');
            Sprite tempflag = objmanager.GetComponent<menumanager>().spriteflag[int.Parse(tempextract[4])];
            Sprite tempsavt = objmanager.GetComponent<menumanager>().spriteavt[int.Parse(tempextract[3])];
            // Level is points divided by 1000, counted from 1; for example, 2500 points gives 2,
            // shown as "Level : 3".
            int templvl = int.Parse(tempextract[2]) / 1000;
            string txtlvl = "Level : " + (templvl + 1);
            int idfriend = int.Parse(tempextract[0]);
            int iduser = int.Parse(tempextract[5]);
            objpop[i].GetComponent<manageentrylistfriend>().setupfriendlist(tempextract[1],txtlvl,tempflag,tempsavt,idfriend,objme,iduser,"0");
            v3start.y = v3start.y - 250;

            yield return new WaitForSeconds(0.1f);

        }
        Vector2 tempsize = objparent.GetComponent<RectTransform>().sizeDelta;
        // After the loop, i equals nbrfriend, so the content height is 250 per row.
        tempsize.y = (250 * (i));
        objparent.GetComponent<RectTransform>().sizeDelta = tempsize;

        yield return new WaitForSeconds(0.01f);

        // Set only after every row is placed, so loadover tells callers the list is complete.
        loadover = true;

    }

    public void gofight(int idplayer){
        objmanager.GetComponent<menumanager>().chalengefriend(idplayer);
        // Hides this friend panel once the challenge has been handed to menumanager.
        objme.SetActive(false);
    }

    public void deleteentry(int id){
        // Hides the rows right away; the reload at the end of deletefriendship rebuilds the list.
        hideall();
        string tempurl = urldelete + id + "&accept=0";
        StartCoroutine(deletefriendship(tempurl));
    }

    private IEnumerator deletefriendship(string str){
        WWW www = new WWW(str);
        yield return www;

         if(!string.IsNullOrEmpty(www.error)){
            error();
        }else{
           // "1" means the deletion succeeded; any other reply shows no message.
           if(www.text == "1"){
             //delete ok
              objmsg.GetComponent<managepopmsg>().goshowmsg(strgoodtitle[PlayerPrefs.GetInt("quizitlg")], strsuccesdelete[PlayerPrefs.GetInt("quizitlg")],false);
           }
        }
        // Runs whether or not the request failed, so the list is reloaded in every case.
        StartCoroutine(getlistfriend());

    }


    public void hideall(){
        // Loops over nbrfriend rows, so objpop must hold at least that many entries.
        for(i=0; i < nbrfriend;i++){
            objpop[i].GetComponent<manageentrylistfriend>().unshow();
        }

    }



    public void addfriend(){
        // The add button stays disabled until addfriendgo gets a reply, so requests cannot
        // overlap.
        objbtnadd.GetComponent<Button>().interactable = false;
        StartCoroutine(addfriendgo(objfield.GetComponent<InputField>().text));
    }  

    public void addfriendname(string strname){
        StartCoroutine(addfriendgo(strname));
    }

    private IEnumerator addfriendgo(string strname){
         // The typed name is URL-escaped before it goes into the query string.
         string url = urladd + PlayerPrefs.GetInt("quizitid") + "&id2=" + WWW.EscapeURL(strname);
         WWW www = new WWW(url);
         yield return www;
         if(!string.IsNullOrEmpty(www.error)){
             error();
         }else if(www.text == "0"){
             objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")], strnotfound[PlayerPrefs.GetInt("quizitlg")],false);
         }else if(www.text == "1"){
             objmsg.GetComponent<managepopmsg>().goshowmsg(strgoodtitle[PlayerPrefs.GetInt("quizitlg")], stradded[PlayerPrefs.GetInt("quizitlg")],false);
             objfield.GetComponent<InputField>().text = string.Empty;
             // Only a successful add clears the field and reloads the list.
             hideall();
             StartCoroutine(getlistfriend());
         }else if(www.text == "2"){
             objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")], stralready[PlayerPrefs.GetInt("quizitlg")],false);
         }else{
             objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")], strcontentconnectionerror[PlayerPrefs.GetInt("quizitlg")],false);
         }

         objbtnadd.GetComponent<Button>().interactable = true;

    }

     private void error(){
         // Also hides the wait indicator that getlistfriend shows.
         objwait.SetActive(false);
        objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")], strcontentconnectionerror[PlayerPrefs.GetInt("quizitlg")],false);
    }

    
}
