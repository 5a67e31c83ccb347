/*
 * Records that the player rated the app, opens the store page only when the attached EnergyBar
 * reads at least 3, and thanks the player in a localized popup 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class rateus : MonoBehaviour {

    public string[] txtthanks;
    public GameObject objmsg;

    public void gorate()
    {
        if (this.GetComponent<EnergyBar>().valueCurrent >= 3)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.lanrotro.quizit");
        }
        PlayerPrefs.SetInt("quizitrated", 1);
        StartCoroutine(rateandmsg());
    }

    IEnumerator rateandmsg()
    {
        yield return new WaitForSeconds(1.5f);
        objmsg.GetComponent<managepopmsg>().goshowmsg("Rate Us", txtthanks[PlayerPrefs.GetInt("quizitlg")], false);
    }


}
