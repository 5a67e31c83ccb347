/*
 * Handles one avatar button. If the PlayerPrefs key for nbr exists, the avatar is selected in
 * settings; otherwise the unlock popup opens for that avatar number.
 */
using UnityEngine;

public class manageunlockavatar : MonoBehaviour {
	public int nbr;
	public GameObject settingmanager;
	public GameObject objpopunlockavt;

	public void onclick()
	{
		if(PlayerPrefs.HasKey("quizitavatar"+nbr.ToString()))
		{
			settingmanager.GetComponent<managesetiing>().changeavt(nbr);
		}else{
			objpopunlockavt.SetActive(true);
			objpopunlockavt.GetComponent<managepopunlockavt>().setuppop(nbr);
		}
	}
}
