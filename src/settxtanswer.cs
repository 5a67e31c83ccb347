/*
 * One answer button. settxt resets it with new text, isgood flags it as the right answer, onclick
 * reports that flag to managegame.answer, and questionover shows the good mark only on the flagged
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class settxtanswer : MonoBehaviour {

	public GameObject objgame;
	public GameObject objtxt;
	public GameObject objgood;

	bool good;

	public void settxt(string str)
	{
		good=false;
		objgood.SetActive(false);
		objtxt.GetComponent<TextMeshProUGUI>().SetText(str);
	}

	public void isgood()
	{
		good=true;
	}

	public void removebyjoker()
	{
		GetComponent<Button>().interactable=false;
		objtxt.GetComponent<TextMeshProUGUI>().SetText(" ");
	}

	public void questionover()
	{
		if (good)
		{
			objgood.SetActive(true);
		}
	}

	public void onclick()
	{
		objgame.GetComponent<managegame>().answer(good);
	}
}
