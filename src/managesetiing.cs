/*
 * Drives the settings popup. loadsetting copies avatar and flag from menumanager, and sound and
 * language from PlayerPrefs, into local selections that the buttons then edit. Two flags tell gook
 * what to apply. ischange marks an avatar, flag or language change, which is sent to the server
 * before reloading the main scene. ischange2 marks a sound change, which is already saved locally
 * and only needs a reload. Sound and language are written to PlayerPrefs immediately, not on
 * confirmation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;

using UnityEngine.UI;

public class managesetiing : MonoBehaviour {
	//POPUP
	public GameObject objmsg;
	public GameObject objmenu;
	public GameObject objme;
	public GameObject objwait;
	//*************************POPUP
	//MSG ERROR
	public string[] strtitlemsgerror;
	public string[] strcontentconnectionerror;

	//*********************

	public GameObject[] objavtslctd;
	private int avtslctd;

	public GameObject objflag;
	private int flagslctd;

	public Sprite spriteon;
	public Sprite spriteoff;

	public GameObject objsoundon;
	public GameObject objsoundoff;

	public GameObject[] objlg;

	private bool ischange = false;//in order to know if we need to change the information on the database
	private bool ischange2 = false;//in order to know if we need to restart the game

	private int i=0;

	private bool sound;
	
	private string urlinfo = "http://www.quizserver.example/quizit/changeinfo.php?";

	public void loadsetting()
	{
		ischange=false;
		ischange2=false;
		flagslctd=objmenu.GetComponent<menumanager>().flag;
		avtslctd =objmenu.GetComponent<menumanager>().avt;
		objflag.GetComponent<Image>().sprite =objmenu.GetComponent<menumanager>().spriteflag[flagslctd];
		// Assumes exactly 10 avatar markers; only the selected one is active.
		for(i=0;i<10;i++)
		{
			if(i==avtslctd)
			{
				objavtslctd[i].SetActive(true);
			}else{
				objavtslctd[i].SetActive(false);
			}
		}
		//***********************SOUND**********************
		if(PlayerPrefs.HasKey("quizitsound"))
		{
			if(PlayerPrefs.GetInt("quizitsound")==1)
			{
				sound=true;
			}else{
				sound=false;
			}
		}else{
			sound=true;
		}
		setspritesound();
		setlanguage(PlayerPrefs.GetInt("quizitlg"));
		// setlanguage sets ischange as a side effect, so it is cleared again here; otherwise
		// opening and confirming without edits would still contact the server.
		ischange=false;

	}
	/// <summary>
	/// Wraps to the first flag past the end of spriteflag, and previousflag wraps to the last flag
	/// below zero.
	/// </summary>
	public void nextflag()
	{
		ischange=true;
		flagslctd+=1;
		if(flagslctd>=objmenu.GetComponent<menumanager>().spriteflag.Length)
		{
			flagslctd=0;
		}
		objflag.GetComponent<Image>().sprite =objmenu.GetComponent<menumanager>().spriteflag[flagslctd];
	}
	public void previousflag()
	{
		ischange=true;
		flagslctd-=1;
		if(flagslctd<0)
		{
			flagslctd=objmenu.GetComponent<menumanager>().spriteflag.Length-1;
		}
		objflag.GetComponent<Image>().sprite =objmenu.GetComponent<menumanager>().spriteflag[flagslctd];
	}
	public void changeavt(int val)
	{
		ischange=true;
		avtslctd=val;
		for(i=0;i<10;i++)
		{
			if(i==avtslctd)
			{
				objavtslctd[i].SetActive(true);
			}else{
				objavtslctd[i].SetActive(false);
			}
		}
	}
	public void changesound(bool val)
	{
		ischange2=true;
		sound=val;
		setspritesound();
	}
	void setspritesound()
	{
		if(sound==true)
		{
			PlayerPrefs.SetInt("quizitsound",1);
			objsoundon.GetComponent<Image>().sprite=spriteon;
			objsoundoff.GetComponent<Image>().sprite=spriteoff;
		}else{
			PlayerPrefs.SetInt("quizitsound",0);
			objsoundon.GetComponent<Image>().sprite=spriteoff;
			objsoundoff.GetComponent<Image>().sprite=spriteon;
		}
	}
	
	public void setlanguage(int val)
	{
		ischange=true;
		PlayerPrefs.SetInt("quizitlg",val);
		// Three language buttons; only the one matching val gets the on sprite.
		for(i=0;i<3;i++)
		{
			if(val==i)
			{
				objlg[i].GetComponent<Image>().sprite=spriteon;
			}else{
				objlg[i].GetComponent<Image>().sprite=spriteoff;
			}
		}
	}
	/// <summary>
	/// ischange is checked first because the server path also reloads the scene, which covers a
	/// sound change too.
	/// </summary>
	public void gook()
	{
		if(ischange)
		{
			StartCoroutine(goapplychange());
		}else if(ischange2)//if change sound / restart the game
		{
			Application.LoadLevel("main");
		}else{
			objme.SetActive(false);
		}
	}
	IEnumerator goapplychange()
	{
		objwait.SetActive(true);
		string idp = PlayerPrefs.GetInt("quizitid").ToString();
		string lgp = PlayerPrefs.GetInt("quizitlg").ToString();

		// Sends the stored id and language with the selected avatar and flag.
		string url2 = urlinfo + "id="+idp+"&lg="+lgp+"&avt="+avtslctd.ToString()+"&flag="+flagslctd.ToString();
		WWW www = new WWW(url2);
		yield return www;
		if(!string.IsNullOrEmpty(www.error))//if error
		{
			error(false);
		}else//pas d'erreur ni de donnes de conection
		{
			// Only an exact "1" reply counts as success; any other text shows the error popup and
			// keeps the scene.
			if(www.text=="1")
			{
				Application.LoadLevel("main");
			}else{
				error(false);
			}
		}
	}
	void error(bool reset)
	{
		objwait.SetActive(false);
		objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")],strcontentconnectionerror[PlayerPrefs.GetInt("quizitlg")],reset);
	}
}
