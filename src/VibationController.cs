/*
 * Drives vibration through Unity's Android Java bridge: Start fetches the current activity and its
 * vibrator system service, and every method then calls that object.
 */
using UnityEngine;
public class VibationController : Singleton<VibationController>
{

    public AndroidJavaClass unityPlayer;
    public AndroidJavaObject currentActivity;
    public AndroidJavaObject vibrator;
    // Start is called before the first frame update
    void Start()
    {
        // Start must have run before any Vibrate call, because vibrator stays null until these
        // three lookups finish.
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
    }

    public void Vibrate()
    {
        // Android's Vibrator has no parameterless vibrate, so this asks vibrate(long) for half a
        // second.
        if (isAndroid())
            vibrator.Call("vibrate", 500L);
        else
            Handheld.Vibrate();
    }

    public void Vibrate(long milliseconds)
    {
        if (isAndroid())
        {
            Debug.LogError("Vibration InMethod ...");
            // Android vibrate(long) runs for the given milliseconds; this overload also logs an
            // error-level message each time.
            vibrator.Call("vibrate", milliseconds);
        }
        else
            Handheld.Vibrate();

    }

    public void Vibrate(long[] pattern, int repeat)
    {
        // In Android's vibrate(long[], int), repeat -1 plays the pattern once and any other value
        // is the pattern index to loop from.
        if (isAndroid())
            vibrator.Call("vibrate", pattern, repeat);
        else
            Handheld.Vibrate();
    }

    public void vibrator_Cancel()
    {
        vibrator.Call("cancel");
    }

    /// <summary>
    /// Returns true unconditionally, so every Vibrate overload goes through the Android vibrator.
    /// </summary>
    bool isAndroid()
    {
        return true;
    }

}
