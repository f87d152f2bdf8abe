/*
 * Tracks a fixed list of promoted apps and whether each is installed on the Android device. Start
 * fills the list and asks the Android PackageManager, through JNI, for each package's launch
 * intent; a null intent or a thrown call marks the app as not installed. isApplicationInstall
 * reads that cached flag by display name. OpenApplicationInDevice either launches the installed
 * app through its intent or, when it is absent, shows an in-app screen for the "JPC" entry and
 * opens the store page for the rest. The flags are computed once, so installs or removals after
 * Start go unseen.
 */
using UnityEngine;

public class SpotAdsController : Singleton<SpotAdsController>
{
    /// <summary>
    /// Plain data for one promoted app; its install flag stays false until Start probes the device.
    /// </summary>
    public class SpotAdsClass
    {
        public SpotAdsClass(string _ApplicationName, string _PackageName, string _GooglePackageName, string _iosPackagename,string _amazonPackageName)
        {
            ApplicationName = _ApplicationName;
            ApplicationPackageName = _PackageName;
            // Holds the store id with referrer query text appended, so it only builds the store
            // link, while ApplicationPackageName is used for launch-intent lookups.
            GooglePackageName = _GooglePackageName;
            IOSPackageName = _iosPackagename;
            AmazonPackageName = _amazonPackageName;
            isApplicationInstall = false;
        }

        public string ApplicationName { get; set; }

        public string ApplicationPackageName { get; set; }

        public string GooglePackageName { get; set; }

        public string IOSPackageName { get; set; }

        public string AmazonPackageName { get; set; }

        /// <summary>
        /// Set by Start from the launch-intent probe.
        /// </summary>
        public bool isApplicationInstall { get; set; }
    }

    /// <summary>
    /// Null until Start runs, so the public lookups require Start to have run first.
    /// </summary>
    System.Collections.Generic.List<SpotAdsClass> lstSpotAdsDisplay;

