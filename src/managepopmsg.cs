/*
 * Shows a titled popup whose OK button either reloads the main scene or just closes the popup.
 * goshowmsg stores the reload flag and picks the fail or error sound from it, and clickok reads
 * the same flag.
 */
using UnityEngine;
using TMPro;

public class managepopmsg : MonoBehaviour {

	bool reset;
	public GameObject objtitre;
	public GameObject objcontent;
	public GameObject objpop;
	public GameObject objaudiofail;
	public GameObject objaudioerror;

public void goshowmsg(string strtitre, string strcontent, bool reload)
{
	 // The flag stays set until the next message, so clickok acts on the last one shown.
	 reset=reload;
	 
	 if (reset)
	 {
	 		objaudiofail.GetComponent<AudioSource>().Play();
	 }
	 else
	 {
	 		objaudioerror.GetComponent<AudioSource>().Play();
	 }
	 
	 objpop.SetActive(true);
	 objtitre.GetComponent<TextMeshProUGUI>().SetText(strtitre);
	 objcontent.GetComponent<TextMeshProUGUI>().SetText(strcontent);
}

public void clickok()
{
	if (reset)
	{
		Application.LoadLevel("main");
	}
	else
	{
		objpop.SetActive(false);
	}
}
	

}
