/*
 * Shares the game's store link through Android's share sheet on the Java bridge. The link names
 * the button (app) and the place the share came from, as the store's referrer.
 */
using UnityEngine;

public class NativeShareController : Singleton<NativeShareController>
{
    /// <summary>
    /// Each member's name goes into the referrer as written, for example "whyItsFree".
    /// </summary>
    public enum nativeSharePlace
    {
        settingScreen,
        ourMission,
        whyItsFree
    }

    [HideInInspector]
    public string nativeShareButtonName = string.Empty;

    public void onNativeShare(string buttonName, nativeSharePlace place)
    {
        // The equals and ampersand are percent-encoded so both fields stay inside the referrer
        // value. For example, button "share" from settingScreen gives
        // referrer=utm_source%3Dshare%26utm_campaign%3DsettingScreen. buttonName is inserted
        // without encoding.
        string shareLink = "https://play.google.com/store/apps/details?id=" + Application.identifier + "&referrer=utm_source%3D" + buttonName + "%26utm_campaign%3D" + place;
        StartShareIntent(Application.productName + " " + shareLink, "text/plain");
    }

    public void onNativeShareWithImage()
    {
        // Reads nativeShareButtonName, which must be set first. If it is left empty, the link
        // carries utm_source%3D with no value.
        onNativeShare(nativeShareButtonName, nativeSharePlace.whyItsFree);
    }

    void StartShareIntent(string shareText, string mimeType)
    {
        // Uses Android's Java classes, so it only works on Android. It builds a SEND intent, wraps
        // it in a chooser titled with the product name, and starts it from the current Unity
        // activity.
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
        intent.Call<AndroidJavaObject>("setType", mimeType);
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", shareText);
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, Application.productName);
        currentActivity.Call("startActivity", chooser);
    }
}
