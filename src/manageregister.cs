/*
 * Runs the sign-up screen: the player picks one of ten avatars, cycles through flags, types a
 * nickname and registers on the quiz server. goregister strips a set of symbols and spaces from
 * the name and rejects it unless more than three characters remain. gocreate then sends the name,
 * the stored unique id, the avatar, the flag and the language, saves the returned player id and
 * name in PlayerPrefs, and loads the "main" scene. The register button is disabled while a request
 * is pending, and both failure paths re-enable it before showing a localized message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class manageregister : MonoBehaviour
{

    public GameObject[] objavts;
    /// <summary>
    /// Index of the chosen avatar; it stays 0 until goavt is called.
    /// </summary>
    private int avt;

    public Sprite[] spriteflags;
    public GameObject objflag;
    public GameObject objname;
    private int i;

    private string urlregister = "http://www.quizserver.example/quizit/create.php?";
    /// <summary>
    /// Index into spriteflags; it starts at 1, which Start displays.
    /// </summary>
    private int flag = 1;
    private string strname = string.Empty;

    public GameObject objmsg;

    public string[] txttitleerror;
    public string[] txterrorcontent;
    public string[] txtexist;
    public string[] txtconnection;
   

    private void Start()
    {
         objflag.GetComponent<Image>().sprite = spriteflags[flag];
      
    }
    /// <summary>
    /// Shows only the avatar at index val out of ten, so objavts needs at least ten entries.
    /// </summary>
    public void goavt(int val){
        avt = val;

         // unOff avt
        for(i=0;i<10;i++){
            if(i == val){
                objavts[i].SetActive(true);
            }else{
               objavts[i].SetActive(false);
            }

        }
    }

    public void nextflag(){
        flag++;
            Debug.Log(flag);
        // Wraps around: moving past the last flag returns to index 0.
        if(flag >= spriteflags.Length){
            flag = 0;
        }

        objflag.GetComponent<Image>().sprite = spriteflags[flag];
    }

    public void previousflag(){
        flag--;
        if(flag < 0){
            // Moving below 0 wraps to the last flag.
            flag = spriteflags.Length - 1;
        }
       
        objflag.GetComponent<Image>().sprite = spriteflags[flag];
    }

    public void goregister(){
        strname = objname.GetComponent<InputField>().text;
        // Removes each listed character; for example, "Jo Jo!" becomes "JoJo".
        strname = strname.Replace("$", string.Empty);
        strname = strname.Replace("#", string.Empty);
        strname = strname.Replace("%", string.Empty);
        strname = strname.Replace("&", string.Empty);
        strname = strname.Replace("*", string.Empty);
        strname = strname.Replace("/", string.Empty);
        strname = strname.Replace("!", string.Empty);
        strname = strname.Replace("@", string.Empty);
        strname = strname.Replace("(", string.Empty);
        strname = strname.Replace(")", string.Empty);
        strname = strname.Replace("-", string.Empty);
        strname = strname.Replace(" ", string.Empty);
        // Writes the cleaned name back to the field so the player sees what will be sent.
        objname.GetComponent<InputField>().text = strname;

        // Names of length 3 or less are rejected; "JoJo", with 4 characters, passes.
        if(strname.Length <= 3){
            objmsg.GetComponent<managepopmsg>().goshowmsg(txttitleerror[PlayerPrefs.GetInt("quizitlg")], txterrorcontent[PlayerPrefs.GetInt("quizitlg")],false);
        }else{
            StartCoroutine(gocreate());
        }
    }

    private System.Collections.IEnumerator gocreate(){
        // Found by name in the scene, so a button named "btnregister" must exist.
        GameObject myButton = GameObject.Find("btnregister");
        myButton.GetComponent<Button>().interactable = false;

        // The stored unique id is sent as the pass parameter.
        string idunique = PlayerPrefs.GetString("quizitidunique");
        int lg = PlayerPrefs.GetInt("quizitlg");
        string urlregister2 = urlregister + "nick=" + WWW.EscapeURL(strname) + "&pass=" + WWW.EscapeURL(idunique) + "&avt=" + avt.ToString() + "&flag=" + flag.ToString() + "&lg=" + lg.ToString();
        WWW www = new WWW(urlregister2);

        yield return www;
        if(!string.IsNullOrEmpty(www.error)){
            connexionerror();
        }else if(www.text == "exist"){
            nicknameexist();
        }else{
                // succes add

            string idplayer = www.text;
            int idp = int.Parse(idplayer);
            // The new id is saved under "quizitid", the key that the friend requests read.
            PlayerPrefs.SetInt("quizitid",idp);
            PlayerPrefs.SetString("quizitname", strname);

            Application.LoadLevel("main");
        }
    }

    private void nicknameexist(){
        GameObject myButton = GameObject.Find("btnregister");
        myButton.GetComponent<Button>().interactable = true;
        objmsg.GetComponent<managepopmsg>().goshowmsg(txttitleerror[PlayerPrefs.GetInt("quizitlg")], txtexist[PlayerPrefs.GetInt("quizitlg")],false);
    }

    private void connexionerror(){
        GameObject myButton = GameObject.Find("btnregister");
         myButton.GetComponent<Button>().interactable = true;
        objmsg.GetComponent<managepopmsg>().goshowmsg(txttitleerror[PlayerPrefs.GetInt("quizitlg")], txtconnection[PlayerPrefs.GetInt("quizitlg")],false);
    }

  



}
