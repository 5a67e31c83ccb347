/*
 * Toggles one of two paired panels between a collapsed "mini" animator state and an expanded "max"
 * one. Expanding plays a sound, shows the refresh control, raises its canvas above the other panel
 * and collapses that panel through gomuck. The button label switches between the localized show
 * and hide texts.
 */
using UnityEngine;
using TMPro;

public class managepanelyourturn : MonoBehaviour {

public  GameObject otherpanel;
public GameObject objtextbtn;
public GameObject objcanvas;
public GameObject objrefresh;
public GameObject objsoundappear;
public GameObject objsounddisapear;

public string[] txtshow;
public string[] txtmuck;

public void goshow()
{
// Acts only from the collapsed state, so a repeated call does not retrigger the grow animation.
if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("mini"))
		{
			objsoundappear.GetComponent<AudioSource>().Play();
			objrefresh.SetActive(true);
			objcanvas.GetComponent<Canvas>().sortingOrder=3;
       		GetComponent<Animator>().SetTrigger("gogrow");  
  			otherpanel.GetComponent<managepanelyourturn>().gomuck();
  			objtextbtn.GetComponent<TextMeshProUGUI>().SetText(txtmuck[PlayerPrefs.GetInt("quizitlg")]);  
		}
	
}

public void gomuck()
{
	// Sorting order drops to 2 even when the panel is already collapsed, which keeps the expanded
	// panel at 3 in front.
	objcanvas.GetComponent<Canvas>().sortingOrder=2;
	if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("max"))
		{
			objsounddisapear.GetComponent<AudioSource>().Play();
			objrefresh.SetActive(false);
			GetComponent<Animator>().SetTrigger("goungrow"); 
			objtextbtn.GetComponent<TextMeshProUGUI>().SetText(txtshow[PlayerPrefs.GetInt("quizitlg")]); 
		}

}

/// <summary>
/// Does nothing when the animator is in neither named state.
/// </summary>
public void changepos()
{
	if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("mini"))
	{
		goshow();
	}
	else
	if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("max"))
	{
		gomuck();
	}
	
}


}
