// Stand-ins for the native plugins that the game's scripts call (notifications, billing, dialogs,
// sharing, push, the ad network) and for the EnergyBar part. Device, store and services are not here:
// each call prints what the phone would show, and the billing answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Pattern
{
    public class Singleton<T> where T : new()
    {
        public static readonly T instance = new T();
    }
}

namespace App42Sample.Push
{
    public class PushScript : MonoBehaviour
    {
        public void SendPushToUser(string user, string message) => Console.WriteLine("push to " + user + ": " + message);
    }
}

public class EnergyBar : Component
{
    public int valueCurrent;
}

public class AndroidNotificationManager
{
    public List<string> scheduled = new List<string>();

    public void CancelAllLocalNotifications()
    {
        scheduled.Clear();
        Console.WriteLine("notifications cancelled");
    }

    public void ScheduleLocalNotification(string title, string message, int seconds)
    {
        scheduled.Add(message + " in " + seconds + " s");
        Console.WriteLine("notification " + title + ": " + message + " in " + seconds + " s");
    }
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class BillingResult
{
    public bool isSuccess;
    public GooglePurchaseTemplate purchase;
    public int response;
    public string message;
}

public class AndroidInAppPurchaseManager
{
    public static readonly AndroidInAppPurchaseManager Instance = new AndroidInAppPurchaseManager();
    public static Action<BillingResult> ActionProductPurchased = delegate { };
    public static Action<BillingResult> ActionProductConsumed = delegate { };
    public static Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    bool paying;

    public void LoadStore() => ActionBillingSetupFinished(new BillingResult { isSuccess = true });

    public void RetrieveProducDetails() => ActionRetrieveProducsFinished(new BillingResult { isSuccess = true });

    // For a test's own call only: the next purchase is paid.
    public void PayNextPurchase() => paying = true;

    public void Purchase(string sku)
    {
        var result = paying
            ? new BillingResult { isSuccess = true, purchase = new GooglePurchaseTemplate { SKU = sku } }
            : new BillingResult { response = 1, message = "not paid" };
        paying = false;
        ActionProductPurchased(result);
    }
}

public static class AndroidMessage
{
    public static void Create(string title, string message) => Console.WriteLine("dialog " + title + ": " + message);
}

public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message) => Console.WriteLine("dialog " + title + ": " + message);
}

public class ISN_Result
{
    public bool IsSucceeded;
    public ISN_Result(bool succeeded) { IsSucceeded = succeeded; }
}

public static class IOSSocialManager
{
    public static Action<ISN_Result> OnFacebookPostResult = delegate { };
    public static Action<ISN_Result> OnTwitterPostResult = delegate { };
}

public static class AndroidSocialGate
{
    // Shows the share sheet; as on the phone, what the player then does with it is not reported back.
    public static void StartShareIntent(string caption, string message, Texture2D picture, string app)
    {
        Console.WriteLine("share sheet " + caption + ": " + message + " (picture " + picture.width + "x" + picture.height + ", " + app + ")");
    }
}

// The ad network: its one call that shows an interstitial.
public static class AdNetwork
{
    public static void ShowInterstitial() => Console.WriteLine("ad: interstitial shown");
}
