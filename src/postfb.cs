/*
 * Shares a screenshot with a short localized message to Facebook or Twitter and rewards sharing
 * with coins. On Android a coroutine starts a share intent, while iOS post results arrive through
 * events subscribed in Awake and removed in OnDestroy. Every success path ends in managebonus,
 * which credits coins at most once per component and only for the first five shares ever.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class postfb : MonoBehaviour {

    public GameObject objhide;
    public GameObject objshow;
    public GameObject objmanager;

    private bool shared;

    /// <summary>
    /// Indexed by the stored language value, so that value must be 0, 1 or 2.
    /// </summary>
    private string[] txt = new string[3]{ "The best quiz ever #Quizit", "#Quizit le meilleur quiz !", "The best quiz ever #Quizit" }; 
    private string[] resultgood = new string[3] { "Post sucess!", "Post envoyé!", "Post sucess!" };
    private string[] resultfail = new string[3] { "Post failed! :(", "Echec de lenvoi :(", "Post failed! :(" }; 

    private void Awake()
    {
        IOSSocialManager.OnFacebookPostResult += HandleOnFacebookPostResult;
        IOSSocialManager.OnTwitterPostResult += HandleOnTwitterPostResult;
    }

    private void OnDestroy()
    {
        IOSSocialManager.OnFacebookPostResult -= HandleOnFacebookPostResult;
        IOSSocialManager.OnTwitterPostResult -= HandleOnTwitterPostResult;
    }

    public void gopostfb(bool change)
    {
        // When change is set the panels are swapped before the capture, so the captured frame
        // already shows objshow.
        if (change)
        {
            objhide.SetActive(false);
            objshow.SetActive(true);
        }
        StartCoroutine(PostFBScreenshot());
    }

    public void goposttw(bool change)
    {
        if (change)
        {
            objhide.SetActive(false);
            objshow.SetActive(true);
        }
        StartCoroutine(PostTWScreenshot());
    }

    IEnumerator PostFBScreenshot()
    {
        // Waiting for the end of the frame lets rendering finish, so ReadPixels copies the
        // complete screen.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        AndroidSocialGate.StartShareIntent("Quiz It", txt[PlayerPrefs.GetInt("quizitlg")] + " http://goo.gl/AfSSfp", tex, "facebook.katana");
        // The bonus is granted as soon as the share intent starts, without waiting for any result.
        managebonus();
        Object.Destroy(tex);
    }

    IEnumerator PostTWScreenshot()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        AndroidSocialGate.StartShareIntent("Quiz It", txt[PlayerPrefs.GetInt("quizitlg")] + " http://goo.gl/AfSSfp", tex, "twi");
        managebonus();
        Object.Destroy(tex);
    }

    private void HandleOnFacebookPostResult(ISN_Result res)
    {
     
        if (res.IsSucceeded)
        {
            managebonus();
        }
        else
        {
            IOSNativePopUpManager.showMessage("Facebook", resultfail[PlayerPrefs.GetInt("quizitlg")]);
        }
    }

    private void HandleOnTwitterPostResult(ISN_Result res)
    {
        if (res.IsSucceeded)
        {
            managebonus();
        }
        else
        {
            IOSNativePopUpManager.showMessage("Twitter", resultfail[PlayerPrefs.GetInt("quizitlg")]);
        }
    }

    void managebonus()
    {
        // shared blocks repeats for this component's lifetime, and the persistent counter limits
        // the 10-coin reward to shares one through five; the sixth share raises it to 6 and gives
        // nothing.
        if (!shared)
        {
            shared = true;
            if (!PlayerPrefs.HasKey("quizitnbrsharefbtw"))
            {
                PlayerPrefs.SetInt("quizitnbrsharefbtw", 1);
                objmanager.GetComponent<menumanager>().setupbonus(10);
            }
            else
            {
                PlayerPrefs.SetInt("quizitnbrsharefbtw", PlayerPrefs.GetInt("quizitnbrsharefbtw") + 1);
                if (PlayerPrefs.GetInt("quizitnbrsharefbtw") <= 5)
                {
                    objmanager.GetComponent<menumanager>().setupbonus(10);
                }
            }
        }
    }


}
