/*
 * Drives the avatar unlock popup. setuppop stores the avatar number and shows that avatar's sprite
 * and price, and gounlock relies on that number. If enough coins are saved, gounlock passes minus
 * the price to menumanager.setupbonus, sets quizitavatar plus the number to 1, switches the
 * setting panel to that avatar and hides the popup. Otherwise it shows a not-enough-coins message
 * in the quizitlg language.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class managepopunlockavt : MonoBehaviour {

	public GameObject objmanager;
	public GameObject objsetting;
	public GameObject objmsg;
	public GameObject objavt;
	public GameObject objprice;
	public int[] price;
	public string[] strtitlemsgerror;
	public string[] strnotenough;

	int nbr;

	public void setuppop(int val)
	{
		nbr=val;
		objavt.GetComponent<Image>().sprite=objmanager.GetComponent<menumanager>().spriteavt[nbr];
		objprice.GetComponent<TextMeshProUGUI>().SetText(price[nbr].ToString());
	}

	public void gounlock()
	{
		if (PlayerPrefs.GetInt("quizitcoinamount")>=price[nbr])
		{
			objmanager.GetComponent<menumanager>().setupbonus(-price[nbr]);
			PlayerPrefs.SetInt("quizitavatar"+nbr.ToString(),1);
			objsetting.GetComponent<managesetiing>().changeavt(nbr);
			gameObject.SetActive(false);
		}
		else
		{
			objmsg.GetComponent<managepopmsg>().goshowmsg(strtitlemsgerror[PlayerPrefs.GetInt("quizitlg")],strnotenough[PlayerPrefs.GetInt("quizitlg")],false);
		}
	}
}
