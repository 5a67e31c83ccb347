/*
 * Fills the player card: the name comes from PlayerPrefs at start, and infoplayer sets the avatar,
 * the flag and a level bar derived from the point total.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class setplayer : MonoBehaviour { 

    public GameObject objavt;
    public GameObject objflag;
    public GameObject objname;
    public GameObject objbar;
    public GameObject objtextbar;
    public GameObject objtextcoins;

    void Start()
    {
        objname.GetComponent<TextMeshProUGUI>().SetText(PlayerPrefs.GetString("quizitname"));
    }

    public void infoplayer(Sprite spravt, Sprite sprflag, int point)
    {
        objavt.GetComponent<Image>().sprite = spravt;
        objflag.GetComponent<Image>().sprite = sprflag;

        // Each 1000 points is one level, and the bar shows progress within it as a whole percent;
        // 2450 points gives level 3 at 45%.
        int lvl = point / 1000 + 1;
        int porcent = (point % 1000) / 10;


        objtextbar.GetComponent<TextMeshProUGUI>().SetText("Level " + lvl.ToString() + " : " + porcent.ToString() + "%");
        objbar.GetComponent<EnergyBar>().valueCurrent = porcent;
    }

}