    // Use this for initialization
    void Start()
    {
        lstSpotAdsDisplay = new System.Collections.Generic.List<SpotAdsClass>();
        // Entries are found by their first argument, the display name, and Find returns the first
        // match, so callers must pass exactly these names.
        lstSpotAdsDisplay.Add(new SpotAdsClass("Pastry", "com.lannolin.bubble.pop.bubble.shooter.puzzle.game.match3", "com.lannolin.bubble.pop.bubble.shooter.puzzle.game.match3&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1356444130", "com.lannolin.bubble.pop.bubble.shooter.puzzle.game.match3"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("Balloon", "com.lannolin.match3_balloon_puzzle_game", "com.lannolin.match3_balloon_puzzle_game&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id937048734", "com.lannolin.match3_balloon_puzzle_game"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("FruitCube", "com.lannolin.tap.blast.match3.puzzle", "com.lannolin.tap.blast.match3.puzzle&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1313169477", "com.lannolin.tap.blast.match3.puzzle"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("Gummy", "com.lannolin.gummy.paradise.drag.match", "com.lannolin.gummy.paradise.drag.match&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1273511251", "com.lannolin.gummy.paradise.drag.match"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("ABCKids", "com.lannolin.abc_kids_toddler_tracing_phonics", "com.lannolin.abc_kids_toddler_tracing_phonics&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1112482869", "com.lannolin.abc_kids_toddler_tracing_phonics"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("PuzzleKids", "com.lannolin.jigsaw.puzzles.kids", "com.lannolin.jigsaw.puzzles.kids&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1244400052", "com.lannolin.jigsaw.puzzles.kids"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("ABCSpelling", "com.lannolin.abc.spelling.toddler.spell.phonics", "com.lannolin.abc.spelling.toddler.spell.phonics&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1186728253", "com.lannolin.abc.spelling.toddler.spell.phonics"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("MathKids", "com.lannolin.math.kids.counting", "com.lannolin.math.kids.counting&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1272098657", "com.lannolin.math.kids.counting"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("123Number", "com.lannolin.numbers123.toddler.counting.tracing", "com.lannolin.numbers123.toddler.counting.tracing&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1210356444", "com.lannolin.numbers123.toddler.counting.tracing"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("ColorsShapes", "com.lannolin.shapes.colors.toddler", "com.lannolin.shapes.colors.toddler&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1272085786", "com.lannolin.shapes.colors.toddler"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("Christmas", "com.lannolin.christmascookie", "com.lannolin.christmascookie&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id950649714", "com.lannolin.christmascookie"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("JPC", "com.lannolin.jigsaw.puzzles", "com.lannolin.jigsaw.puzzles&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", "id1440151043", "com.lannolin.jigsaw.puzzles"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("multiplication", "com.lannolin.kids.multiplication.games.multiply.math", "com.lannolin.kids.multiplication.games.multiply.math&referrer=utm_source%3Dspotad%26utm_campaign%3Dbabyphone", "id1455322707", "com.lannolin.kids.multiplication.games.multiply.math"));
        lstSpotAdsDisplay.Add(new SpotAdsClass("BabyPhone", "com.lannolin.baby.games.piano.phone.kids", "com.lannolin.baby.games.piano.phone.kids&referrer=utm_source%3Dspotad%26utm_campaign%3Dbabyphone", "id1455967837", "com.lannolin.baby.games.piano.phone.kids"));

        if (lstSpotAdsDisplay.Count > 0)
        {
            // UnityPlayer.currentActivity gives the running Android activity, whose PackageManager
            // answers the install queries.
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");

            for (int i = 0; i < lstSpotAdsDisplay.Count; i++)
            {
                AndroidJavaObject appObject = null;
                try
                {
                    // getLaunchIntentForPackage returns null for a package that is not installed
                    // or has no launcher activity; that, or an exception here, leaves the app
                    // marked not installed.
                    appObject = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", lstSpotAdsDisplay[i].ApplicationPackageName);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Exception : " + e);
                }
                bool isApplicationInstall = true;
                if (appObject == null)
                {
                    isApplicationInstall = false;
                }

                lstSpotAdsDisplay[i].isApplicationInstall = isApplicationInstall;
            }
        }

    }

    /// <summary>
    /// return if Application is Installed
    /// </summary>
    public bool isApplicationInstall(string ApplicationName)
    {
        // If the name is not in the list, Find returns null and reading the flag throws
        // NullReferenceException.
        return lstSpotAdsDisplay.Find(f => f.ApplicationName == ApplicationName).isApplicationInstall;
    }

    /// <summary>
    /// Starts the app's launch intent from the current activity; it is only reached when the cached
    /// flag says the app is installed.
    /// </summary>
    void onPlayButton(string PackageName)
    {
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = ajc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject appObject = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", PackageName);

        activity.Call("startActivity", appObject);
    }

    /// <summary>
    /// Assumes the name is in the list; otherwise FindIndex gives -1 and the list indexer throws.
    /// </summary>
    public void OpenApplicationInDevice(string ApplicationName)
    {
        int FindIndex = lstSpotAdsDisplay.FindIndex(f => f.ApplicationName == ApplicationName);

        if (lstSpotAdsDisplay[FindIndex].isApplicationInstall)
        {
            onPlayButton(lstSpotAdsDisplay[FindIndex].ApplicationPackageName);
        }
        else
        {
            // For "JPC", a missing app gets a UI screen instead of the store: the "_EN" variant
            // when the locale is "EN", the plain one for any other locale. Other apps open the
            // store details page through the market scheme, using GooglePackageName with its
            // referrer text.
            if (lstSpotAdsDisplay[FindIndex].ApplicationName == "JPC")
            {
                if (LocaleManager.Instance.currentLocale.languageLocale != "EN")
                    StackManager.Instance.SpawnUIScreen("SpotAdsJPC", false, true);
                else
                    StackManager.Instance.SpawnUIScreen("SpotAdsJPC_EN", false, true);
            }
            else
                Application.OpenURL("market://details?id=" + lstSpotAdsDisplay[FindIndex].GooglePackageName);
        }
    }
}
