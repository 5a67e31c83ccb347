/*
 * Bridges in-app purchases to the menu's coin wallet. Awake subscribes to the purchase manager's
 * events and loads the store. The static callbacks cannot reach scene objects, so a successful
 * purchase or consumption only writes that SKU's coin amount to PlayerPrefs. Update polls that key
 * every frame, closes the wait and store panels, and credits the coins through
 * menumanager.setupbonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class paiement : MonoBehaviour {

    public GameObject objmanage;
    public GameObject objwait;
    public GameObject objstore;

    private static Dictionary<string, int> amj;


    public void gobuypack(string val)
    {
        Debug.Log("GO BUY " + val);
        AndroidInAppPurchaseManager.Instance.Purchase(val);
    }

    public void restorepurch()
    {
    }

    void Update()
    {
        if (PlayerPrefs.HasKey("quizitbonustoapply"))
        {
            objwait.SetActive(false);
            objstore.SetActive(false);
            int val = PlayerPrefs.GetInt("quizitbonustoapply");
            // The key is deleted before crediting, so each purchase is applied in only one frame.
            PlayerPrefs.DeleteKey("quizitbonustoapply");
            // Only the 600, 2000 and 6000 packs exceed 300, so the 200-coin pack never sets the
            // ad-block flag.
            if (val > 300)
            {
                PlayerPrefs.SetInt("quizitadblock", 1);
            }
            objmanage.GetComponent<menumanager>().setupbonus(val);
        }
    }

    public static void sucesspaiement()
    {
        Application.LoadLevel("main");
    }


    private void Awake()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased += new System.Action<BillingResult>(OnProductPurchased);
        AndroidInAppPurchaseManager.ActionProductConsumed += new System.Action<BillingResult>(OnProductConsumed);
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += new System.Action<BillingResult>(OnBillingConnected);
        AndroidInAppPurchaseManager.Instance.LoadStore();
        AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
    }

    private void OnDestroy()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased -= new System.Action<BillingResult>(OnProductPurchased);
        AndroidInAppPurchaseManager.ActionProductConsumed -= new System.Action<BillingResult>(OnProductConsumed);
    }

    private static void OnBillingConnected(BillingResult result)
    {
        // Removes its own handler so it runs once; on success it requests product details and
        // listens for the finish event, whose handler also removes itself.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= new System.Action<BillingResult>(OnBillingConnected);
        
        if (result.isSuccess)
        {
            AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += new System.Action<BillingResult>(OnRetriveProductsFinised);
        }
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess)
        {
            OnProcessingPurchasedProduct(result.purchase);
        }
        else
        {
            AndroidMessage.Create("Product Purchase Failed", result.response.ToString() + " " + result.message);
        }
    }

    private static void OnProductConsumed(BillingResult result)
    {
        if (result.isSuccess)
        {
            // A consumption result is processed exactly like a purchase.
            OnProcessingPurchasedProduct(result.purchase);
        }
        else
        {
            AndroidMessage.Create("Product Purchase Failed", result.response.ToString() + " " + result.message);
        }
    }

    private static void OnRetriveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= new System.Action<BillingResult>(OnRetriveProductsFinised);
    }

   private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // An unknown SKU grants no coins, yet it is still stored under "splashjustbought".
        switch (purchase.SKU)
        {
            case "quizitcoinpack1":
                PlayerPrefs.SetInt("quizitbonustoapply", 200);
                break;
            case "quizitcoinpack2":
                PlayerPrefs.SetInt("quizitbonustoapply", 600);
                break;
            case "quizitcoinpack3":
                PlayerPrefs.SetInt("quizitbonustoapply", 2000);
                break;
            case "quizitcoinpack4":
                PlayerPrefs.SetInt("quizitbonustoapply", 6000);
                break;
        }
        PlayerPrefs.SetString("splashjustbought", purchase.SKU);
    }

}
