/*
 * Runs the end-of-match result screen for a two-player quiz. launchresult first fills the local
 * player's card from the menumanager on objmanage. It then reports this player's score through one
 * of two coroutines, chosen by whether the caller was player one. As player one the opponent may
 * not have played yet, so a waiting text and a "/???" score are shown. As player two the reply
 * carries both scores and the new point total, so the winner, level bar and coin reward are shown.
 * Head-to-head stats, a push to the opponent and an interstitial ad follow. Server replies are
 * '&'-separated fields read by position, and network failures go to error, which opens the shared
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;

using App42Sample.Push;

public class manageresult : MonoBehaviour {
	//POPUP
	public GameObject objmsg;
	public GameObject objmanage;
	public GameObject objme;
	public GameObject objmain;
	public GameObject objfriend;
	//MSG ERROR
	public string[] strtitlemsgerror;
	public string[] strcontentconnectionerror;

	public string[] txtwindeco;
	public string[] txtvictoire;
	public string[] txtdefeaite;
	public string[] txttie;
	public string[] txtwaiting;

	/// <summary>
	/// Widgets ending in 1 show the local player and widgets ending in 2 show the opponent.
	/// </summary>
	public GameObject objavt1;
	public GameObject objavt2;
	public GameObject objflag1;
	public GameObject objflag2;
	public GameObject objname1;
	public GameObject objname2;
	public GameObject objlvl1;
	public GameObject objlvl2;

	public GameObject objrematch;

	public GameObject objbtnfriend;

	//*********************

	//POINTS

	public GameObject objbarpoint;
	public GameObject objtxtpoint;

	//*********************


	//RESULT

	public GameObject objscores;
	public GameObject objresult;
	public GameObject objbadgewinner;

	//***********

	//STATS

	public GameObject objstatsanim;
	public GameObject objtitlestats;
	public GameObject objstats1;
	public GameObject objstats2;
	public GameObject objstat3;

	public GameObject objrateanim;
	public GameObject objnothing;


	//**************

	public GameObject objsoundvictory;
	public GameObject objsoundloose;
	public GameObject objaudiowait;

	public GameObject objads;

	public GameObject objwait;

	private string urlp1="http://www.quizserver.example/quizit/p1score2.php?";
	private string urlp2="http://www.quizserver.example/quizit/p2score.php?";
	private string urlstats="http://www.quizserver.example/quizit/globalscore.php?";

	private string urlgetpushid="http://www.quizserver.example/quizit/getidpushbyid.php?id=";

	/// <summary>
	/// Opponent data parsed from a server reply; setupp2, getstats, sendpushnotif, goaddfriend and
	/// rematch all read it after a score coroutine has filled it.
	/// </summary>
	private int avt2;
	private int flag2;
	private int lvl2;
	private string name2=string.Empty;
	private int idp2;
	/// <summary>
	/// Local level before this match, set by setupp1 and compared with the new level in goscorep2.
	/// </summary>
	private int lvl1;

	//not always known at first

	private bool isp2known = false;

	/// <summary>
	/// Picks which push message set sendpushnotif uses.
	/// </summary>
	private bool p1=false;

	/// <summary>
	/// Needs at least as many entries as the largest coin reward (15), because playanimcoins
	/// reveals one entry per coin.
	/// </summary>
	public GameObject[] objcoinstoanim;

	/// <summary>
	/// setupp1 must run before the score coroutine, because goscorep2 compares its new level with
	/// the lvl1 that setupp1 computes. The wait indicator shown here is hidden later by
	/// shownostats, getstats or error.
	/// </summary>
	public void launchresult(int idgame, bool isp1, int score, int idfriend)
	{
		objwait.SetActive(true);
		objaudiowait.GetComponent<AudioSource>().Play();
		objrematch.SetActive(false);
		p1=isp1;
		objbtnfriend.SetActive(false);
		setupp1();
		if(isp1==true)//don't know if p2answered
		{
			StartCoroutine(goscorep1(idgame, score, idfriend));
		}else{
			StartCoroutine(goscorep2(idgame, score));
		}
	}

	/// <summary>
	/// The reply is only parsed when idfriend is positive, as the invited opponent's points,
	/// avatar, flag and name. Without a friend there is no opponent to show, so stats and push are
	/// skipped and only the rate prompt and an ad follow.
	/// </summary>
	IEnumerator goscorep1(int idg, int score,int idfriend)
	{
		isp2known=false;
		string url2 = urlp1 + "score=" + score.ToString() + "&idg=" + idg.ToString();
		WWW www = new WWW(url2);
		yield return www;
		if(!string.IsNullOrEmpty(www.error))//if error
		{
			error(true);
		}else{//no error
			objaudiowait.GetComponent<AudioSource>().Stop();
			objresult.GetComponent<Animator>().SetTrigger("goshow");
			objbadgewinner.GetComponent<Animator>().SetTrigger("gotie");
			objresult.GetComponent<TextMeshProUGUI>().SetText(txtwaiting[PlayerPrefs.GetInt("quizitlg")], 0f);
			objscores.GetComponent<TextMeshProUGUI>().SetText(score.ToString()+"/???", 0f);
			if(idfriend>0)
			{
				isp2known=true;
				idp2=idfriend;
				string[] tosplit = www.text.Split('&');

				// Level is points/1000+1; for example 2450 points gives 2 + 1 = level 3.
				lvl2=int.Parse (tosplit[0])/1000+1;
				avt2=int.Parse (tosplit[1]);
				flag2=int.Parse (tosplit[2]);
				name2=tosplit[3];
				setupp2();
				StartCoroutine(getstats());
				StartCoroutine(sendpushnotif(idfriend));
			}else{
				shownostats();
				StartCoroutine(showads());
			}
		}
	}
	/// <summary>
	/// Reply fields by position: 0 and 1 are the two scores compared below, 2 is this player's
	/// points after the match, 3 the opponent's points, 4 the opponent id, and 5, 6 and 7 the
	/// opponent's avatar, flag and name.
	/// </summary>
	IEnumerator goscorep2(int idg, int score)
	{
		isp2known=true;
		string url2 = urlp2 + "score=" + score.ToString() + "&idg=" + idg.ToString();
		WWW www = new WWW(url2);
		yield return www;
		if(!string.IsNullOrEmpty(www.error))//if error
		{
			error(true);
		}else{
			Debug.Log (www.text);
			objaudiowait.GetComponent<AudioSource>().Stop();
			string[] tosplit = www.text.Split('&');
			lvl2=int.Parse(tosplit[3])/1000+1;
			avt2=int.Parse(tosplit[5]);
			flag2=int.Parse(tosplit[6]);
			name2=tosplit[7];
			idp2=int.Parse (tosplit[4]);
			int score1=int.Parse (tosplit[0]);
			int score2=int.Parse (tosplit[1]);
			int pointafter = int.Parse (tosplit[2]);
			// For example, 2457 points gives level 2457/1000+1 = 3 and bar percent 457/10 = 45.
			int templvl1 = pointafter/1000+1;
			int pourcent= pointafter%1000/10;
			// An unchanged level calls neither levelup nor leveldown.
			if(templvl1>lvl1)
			{
				levelup();
			}else if(templvl1<lvl1)
			{
				leveldown();
			}
			objtxtpoint.GetComponent<TextMeshProUGUI>().SetText("Level "+templvl1.ToString()+" : "+pourcent.ToString()+"%", 0f);

			objbarpoint.GetComponent<EnergyBar>().valueCurrent= pourcent;
			setupp2();

			objresult.GetComponent<Animator>().SetTrigger("goshow");
			// A -1 second score is checked before the numeric comparison, so it shows victory with
			// the disconnect text in place of scores and gives 5 coins instead of 15.
			if(score2==-1)//p1 win by deconnexion
			{
				objbadgewinner.GetComponent<Animator>().SetTrigger("gowinner");
				objresult.GetComponent<TextMeshProUGUI>().SetText(txtvictoire[PlayerPrefs.GetInt("quizitlg")], 0f);
				objscores.GetComponent<TextMeshProUGUI>().SetText(txtwindeco[PlayerPrefs.GetInt("quizitlg")], 0f);
				StartCoroutine(playsound(true));
				StartCoroutine(playanimcoins(5));
			}else if(score1>score2)//p1 win by score
			{
				objbadgewinner.GetComponent<Animator>().SetTrigger("gowinner");
				objresult.GetComponent<TextMeshProUGUI>().SetText(txtvictoire[PlayerPrefs.GetInt("quizitlg")], 0f);
				objscores.GetComponent<TextMeshProUGUI>().SetText(tosplit[0]+"/"+tosplit[1]);
				StartCoroutine(playsound(true));
				StartCoroutine(playanimcoins(15));
			}else if(score2>score1)//p2 win
			{
				objbadgewinner.GetComponent<Animator>().SetTrigger("golooser");
				objresult.GetComponent<TextMeshProUGUI>().SetText(txtdefeaite[PlayerPrefs.GetInt("quizitlg")], 0f);
				objscores.GetComponent<TextMeshProUGUI>().SetText(tosplit[0]+"/"+tosplit[1]);
				StartCoroutine(playsound(false));
			}else{//TIEEEEEEEEEEEEEEEEE
				objbadgewinner.GetComponent<Animator>().SetTrigger("gotie");
				objresult.GetComponent<TextMeshProUGUI>().SetText(txttie[PlayerPrefs.GetInt("quizitlg")], 0f);
				objscores.GetComponent<TextMeshProUGUI>().SetText(tosplit[0]+"/"+tosplit[1]);
			}


			// Rematch and add-friend are enabled only on this path.
			objrematch.SetActive(true);
			objbtnfriend.SetActive(true);
			//**********************************FOUR STATS***********
			StartCoroutine(getstats());
			StartCoroutine(sendpushnotif(idp2));



		}
	}
	/// <summary>
	/// The coins are added to the stored total before any animation runs, so leaving the scene
	/// early still keeps them. After a 1.2 s pause, one coin object is revealed every 0.15 s.
	/// </summary>
	IEnumerator playanimcoins(int val)
	{
		PlayerPrefs.SetInt("quizitcoinamount", PlayerPrefs.GetInt("quizitcoinamount")+val);
		yield return new WaitForSeconds(1.2f);
		for(int i=0; i<val; i++)
		{
			objcoinstoanim[i].SetActive(true);
			yield return new WaitForSeconds(0.15f);
		}
	}
	/// <summary>
	/// The short delay lets the sound start just after the result animation is triggered.
	/// </summary>
	IEnumerator playsound(bool vic)
	{
		yield return new WaitForSeconds(0.3f);
		if(vic)
		{
			objsoundvictory.GetComponent<AudioSource>().Play();
		}else{
			objsoundloose.GetComponent<AudioSource>().Play();
		}
	}
	/// <summary>
	/// Reached at the end of getstats or from the no-opponent path in goscorep1.
	/// </summary>
	IEnumerator showads()
	{
		//no need for faster than 3 seconds 
		yield return new WaitForSeconds(3.0f);
		objads.GetComponent<showinter>().goshowads();
	}
	void leveldown()
	{
	}
	void levelup()
	{
	}
	/// <summary>
	/// The bar shows progress within the current level; for example 2450 points gives 450/10 = 45
	/// percent at level 3.
	/// </summary>
	void setupp1()
	{
		objavt1.GetComponent<Image>().sprite = objmanage.GetComponent<menumanager>().spriteavt[objmanage.GetComponent<menumanager>().avt];
		objflag1.GetComponent<Image>().sprite = objmanage.GetComponent<menumanager>().spriteflag[objmanage.GetComponent<menumanager>().flag];
		objname1.GetComponent<TextMeshProUGUI>().SetText(objmanage.GetComponent<menumanager>().name, 0f);
		lvl1 = objmanage.GetComponent<menumanager>().point/1000+1;
		objlvl1.GetComponent<TextMeshProUGUI>().SetText("Level "+lvl1.ToString(), 0f);
		//**************POINT********
		int temppoint = objmanage.GetComponent<menumanager>().point;
		int pourcent= temppoint%1000/10;
		objbarpoint.GetComponent<EnergyBar>().valueCurrent= pourcent;
		objtxtpoint.GetComponent<TextMeshProUGUI>().SetText("Level "+lvl1.ToString()+" : "+pourcent.ToString()+"%", 0f);
	}
	/// <summary>
	/// avt2 and flag2 index the same sprite arrays as the local player, so server values must fall
	/// inside those arrays.
	/// </summary>
	void setupp2()
	{
		objavt2.GetComponent<Image>().sprite = objmanage.GetComponent<menumanager>().spriteavt[avt2];
		objflag2.GetComponent<Image>().sprite = objmanage.GetComponent<menumanager>().spriteflag[flag2];
		objname2.GetComponent<TextMeshProUGUI>().SetText(name2, 0f);
		objlvl2.GetComponent<TextMeshProUGUI>().SetText("Level "+lvl2.ToString(), 0f);
	}
	/// <summary>
	/// The rate prompt appears only while no "quizitrated" key exists; otherwise an empty
	/// placeholder is shown.
	/// </summary>
	void shownostats()
	{
		objwait.SetActive(false);
			if(!PlayerPrefs.HasKey("quizitrated"))
			{
				objrateanim.GetComponent<Animator>().SetTrigger("goshow");
			}else{
				objnothing.SetActive(true);
			}

	}
	/// <summary>
	/// Reply field 0 is shown as is, field 1 as a percentage, and fields 2 and 3 as a fraction. The
	/// wait indicator is hidden and the ad is scheduled whether or not the request failed.
	/// </summary>
	IEnumerator getstats()
	{
		int myid = PlayerPrefs.GetInt("quizitid");
		string url2 = urlstats+"id1="+myid.ToString()+"&id2="+idp2.ToString();
		WWW www = new WWW(url2);
		yield return www;
		if(!string.IsNullOrEmpty(www.error))//if error
		{
			error(false);
		}else{
			string[] tosplit = www.text.Split('&');
			//link play1 play2
			objtitlestats.GetComponent<TextMeshProUGUI>().SetText(objmanage.GetComponent<menumanager>().name+" vs "+name2, 0f);
			objstats1.GetComponent<TextMeshProUGUI>().SetText(tosplit[0], 0f);
			objstats2.GetComponent<TextMeshProUGUI>().SetText(tosplit[1]+"%", 0f);
			objstat3.GetComponent<TextMeshProUGUI>().SetText(tosplit[2]+"/"+tosplit[3], 0f);
			objstatsanim.GetComponent<Animator>().SetTrigger("goshow");
		}
		objwait.SetActive(false);
		StartCoroutine(showads());
	}
	/// <summary>
	/// The opponent name reaches the main scene through PlayerPrefs, since loading the scene
	/// discards this object.
	/// </summary>
	public void goaddfriend()
	{
		PlayerPrefs.SetString("quizitaddfriendname", name2);
		Application.LoadLevel("main");
	}
	/// <summary>
	/// The opponent id travels to the main scene under this PlayerPrefs key.
	/// </summary>
	public void rematch()
	{
		PlayerPrefs.SetInt("quiitremachid", idp2);
		Application.LoadLevel("main");
	}
	public void gohome()
	{
		Application.LoadLevel("main");
	}
	void error(bool reset)//reset fail to create a new game , new game become exit
	{
		objwait.SetActive(false);
		objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")],strcontentconnectionerror[PlayerPrefs.GetInt("quizitlg")],reset);
	}
	/// <summary>
	/// Fetches the opponent's push record by id. Reply field 1 is a language index into the
	/// three-entry message arrays, so it must be 0 to 2. Player one sends the challenge text and
	/// player two sends the game-over text.
	/// </summary>
	IEnumerator sendpushnotif(int val)
	{
		string playername=PlayerPrefs.GetString("quizitname");
		string[] msgp1=new string[3];
		msgp1[0]=playername+" just challenge you.";
		msgp1[1]=playername+" viens de te defier! Peux tu le battre?";
		msgp1[2]=playername+" just challenge you.";
		string[] msgp2=new string[3];
		msgp2[0]="The game against "+playername+" is now over. Come back and check the result";
		msgp2[1]="La partie contre "+playername+" vient de se finir. Viens voir le resultat!";
		msgp2[2]="The game against "+playername+" is now over. Come back and check the result";
		string msgtosend=string.Empty;

		string url3= urlgetpushid+val.ToString();
		WWW www = new WWW(url3);
		yield return www;
		if(!string.IsNullOrEmpty(www.error))//if error
		{
			error(false);
		}else{
			string[] split =www.text.Split('&');
			int lg =int.Parse (split[1]);
			Debug.Log("OPONENT DEVICE ID : "+ split[0]);
			if(p1)
			{
				msgtosend=msgp1[lg];
			}else{
				msgtosend=msgp2[lg];
			}
			// The push component is looked up by scene object name on every call, and the message
			// is addressed with name2.
			PushScript pushScriptRef=GameObject.Find ("PushSampleIOS").GetComponent<PushScript>();
			pushScriptRef.SendPushToUser(name2, msgtosend);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
