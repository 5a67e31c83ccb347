/*
 * Shows the player's statistics one page at a time. A single fetch fills split. Next and previous
 * play a hide animation, and Update redraws once the sixth animated object reaches its "hide"
 * state. Page 0 is the all-modes total, and pages 1 to max map to menumanager listmode entries,
 * each reading a block of seven fields from split.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class managestats : MonoBehaviour {
	//POPUP
	public GameObject objmsg;
	public GameObject objmanager;
	public GameObject objwait;
	//**************************POPUP
	//MSG ERROR
	public string[] strtitlemsgerror;
	public string[] strcontentconnectionerror;
	public string[] strallmode;


	//**********

	public GameObject[] objtoanim;
	public GameObject[] objresult;
	public GameObject objtitre;
	public GameObject objnext;
	public GameObject objprevious;
	
	private string[] split;
	private string urlstats = "http://www.quizserver.example/quizit/stats.php?id=";

	private int i;
	private int page;
	private int max;
	private bool waithide;

	public void gostats()
	{
		// Paging is disabled until the fetch fills split, so showstats never runs without data.
		objnext.GetComponent<Button>().interactable=false;
		objprevious.GetComponent<Button>().interactable=false;
		page=0;
		max=objmanager.GetComponent<menumanager>().listmode.Length;
		StartCoroutine(getstats());
	}
	/// <summary>
	/// waithide is cleared by showstats, so each hide leads to exactly one redraw.
	/// </summary>
	void Update()
	{
		if(waithide)
		{
			if(objtoanim[5].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("hide"))
			{
				showstats();
			}
		}
	}
	IEnumerator getstats()
	{
		objwait.SetActive(true);
		int myid = PlayerPrefs.GetInt("quizitid");
		string url2 = urlstats+ myid.ToString();
		WWW www = new WWW(url2);
		yield return www;
		if(!string.IsNullOrEmpty(www.error))//if error
		{
			error();
		}else//pas d'erreur ni de donnes de conection
		{
			split = www.text.Split('&');
			showstats();
		}
	}
	public void showstats()
	{
		objwait.SetActive(false);
		objnext.GetComponent<Button>().interactable=true;
		objprevious.GetComponent<Button>().interactable=true;
		waithide=false;
		// Paging wraps both ways: below 0 goes to max and above max goes to 0, giving max+1 pages.
		if(page<0)
		{
			page=max;
		}if(page>max)
		{
			page=0;
		}
		if(page==0)
		{
			//ICI C POUR LE MSG DE L ENSEMBLE UD JEU
			objtitre.GetComponent<TextMeshProUGUI>().SetText(strallmode[PlayerPrefs.GetInt("quizitlg")], 0f);
		}else{
			objtitre.GetComponent<TextMeshProUGUI>().SetText(objmanager.GetComponent<menumanager>().listmode[page-1], 0f);
		}
		for(i=0;i<6;i++)
		{
			objtoanim[i].GetComponent<Animator>().SetTrigger("goshow");
			objtitre.GetComponent<Animator>().SetTrigger("goshow");

		}
		// Page p reads fields 7p to 7p+6; for page 2 that is fields 14 to 20. Field 4 of a block
		// is not displayed, and fields 6 and 5 fill the last two slots in that order.
		objresult[0].GetComponent<TextMeshProUGUI>().SetText(split[(7*page)], 0f);
		objresult[1].GetComponent<TextMeshProUGUI>().SetText(split[(7*page)+1], 0f);
		objresult[2].GetComponent<TextMeshProUGUI>().SetText(split[(7*page)+2], 0f);
		objresult[3].GetComponent<TextMeshProUGUI>().SetText(split[(7*page)+3]+"%", 0f);
		objresult[4].GetComponent<TextMeshProUGUI>().SetText(split[(7*page)+6], 0f);
		objresult[5].GetComponent<TextMeshProUGUI>().SetText(split[(7*page)+5], 0f);
	}
	public void gonext()
	{
		page+=1;
		StartCoroutine(hidestats());
	}
	public void goprevious()
	{
		page-=1;
		StartCoroutine(hidestats());
	}
	/// <summary>
	/// Only triggers the hide animations and sets waithide; the page change is shown later by
	/// Update.
	/// </summary>
	IEnumerator hidestats()
	{
		objnext.GetComponent<Button>().interactable=false;
		objprevious.GetComponent<Button>().interactable=false;
		for(i=0;i<6;i++)
		{
			objtoanim[i].GetComponent<Animator>().SetTrigger("gohide");
		}
		waithide=true;
		yield return new WaitForSeconds(0.01f);

	}
	void error()
	{
		objwait.SetActive(false);
		objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")],strcontentconnectionerror[PlayerPrefs.GetInt("quizitlg")],false);
	}
}
