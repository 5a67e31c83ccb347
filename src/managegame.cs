/*
 * Runs one online quiz match, from finding a game to showing the result. A public entry point
 * (scangame, creategame or joingameid) reads the player id and language from PlayerPrefs and
 * starts a chain of coroutines. The chain scans for, creates or joins a game, fetches the game's
 * six question ids, then fetches each question's text, answers and image, and ends with a
 * countdown. Questions are then shown one at a time: Update runs a 10-second clock while qon is
 * set, and answer scores the reply and moves on until the sixth question, after which the result
 * panel takes over. Any failed request goes through error, which opens a popup whose OK reloads
 * the main scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class managegame : MonoBehaviour {
	
	public GameObject objmsg;
	public GameObject objmanage;
	public GameObject objme;
	public GameObject objwait;
	public string[] strtitlemsgerror;
	public string[] strcontentconnectionerror;
	
	/// <summary>
	/// Request URLs are built by appending values straight onto these bases, so each base ends with
	/// the name of its first query parameter.
	/// </summary>
	string urljoin="http://www.quizhost.example/quizit/gamejoin.php?idp=";
	string urlcreate="http://www.quizhost.example/quizit/gamecreate.php?id=";
	string urlscan="http://www.quizhost.example/quizit/gamescan.php?id=";			
	
	string urlgetidsq="http://www.quizhost.example/quizit/getidquestion.php?idgame=";
	string urlgetquestion="http://www.quizhost.example/quizit/getquestion.php?idq=";
	/// <summary>
	/// Base for image downloads; each question's image path field is appended to it unchanged.
	/// </summary>
	string urlimgs="http://www.quizhost.example/quizit/img";
		
	/// <summary>
	/// id is the player id, and lg is the language index used into every localized string array.
	/// idfriend is 0 in matchmaking and the friend's id in a challenge.
	/// </summary>
	int id;
	int lg;
	int category;
	int idgame;
	int idfriend;
	
	/// <summary>
	/// True when this client created the game and false when it joined; it is passed to the result
	/// screen.
	/// </summary>
	bool isp1;
	string[] listids;
	string[] listquestion;
	string[] lista1;
	string[] lista2;
	string[] lista3;
	string[] lista4;
	/// <summary>
	/// Correct answer number for each of the six questions, from 1 to 4, naming which of
	/// lista1..lista4 holds the right text.
	/// </summary>
	int[] listgood=new int[6];
	/// <summary>
	/// Loop counter kept as a field and reused by loadquestions, nextquestion and answer.
	/// </summary>
	int i;
	
	Sprite[] sprimgs=new Sprite[6];
	
	public GameObject objtxtload;
	public GameObject objbackavt;
	public GameObject objavt;
	public GameObject objflag;
	public GameObject objflaganim;
	public GameObject objplayername;
	public string[] txtsearch;
	public string[] txtjoin;
	public string[] txtcreate;
	public string[] txtloadgameinfo;		
	public string[] txtloadquestion;
	
	/// <summary>
	/// nbr is the current question index (0 to 5) and point the running score. qon is true while a
	/// question is open and timed, and notsound stays true until the low-time sound has played for
	/// this question.
	/// </summary>
	int nbr;
	int point;
	bool qon;
	bool notsound;
	
	float timeleft;
	float timestart;
	public GameObject objtxtq;
	public GameObject objimg;
	public GameObject objanimquestion;
	public GameObject[] objanswer;			
	public GameObject objanimtime;
	public GameObject objtime;
	public GameObject objtxttime;
	public GameObject objpointanim;
	public GameObject objpoint;
	public GameObject objtxtpoint;
	
	public GameObject objresult;
	
	public GameObject objsoundtimerlow;
	public GameObject objaudiocorrect;
	public GameObject objaudiowrong;
	public GameObject objaudioload;
	public GameObject objaudiobeep;
	public GameObject objaudiodblbip;
	
	public GameObject objbtnjoker;
	public GameObject objamountcoin;
	
	
	bool jokerused;
			
	/// <summary>
	/// Fisher–Yates shuffle in place: each slot t swaps with a random slot from t to the end, since
	/// integer Random.Range excludes its upper bound. nextquestion fills slots by index after this,
	/// so each answer text lands on a random button.
	/// </summary>
	void reshuffle(GameObject[] answers)
	{
		for (int t = 0; t < answers.Length; t++ )
		{
			GameObject tmp = answers[t];
			int r = Random.Range(t, answers.Length);
			answers[t] = answers[r];
			answers[r] = tmp;
		}
	}
		
	void Update()
	{		
		if (qon)
		{
			// Seconds left out of 10 since nextquestion stamped timestart. Once this goes
			// negative, answer(false) clears qon, so a timeout is reported once.
			timeleft=10f-(Time.time-timestart);
			int hundredths;
			if (timeleft<0)
			{
				answer(false);
			}
			else
			if (timeleft<2 && notsound)
			{
				// The low-time sound plays on the first frame under 2 seconds, and the flag stops
				// it from repeating.
				notsound=false;
				objsoundtimerlow.GetComponent<AudioSource>().Play();
			}
			else
			{
				// The bar takes hundredths and the label whole seconds, e.g. 7.456 s left gives
				// 745 and "7".
				hundredths=(int)(100f*timeleft);				
				objtime.GetComponent<EnergyBar>().valueCurrent=hundredths;
				objtxttime.GetComponent<TextMeshProUGUI>().SetText((hundredths/100).ToString());
			}
		}
	}
		
	/// <summary>
	/// Counts down 3, 2, 1 in 0.8 s steps, lowering the loading music at each step. The music is
	/// then stopped and its volume restored for the next load.
	/// </summary>
	IEnumerator starting()
	{
		objwait.SetActive(false);
   		objtxtload.GetComponent<TextMeshProUGUI>().SetText("3");
   		objaudiobeep.GetComponent<AudioSource>().Play();
   		objaudioload.GetComponent<AudioSource>().volume=0.3f;
   		yield return new WaitForSeconds(0.8f);
   		objtxtload.GetComponent<TextMeshProUGUI>().SetText("2");
   		objaudiobeep.GetComponent<AudioSource>().Play();
   		objaudioload.GetComponent<AudioSource>().volume=0.2f;
   		yield return new WaitForSeconds(0.8f);
   		objtxtload.GetComponent<TextMeshProUGUI>().SetText("1");
   		objaudiobeep.GetComponent<AudioSource>().Play();
   		objaudioload.GetComponent<AudioSource>().volume=0.1f;
   		yield return new WaitForSeconds(0.8f);
   		objtxtload.GetComponent<TextMeshProUGUI>().SetText("GO !");
   		objaudiodblbip.GetComponent<AudioSource>().Play();
   		objaudioload.GetComponent<AudioSource>().volume=0;
   		objtxtload.SetActive(false);
   		
   		objaudioload.GetComponent<AudioSource>().Stop();
   		objaudioload.GetComponent<AudioSource>().volume=0.35f;
   		
   		
   		yield return new WaitForSeconds(0.4f);
   		// nextquestion increments before it reads, so starting at -1 makes the first question
   		// shown index 0.
   		nbr=-1;
   		point=0;
   		nextquestion();
	}
	
	/// <summary>
	/// The shuffled buttons receive the four texts, and the button at listgood-1 is marked correct.
	/// For example, listgood 3 marks whichever button now sits at objanswer[2], which was given
	/// lista3. The clock then restarts and the buttons are enabled.
	/// </summary>
	void nextquestion()
	{
		nbr++;
		
		objtxtq.GetComponent<TextMeshProUGUI>().SetText(listquestion[nbr]);
		objimg.GetComponent<Image>().sprite= sprimgs[nbr];
		objanimquestion.GetComponent<Animator>().SetTrigger("goshow");
	
		
		reshuffle(objanswer);
		objanswer[0].GetComponent<settxtanswer>().settxt(lista1[nbr]);
		objanswer[1].GetComponent<settxtanswer>().settxt(lista2[nbr]);
		objanswer[2].GetComponent<settxtanswer>().settxt(lista3[nbr]);
		objanswer[3].GetComponent<settxtanswer>().settxt(lista4[nbr]);
			
		objanswer[listgood[nbr]-1].GetComponent<settxtanswer>().isgood();
		
		timestart=Time.time;
		
		i=0;
		while (i<4)
		{
			objanswer[i].GetComponent<Button>().interactable=true;
			i++;
		}
		timeleft=10f;
		
		qon=true;
		notsound=true;
	}
	
	
	/// <summary>
	/// Removes two answers for 50 coins, and the button is hidden whether or not the player can
	/// pay. The removed pair depends on the correct slot: slot 0 removes 1 and 2, slot 1 removes 3
	/// and 2, and any other slot removes 1 and 0, so the correct button is never among them.
	/// </summary>
	public void joker()
	{
		
		objbtnjoker.SetActive(false);
		if (PlayerPrefs.GetInt("quizitcoinamount")>=50)
		{		
			objmanage.GetComponent<menumanager>().setupbonus(-50);
			if ((listgood[nbr]-1)==0)
			{
				objanswer[1].GetComponent<settxtanswer>().removebyjoker();
		   		objanswer[2].GetComponent<settxtanswer>().removebyjoker();
		   	}
		   	else
		   	if ((listgood[nbr]-1)==1)
		   	{
		   		objanswer[3].GetComponent<settxtanswer>().removebyjoker();
		   		objanswer[2].GetComponent<settxtanswer>().removebyjoker();
		   	}		 
		   	else
		   	{
		   		objanswer[1].GetComponent<settxtanswer>().removebyjoker();
		   		objanswer[0].GetComponent<settxtanswer>().removebyjoker();
		   	}
		   			 		
		}
		
		// The label is read back from PlayerPrefs after the deduction call, whether or not a joker
		// was bought.
		objamountcoin.GetComponent<TextMeshProUGUI>().text=PlayerPrefs.GetInt("quizitcoinamount").ToString();

	}
	
	/// <summary>
	/// Clears qon so Update stops the clock, locks and closes all four buttons, scores a correct
	/// reply and then waits before moving on. Update calls it with false on timeout.
	/// </summary>
	public void answer(bool correct)
	{
		qon=false;
		
		i=0;
		while (i<4)
		{
			objanswer[i].GetComponent<Button>().interactable=false;
			objanswer[i].GetComponent<settxtanswer>().questionover();
			i++;
		}
		
		objanimquestion.GetComponent<Animator>().SetTrigger("gohide");
		
		if (correct)
		{
			objaudiocorrect.GetComponent<AudioSource>().Play();
			
			int gain;
			// Above 8 s left the gain is 100; otherwise it is tenths of a second plus 20. For
			// example, 5.37 s gives 53 + 20 = 73, and at exactly 8 s both rules give 100.
			if (timeleft>8f)
			{
				gain=100;
			}
			else			
			{
				gain=(int)(timeleft*10f);
				gain+=20;				
			}
			
			point+=gain;
			
			// The time label is reused to show the gain until Update rewrites it for the next
			// question.
			objtxttime.GetComponent<TextMeshProUGUI>().SetText("+"+gain.ToString()+" points!");
			objtxttime.GetComponent<Animator>().SetTrigger("goanim");
		}
		else
		{
			objaudiowrong.GetComponent<AudioSource>().Play();
		}
		
		objpoint.GetComponent<EnergyBar>().valueCurrent=point;
		objtxtpoint.GetComponent<TextMeshProUGUI>().SetText(point.ToString()+" points");
		StartCoroutine(waitandnext());
	}
	
	/// <summary>
	/// After 1.2 s, indexes 0 to 4 move on to the next question. After index 5, the sixth, the
	/// result panel receives the game id, role, score and friend id, and this panel is hidden.
	/// </summary>
	IEnumerator waitandnext()
	{
	   	yield return new WaitForSeconds(1.2f);
	   	if (nbr<5)
	   	{
	   		nextquestion();
	   	}
	   	else
	   	{
	   		objresult.SetActive(true);
	   		objresult.GetComponent<manageresult>().launchresult(idgame,isp1,point,idfriend);
	   		objme.SetActive(false);
	   	}
	}
	
	
	
	
	//gamemode
	public void scangame(int cat)
	{
		// Matchmaking entry: friend id is 0 and the category becomes the mode sent to the server.
		objwait.SetActive(true);
		objamountcoin.GetComponent<TextMeshProUGUI>().text=PlayerPrefs.GetInt("quizitcoinamount").ToString();
		objaudioload.GetComponent<AudioSource>().Play();
   		id=PlayerPrefs.GetInt("quizitid");
		lg=PlayerPrefs.GetInt("quizitlg");
		category=cat;
		idfriend=0;
		StartCoroutine(scaning());
	}
	
	IEnumerator scaning()
	{	
		
	   	objplayername.GetComponent<TextMeshProUGUI>().SetText(PlayerPrefs.GetString("quizitname"));
	   	objtxtload.GetComponent<TextMeshProUGUI>().SetText(txtsearch[lg]);

		string url=urlscan+id.ToString()+"&mode="+category.ToString();
   		WWW www = new WWW(url);
   	    yield return www;
   	    
   		if (!string.IsNullOrEmpty(www.error))
   		{
   	        error(true);
   	    }
   	    else
   	    {
   	    
   			// A body of "0" means there is no game to join, so a new one is created; any other
   			// body is parsed as the game id to join.
   			if (www.text=="0")
			{
			 	StartCoroutine(creating());
			}
			else
			{
			 	idgame=int.Parse(www.text);
			 	StartCoroutine(joining());
			}
   	    }
     
  	}
  	
  	
  	
  	//create  	
  	public void creategame(int friendid, int cat)
  	{
  		// Challenge entry: creates a game against friendid in the given category, skipping the
  		// scan.
  		objwait.SetActive(true);
  		objamountcoin.GetComponent<TextMeshProUGUI>().text=PlayerPrefs.GetInt("quizitcoinamount").ToString();
		objaudioload.GetComponent<AudioSource>().Play();
   		id=PlayerPrefs.GetInt("quizitid");
		lg=PlayerPrefs.GetInt("quizitlg");
		idfriend=friendid;
		category=cat;
		StartCoroutine(creating());
  	}
  	
  	
  	IEnumerator creating()
	{
	   	objplayername.GetComponent<TextMeshProUGUI>().SetText(PlayerPrefs.GetString("quizitname"));
	   	objtxtload.GetComponent<TextMeshProUGUI>().SetText(txtcreate[lg]);
	   	objbackavt.GetComponent<Animator>().SetTrigger("go");
	   	
	   	
		string url=urlcreate+id.ToString()+"&idp2="+idfriend.ToString()+"&mode="+category.ToString();
   		WWW www = new WWW(url);
   	    yield return www;
   	    
   		if (!string.IsNullOrEmpty(www.error))
   		{
   	        error(true);
   	    }
   	    else
   	    {   	  
   	       
   	        // The new game id is the part before the first '/', and any later fields are ignored.
   	        string[] tosplit=www.text.Split('/');	     
   	        idgame=int.Parse(tosplit[0]); 
   	        
   			isp1=true;   			
   			StartCoroutine(loadgame());
   	    }
     
  	}
  	
  	
  	//join  	
  	
  	public void joingameid(int val)
  	{
 	 		// Joins a known game id directly, skipping the scan.
 	 		objwait.SetActive(true);
 	 		objamountcoin.GetComponent<TextMeshProUGUI>().text=PlayerPrefs.GetInt("quizitcoinamount").ToString();
 	 		objaudioload.GetComponent<AudioSource>().Play();
   		    id=PlayerPrefs.GetInt("quizitid");
			lg=PlayerPrefs.GetInt("quizitlg");
   		    idgame=val;
   		    StartCoroutine(joining());
  	}
  	
  	IEnumerator joining()
	{	   	
	   
	   	objplayername.GetComponent<TextMeshProUGUI>().SetText(PlayerPrefs.GetString("quizitname"));
	   	objtxtload.GetComponent<TextMeshProUGUI>().SetText(txtjoin[lg]);
	   	objbackavt.GetComponent<Animator>().SetTrigger("go");
   		
		string url=urljoin+id.ToString()+"&idg="+idgame.ToString();
   		WWW www = new WWW(url);
   	    yield return www;
   	   
   		if (!string.IsNullOrEmpty(www.error))
   		{
   	        error(true);
   	    }
   	    else
   	    {   	    	
   			// Joining makes this client player two; the join reply body is not read.
   			isp1=false;   		
   			StartCoroutine(loadgame());
   	    }
     
  	}
  	
  	IEnumerator loadgame()
  	{
  		objtxtload.GetComponent<TextMeshProUGUI>().SetText(txtloadgameinfo[lg]);
	   	objavt.GetComponent<Image>().sprite=objmanage.GetComponent<menumanager>().spriteavt[objmanage.GetComponent<menumanager>().avt] ;
	   	objavt.GetComponent<Animator>().SetTrigger("go");
   		
		string url=urlgetidsq+idgame.ToString();
   		WWW www = new WWW(url);
   	    yield return www;
   	    
   		if (!string.IsNullOrEmpty(www.error))
   		{
   	        error(true);
   	    }
   	    else
   	    {   	    
   			// Question ids are separated by '&'. Replies with 6 or 7 fields are accepted, and
   			// loadquestions uses only the first six.
   			listids = www.text.Split('&');
   			 
   	   		if (listids.Length==6 || listids.Length==7)
   	   		{
   				StartCoroutine (loadquestions());
   			}
   			else
   			{
   				error(true);
   			}
   	    }
     
  	}
  	
  	IEnumerator loadquestions()
  	{
  		objflag.GetComponent<Image>().sprite=objmanage.GetComponent<menumanager>().spriteflag[objmanage.GetComponent<menumanager>().flag] ;
	   	objflaganim.GetComponent<Animator>().SetTrigger("go");
   		
   		
  		// These arrays are recreated on every load, while listgood and sprimgs keep their six
  		// fixed slots and are overwritten.
  		listquestion=new string[6];
		lista1=new string[6];
		lista2=new string[6];
		lista3=new string[6];
		lista4=new string[6];
		
  		i=0;
		while (i<6)
		{		
			// Score and time panels are brought in partway through loading, at questions 2 and 4.
			if (i==1)
			{
				objpointanim.GetComponent<Animator>().SetTrigger("gocome");
			}
			
			if (i==3)
			{
				objanimtime.GetComponent<Animator>().SetTrigger("gocome");
			}
			
			objtxtload.GetComponent<TextMeshProUGUI>().SetText(txtloadquestion[lg]+" - "+(i+1).ToString()+"/6");
			
			string url=urlgetquestion+listids[i]+"&lg="+lg.ToString();
			WWW www = new WWW(url);
   		    yield return www;
   	    
   			if (!string.IsNullOrEmpty(www.error))
   			{
   	    		    error(true);
   	    		    yield break;
   	 		}
   	    	else
   	    	{   	    	
   				// Fields are: 0 question text, 1 image path, 2 to 5 the four answers, and 6 the
   				// correct answer number.
   				string[] tosplit=www.text.Split('&');				
   				
   				listquestion[i]=tosplit[0];
   				lista1[i]=tosplit[2];
   				lista2[i]=tosplit[3];
   				lista3[i]=tosplit[4];
   				lista4[i]=tosplit[5];
   				listgood[i]=int.Parse(tosplit[6]);
   				
   				// Images download in separate coroutines that this loop does not wait for. i is
   				// passed by value, so each download fills its own question's slot even as the loop
   				// advances.
   				StartCoroutine (loadimg(urlimgs+tosplit[1],i));

   				
   			}
   			
   			i++;
  		}
  		
  		// Reached only when all six text requests succeed, because a failure leaves through yield
  		// break.
  		StartCoroutine(starting());
  		
  	}
  	
  	IEnumerator loadimg(string url, int val)
  	{
  		WWW www = new WWW(url);
   	    yield return www;
   	    
   		if (!string.IsNullOrEmpty(www.error))
   		{
   	        error(true);
   	    }
   	    else
   	    {   	    	
			// Pivot Vector2.zero puts the sprite origin at its bottom-left corner. A texture with
			// zero width or height is still reported as an error.
			sprimgs[val]=Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);
			
			if (www.texture.width<=0 || www.texture.height<=0)
			{
				error(true);
			}
			
   	    }
   	    
   	
  	}
  	
  	
  	
  	/// <summary>
  	/// Hides the wait panel and shows the localized connection error; with reset true, the popup's
  	/// OK reloads the main scene.
  	/// </summary>
  	void error(bool reset)
   	{
   		objwait.SetActive(false);
   		objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[lg],strcontentconnectionerror[lg],reset);
   	}
  	
}
