/*
 * Writes one history row: each argument goes to its own object, texts through TextMeshPro, and
 * flags and avatars as Image sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class setuphistory : MonoBehaviour {

	public GameObject objname1;
	public GameObject objname2;
	public GameObject objlvl1;
	public GameObject objlvl2;
	public GameObject objflag1;
	public GameObject objflag2;
	public GameObject objavt1;
	public GameObject objavt2;
	public GameObject objcat;
	public GameObject objdate;
	public GameObject objscore;
	public GameObject objstatus;

	public void sethisto(string name1, string name2, string lvl1, string lvl2, Sprite flag1, Sprite flag2, Sprite avt1, Sprite avt2, string cat, string date, string score, string status)
	{
		objname1.GetComponent<TextMeshProUGUI>().SetText(name1);
		objname2.GetComponent<TextMeshProUGUI>().SetText(name2);
		// Only the levels get a prefix, so lvl1 "12" shows as "Level 12". Every other text appears
		// exactly as passed, so the caller must format date, score and status.
		objlvl1.GetComponent<TextMeshProUGUI>().SetText("Level "+lvl1);
		objlvl2.GetComponent<TextMeshProUGUI>().SetText("Level "+lvl2);
		objflag1.GetComponent<Image>().sprite=flag1;
		objflag2.GetComponent<Image>().sprite=flag2;
		objavt1.GetComponent<Image>().sprite=avt1;
		objavt2.GetComponent<Image>().sprite=avt2;
		objcat.GetComponent<TextMeshProUGUI>().SetText(cat);
		objdate.GetComponent<TextMeshProUGUI>().SetText(date);
		objscore.GetComponent<TextMeshProUGUI>().SetText(score);
		objstatus.GetComponent<TextMeshProUGUI>().SetText(status);
	}
}
