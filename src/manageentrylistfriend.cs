/*
 * Fills one row of the friend list and sends its button actions back to the managefriend component
 * given at setup. A row is either a game-server friend, which carries a friendship id and a player
 * id, or a Facebook friend, marked by an id other than "0", whose picture is downloaded
 * asynchronously. Delete and challenge only act on server friends. Rows animate in when set up and
 * animate out through unshow.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class manageentrylistfriend : MonoBehaviour
{
    private int idfriendship;
    private int idplayer;

    public GameObject objname;
    public GameObject objflag;
    public GameObject objavt;
    public GameObject objlvl;
    public GameObject objmanagefriend;

    public GameObject objdelete;
    private Vector3 v3scale = new Vector3(0.8f, 0.8f, 1f);
    /// <summary>
    /// "0" marks a server friend; any other value is a Facebook user id and sends the row down the
    /// Facebook path.
    /// </summary>
    private string idfacebook = "0";
   

    public void setupfriendlist(string name, string lvl, Sprite flag,Sprite avt,int idfriend, GameObject objmanage, int iduser, string idfb){
        idfacebook = idfb;
        objmanagefriend = objmanage;

        // Facebook rows keep their default level, flag and ids, hide the delete button, and get
        // their avatar later from LoadPicture.
        if(idfacebook != "0"){
            objname.GetComponent<TextMeshProUGUI>().SetText(name);
            objdelete.SetActive(false);
            StartCoroutine(LoadPicture(idfacebook));
        }else{
            idfriendship = idfriend;
            idplayer = iduser;
            objmanagefriend = objmanage;
            objname.GetComponent<TextMeshProUGUI>().SetText(name);
            objlvl.GetComponent<TextMeshProUGUI>().SetText(lvl);
            objavt.GetComponent<Image>().sprite = avt;
            objflag.GetComponent<Image>().sprite = flag;
        }
        show();
    }

    public void show(){
        GetComponent<Animator>().SetTrigger("goshow");
    }

    public void unshow(){
        GetComponent<Animator>().SetTrigger("gohide");
    }

    public void deltefriendship(){
        // Facebook rows have no friendship id to delete, so the call does nothing for them.
        if(idfacebook == "0"){
            objmanagefriend.GetComponent<managefriend>().deleteentry(idfriendship);
        }
    }

    /// <summary>
    /// Only server friends are passed on to managefriend; for Facebook rows the id is just logged.
    /// </summary>
    public void gochalenge(){
        if(idfacebook == "0"){
            Debug.Log("Go chalenge user : " + idplayer);
            objmanagefriend.GetComponent<managefriend>().gofight(idplayer);
        }else{
            Debug.Log("Go chalenge FB user : " + idfacebook);
        }
    }

    private IEnumerator LoadPicture(string id)
    {
    string picurl = "https://graph.facebook.com/"+id+"/picture?type=large&return_ssl_resources=1";

        WWW loader = new WWW (picurl);
        yield return loader;
        // The whole downloaded texture becomes the sprite, with its pivot at the bottom-left
        // corner, and is then scaled to 0.8 in the avatar frame.
        Sprite  mySprite = Sprite.Create(loader.texture, new Rect(0,0,loader.texture.width, loader.texture.height), new Vector2 (0,0)); 
        objavt.GetComponent<Image>().sprite = mySprite;
        objavt.GetComponent<RectTransform>().localScale = v3scale;
    }



}
