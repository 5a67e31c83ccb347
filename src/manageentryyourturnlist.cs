/*
 * Fills one row of the games waiting for the player's move and, when tapped, asks menumanager to
 * open the game whose id was stored at setup. Setup must run before letsgo, because it sets both
 * the id and the manager object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class manageentryyourturnlist : MonoBehaviour
{
    public GameObject objname;
    public GameObject objcat;
    public GameObject objtime;
    public GameObject objavt;
    public GameObject objflag;
    public GameObject objmanager;

    private int id;

    public void setup(string name,string cat, string time, Sprite avt, Sprite flag,int id2,GameObject objmanage){
        objmanager = objmanage;
        id = id2;

        objname.GetComponent<TextMeshProUGUI>().SetText(name);
        objcat.GetComponent<TextMeshProUGUI>().SetText(cat);
        objtime.GetComponent<TextMeshProUGUI>().SetText(time);
        objflag.GetComponent<Image>().sprite = flag;
        objavt.GetComponent<Image>().sprite = avt;
    }

    public void letsgo(){
        objmanager.GetComponent<menumanager>().gogame(id);
    }

}
