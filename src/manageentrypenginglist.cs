/*
 * Fills one row of a list of open games and forwards its delete button to menumanager with the
 * game id stored at setup. The delete button is shown only when setup is called with del true, and
 * the category and points share one label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class manageentrypenginglist : MonoBehaviour
{
    public GameObject objname;
    public GameObject objcat;
    public GameObject objtime;
    public GameObject objavt;
    public GameObject objflag;
    public GameObject objmanager;
    public GameObject objdel;

    private int id;

    public void setup(string name,string cat, string time, string point, Sprite avt, Sprite flag,int id2,GameObject objmanage, bool del){
        objmanager = objmanage;
        id = id2;

        if(del){
            objdel.SetActive(true);
        }else{
            objdel.SetActive(false);
        }

        objname.GetComponent<TextMeshProUGUI>().SetText(name);
        // For example, cat "Sport" and point "12" show as "Sport - 12".
        objcat.GetComponent<TextMeshProUGUI>().SetText(cat + " - " + point);
        objtime.GetComponent<TextMeshProUGUI>().SetText(time);
        objflag.GetComponent<Image>().sprite = flag;
        objavt.GetComponent<Image>().sprite = avt;
    }

    public void letsdelete(){
        // Relies on the id and manager object saved by setup, so setup must run first.
        objmanager.GetComponent<menumanager>().deletegame(id);
    }
}
