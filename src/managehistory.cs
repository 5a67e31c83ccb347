/*
 * Shows the player's match history four rows per page and awards coins for recent wins. gohisto
 * sets how many of the first rows may pay out and fetches page 0. gethisto parses the server list
 * and fills each row with both players' name, level, flag and avatar. It also stores opponent ids
 * and names for the challenge and friend buttons, while gonext and goprevious hide the rows and
 * fetch the adjacent page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class managehistory : MonoBehaviour {

	public GameObject objmsg;
	public GameObject objmanager;
	public GameObject objwait;
	public string[] strtitlemsgerror;
	public string[] strcontentconnectionerror;
	
	int nbrentry;
	int page;
	int i;
	int lg;
	
	public GameObject[] objentries;
	public GameObject objarrowleft;
	public GameObject objarrowright;
	
	string urlhisto="http://www.quizhost.example/quizit/history2.php?id=";
	int nbrhisto;
	/// <summary>
	/// Opponent id and name for each visible row, indexed by row number; sized for four rows.
	/// </summary>
	int[] idoponent=new int[4];
	string[] nameoponent=new string[]{"","","",""};
		
	/// <summary>
	/// val is how many of the first entries fetched may be checked for a coin reward.
	/// </summary>
	public void gohisto(int val)
	{
		nbrhisto=val;
		page=0;
		StartCoroutine(gethisto());		
	}
	
	IEnumerator gethisto()
   	{
   		int coinwon=0;
   		 
   		objarrowleft.SetActive(false);
   		objarrowright.SetActive(false);
   		objwait.SetActive(true);
   		
   		int id=PlayerPrefs.GetInt("quizitid");
   	
   		lg=PlayerPrefs.GetInt("quizitlg");
   		
   		string url=urlhisto+id.ToString()+"&lg="+lg.ToString()+"&page="+page.ToString();
   		WWW www = new WWW(url);
   	    yield return www;
   	    
   	    if (!string.IsNullOrEmpty(www.error))
   		{
   	        error();
   	    }
   	    else
   	    {
   	    	Debug.Log(www.text);  
   		   
   	        // Field 0 is the entry count, followed by one field per entry. Each entry's '%'
   	        // subfields are: 1 the score pair, 2 opponent name, 5 avatar index, 6 flag index, 7
   	        // opponent points and 8 opponent id. Subfields 0, 3 and 4 go to the row unchanged.
   	        string[] tosplit=www.text.Split('&');	     
   	        nbrentry=int.Parse(tosplit[0]); 
		
   			if (nbrentry>0)
   			{			   
   				Sprite sprflag1=objmanager.GetComponent<menumanager>().spriteflag[objmanager.GetComponent<menumanager>().flag] ;
   				Sprite spravt1=objmanager.GetComponent<menumanager>().spriteavt[objmanager.GetComponent<menumanager>().avt] ;
   				string name1=objmanager.GetComponent<menumanager>().name;
   				// Level is points/1000 + 1, e.g. 2500 points gives level 3.
   				string lvl1=(objmanager.GetComponent<menumanager>().point/1000+1).ToString();
   				
   				i=0;
   				while (i<nbrentry)
   				{
   					string[] tosplit2=tosplit[i+1].Split('%');
   				
   					Sprite sprflag2=objmanager.GetComponent<menumanager>().spriteflag[int.Parse(tosplit2[6])] ;
   					Sprite spravt2=objmanager.GetComponent<menumanager>().spriteavt[int.Parse(tosplit2[5])] ;
   					int templvl2=int.Parse(tosplit2[7]);
   					string lvl2=(templvl2/1000+1).ToString();
   					idoponent[i]=int.Parse(tosplit2[8]);
   					nameoponent[i]=tosplit2[2];
   					
   					objentries[i].GetComponent<setuphistory>().sethisto(name1,tosplit2[2],lvl1,lvl2,sprflag1,sprflag2,spravt1,spravt2,tosplit2[0],tosplit2[3],tosplit2[1],tosplit2[4]) ;
   					objentries[i].GetComponent<Animator>().SetTrigger("goshow");
   					
   					yield return new WaitForSeconds(0.1f);
   					
   					// Only the first nbrhisto entries can pay out. nbrhisto is zeroed after the
   					// first page, so paging back and forth never pays again.
   					if (i<nbrhisto)
   					{
   						coinwon+=checkifwincoin(tosplit2[1]);
   					}
   					
   					i++;
   				}			
   				nbrhisto=0;
   					   				
   				if (page>0)
   				{
   					objarrowleft.SetActive(true);
   				}
   				// The right arrow appears only when the page is full with four entries.
   				if (nbrentry==4)
   				{
   					  objarrowright.SetActive(true);
   				}
   			}
   		    
   	    }
  
   		  
   		objwait.SetActive(false);
   		 
   		// Coins are granted in one call after all rows are shown.
   		if (coinwon>0)
   		{
   			objmanager.GetComponent<menumanager>().setupbonus(coinwon);
   		}

  	}
  	
  	public void gonext()
  	{
  		i=0;
   		while (i<nbrentry)
   		{
   				objentries[i].GetComponent<Animator>().SetTrigger("gohide");
   				i++;
   		}
		page=page+1;
		StartCoroutine(gethisto());
  	}
  	
  	public void goprevious()
  	{
 		// Rows are hidden first; page is clamped at 0 so the request never asks for a negative
 		// page.
 		i=0;
   		while (i<nbrentry)
   		{
   				objentries[i].GetComponent<Animator>().SetTrigger("gohide");
   				i++;
   		}
  		page=page-1;
  		if (page<0) page=0;
		StartCoroutine(gethisto());
  	}
  	
  	void error()
  	{
  		objwait.SetActive(false);
   		objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[lg],strcontentconnectionerror[lg],false);
  	}
  	
  	public void gochallenge(int val)
  	{
  		objmanager.GetComponent<menumanager>().chalengefriend(idoponent[val]);
  	}
  	
  	public void gofrienrequest(int val)
  	{
  		objmanager.GetComponent<menumanager>().addfriendfrommenu(nameoponent[val]);
  	}
  	
  	/// <summary>
  	/// Returns 10 coins when the field is "mine/theirs" and mine is higher. For example, "7/5"
  	/// gives 10 and "5/5" gives 0.
  	/// </summary>
  	int checkifwincoin(string str)
  	{
  		Debug.Log(str);
  		
  		string[] scores=str.Split('/');
  		if (scores.Length==2)
  		{
  			int yourscore=int.Parse(scores[0]);
  			int opponentscore=int.Parse(scores[1]);
  			
  			if (yourscore>opponentscore)
  			{//win
  				return(10);
  			}
  			else
  			{//equ or los
  				return(0);
  			}
  		}
  		else
  		{//other status
  			return(0);
  		}
  		
  	}  	
}
