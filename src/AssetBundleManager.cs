/*
 * Keeps the current voice AssetBundle: the English pack and an object-voice pack are read from
 * StreamingAssets at Awake, while other language packs are fetched by name, each first checking a
 * text manifest for its version hash and size. Every bundle that becomes current is kept in
 * dictDownloadedBundles by name and announced through OnDownloadAssetBundle, so later requests for
 * that name skip the network. Progress, connectivity loss and the saved language are shared
 * through public fields and PlayerPrefs, and switch helpers convert between language, country and
 * bundle codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class AssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored here; later instances still load bundles in their
    /// own Awake.
    /// </summary>
    public static AssetBundleManager Instance;
    /// <summary>
    /// The bundle most recently made current; subscribers to OnDownloadAssetBundle receive this
    /// same reference.
    /// </summary>
    public AssetBundle downloadedBundle;
    public AssetBundle ObjectVoices;
    public const string urlForSound = "https://sound-assets.example/soundpacks/";
    /// <summary>
    /// Expected bundle size in bytes, read from the manifest; ShowProgress reports 0 while it is
    /// not positive.
    /// </summary>
    [HideInInspector] public int downloadSize = 0;
    /// <summary>
    /// If this is set when a download finishes, the finished bundle is not announced; the flag is
    /// cleared and the saved language is requested instead.
    /// </summary>
    [HideInInspector] public bool isDownloadingCanceledForcefully = false;
    /// <summary>
    /// Set by CheckForInternetContinuous when the connection drops while the loading object is
    /// visible.
    /// </summary>
    [HideInInspector] public bool calledFromInternetError = false;
    /// <summary>
    /// Rounded percentage from 0 to 100, refreshed every 0.1 seconds by ShowProgress.
    /// </summary>
    [HideInInspector] public float downloadingProgress = 0;
    /// <summary>
    /// Cleared when a download starts and set whenever a bundle becomes current, which ends the
    /// ShowProgress loop.
    /// </summary>
    bool isDownloadedAssetBundle = false;
    public GameObject loading;
    /// <summary>
    /// File name of the bundled English pack, also used as its dictionary key and as the fallback
    /// saved language.
    /// </summary>
    const string defaultsName = "englishsound_en";

    // Store load AssetBundles according to their names
    Dictionary<string, AssetBundle> dictDownloadedBundles = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// Raised with the bundle each time one becomes current, whether from the bundled file, the
    /// dictionary or a finished download; a failed download never raises it.
    /// </summary>
    public static event Action<AssetBundle> OnDownloadAssetBundle;
    // Start is called before the first frame update
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // English is loaded, and the event raised, before any language pack is requested, so a
        // current bundle exists from the start.
        LoadEnglishBundle();
        LoadBundleObjectVoices();
    }

    void Start()
    {
        LoadSoundBundle();
    }
    /// <summary>
    /// Chooses the pack at startup: the first run forces the EN locale and English, an EN locale
    /// keeps English, and otherwise the bundle saved under OtherLanguageName is loaded with its
    /// locale, falling back to English when nothing is saved or the saved name is the English pack.
    /// </summary>
    void LoadSoundBundle()
    {

        // The flag reads 0 only until this branch has run once, since it immediately stores 1.
        if (PlayerPrefs.GetInt("LanguageSelectionAssetUpdateMultiUser", 0) == 0)
        {
            PlayerPrefs.SetInt("LanguageSelectionAssetUpdateMultiUser", 1);
            PlayerPrefs.SetInt("CallfromSelectLanguageMultiUser", 1);
            LocaleManager.Instance.ChangeLocale("EN");
            LoadEnglishBundle();
            return;
        }

        if (LocaleManager.Instance.currentLocale.languageLocale == "EN")
        {
            LoadEnglishBundle();
            return;
        }

        if (PlayerPrefs.HasKey("OtherLanguageName"))
        {
            if (PlayerPrefs.GetString("OtherLanguageName") != defaultsName)
            {
                // The locale is switched before the load starts, so it changes even if the pack
                // later fails to load.
                LocaleManager.Instance.ChangeLocale(GetLocaleNameFromAssetBundle(PlayerPrefs.GetString("OtherLanguageName")));
                CacheOrDownloadAssetBundleCall(PlayerPrefs.GetString("OtherLanguageName"));
            }
            else
            {
                LoadEnglishBundle();
                LocaleManager.Instance.ChangeLocale("EN");
            }
        }
        else
        {
            LoadEnglishBundle();
            LocaleManager.Instance.ChangeLocale("EN");
        }
    }

    /// <summary>
    /// Resolves a language pack by bundle name: a name already in the dictionary is announced at
    /// once, otherwise a coroutine fetches it online or from Unity's cache. Offline with no hash
    /// saved from an earlier success, the version is unknown, so the request is redirected to the
    /// saved OtherLanguageName or to English.
    /// </summary>
    public void CacheOrDownloadAssetBundleCall(string assetName, string countryCode = "")
    {
        // Hash stored by DownloadAssetBundle after the last successful load of this bundle; absent
        // if it never succeeded.
        string savedHash = PlayerPrefs.GetString(assetName + "_hash", string.Empty);

        if (!dictDownloadedBundles.ContainsKey(assetName))
        {
            if (IsInternetAvailable())
            {
                StartCoroutine(CacheOrDownloadAssetBundle(assetName, savedHash));
            }
            else
            {
                loading.SetActive(false);
                if (string.IsNullOrEmpty(savedHash) || savedHash == string.Empty)
                {
                    if (PlayerPrefs.HasKey("OtherLanguageName"))
                    {
                        if (PlayerPrefs.GetString("OtherLanguageName") != defaultsName && PlayerPrefs.GetString("OtherLanguageName") != assetName)
                        {
                            CacheOrDownloadAssetBundleCall(PlayerPrefs.GetString("OtherLanguageName"));
                        }
                        else
                        {
                            LoadEnglishBundle();
                        }
                    }
                    else
                    {
                        LoadEnglishBundle();
                    }
                }
                else
                {
                    // Offline with a known hash, the coroutine loads the cached copy of that
                    // version if present and English otherwise.
                    StartCoroutine(CacheOrDownloadAssetBundle(assetName, savedHash));
                }
            }
        }
        else
        {
            // Leaves the stored progress stage as a finished download would.
            PlayerPrefs.SetString("DownloadingProgress", "Bundle");
            downloadedBundle = dictDownloadedBundles[assetName];
            if (OnDownloadAssetBundle != null)
            {
                OnDownloadAssetBundle(downloadedBundle);
            }
        }
    }

    IEnumerator CacheOrDownloadAssetBundle(string assetName, string savedHash)
    {
        // Unity's cache must be ready before versioned bundle requests can look it up.
        while (!Caching.ready)
            yield return null;

        Hash128 hash = new Hash128();
        UnityWebRequest www = new UnityWebRequest();
        if (IsInternetAvailable())
        {
            // Polls connectivity every 2 seconds after a 1 second delay; the poll stops itself
            // only when it finds the connection gone while loading is visible.
            InvokeRepeating("CheckForInternetContinuous", 1, 2);
            isDownloadedAssetBundle = false;
            string manifestURLString = urlForSound + assetName + ".manifest";
            UnityWebRequest uwwManifest = UnityWebRequest.Get(manifestURLString);
            PlayerPrefs.SetString("DownloadingProgress", "Menifest");
            // A manifest error ends the coroutine without loading any bundle or raising the event.
            yield return uwwManifest.SendWebRequest();
            if (uwwManifest.error != null)
            {
                uwwManifest.Dispose();
                uwwManifest = null;
                yield break;
            }
            if (uwwManifest.downloadHandler.text.Contains("ManifestFileVersion"))
            {
                // The manifest is split on newlines; the hash is the text after the colon on the
                // sixth line and the size the text after the colon on the eleventh, so a manifest
                // with fewer than eleven lines makes this indexing throw.
                string hashRow = uwwManifest.downloadHandler.text.ToString().Split("\n".ToCharArray())[5];
                hash = Hash128.Parse(hashRow.Split(':')[1].Trim());
                string sizeRow = uwwManifest.downloadHandler.text.ToString().Split("\n".ToCharArray())[10];
                downloadSize = int.Parse(sizeRow.Split(':')[1].Trim());
                uwwManifest.Dispose();
                if (hash.isValid)
                {
                    string URLString = urlForSound + assetName;
                    www.Dispose();
                    // Passing the hash makes Unity reuse a cached copy of this version when
                    // present and download and cache it otherwise; a CRC of 0 skips the CRC check.
                    www = UnityWebRequestAssetBundle.GetAssetBundle(URLString, hash, 0);
                    PlayerPrefs.SetString("DownloadingProgress", "Bundle");
                    // Progress polling starts before the request is sent and runs alongside it.
                    StartCoroutine(ShowProgress(www));
                    yield return www.SendWebRequest();
                    // Called once the request completes, successful or not; DownloadAssetBundle
                    // handles the error case.
                    DownloadAssetBundle(assetName, www, hash);
                }
                else
                {
                    Debug.LogError("TEST ELSE invalid hash");
                }
            }
        }
        else
        {
            hash = Hash128.Parse(savedHash);
            // With no connection only a version already in the cache can be loaded; anything else
            // falls back to English.
            if (!Caching.IsVersionCached(assetName, hash))
            {
                LoadEnglishBundle();
                yield break;
            }

            string URLString = urlForSound + assetName;
            www.Dispose();
            www = UnityWebRequestAssetBundle.GetAssetBundle(URLString, hash, 0);
            yield return www.SendWebRequest();
            DownloadAssetBundle(assetName, www, hash);
        }
    }

    /// <summary>
    /// Finishes a request: on error it only logs, leaving the current bundle and saved hash
    /// unchanged. On success it saves the hash under the bundle name for later offline loads,
    /// stores or reuses the bundle in the dictionary, and either announces it or, after a forced
    /// cancel, re-requests the saved language.
    /// </summary>
    void DownloadAssetBundle(string assetName, UnityWebRequest www, Hash128 hash)
    {
        if (www.error != null)
        {
            Debug.LogError("TEST ELSE www error: " + www.error);
        }
        else
        {
            PlayerPrefs.SetString(assetName + "_hash", hash.ToString());
            // If another request stored this name first, the earlier bundle is kept and the new
            // one is not stored.
            if (!dictDownloadedBundles.ContainsKey(assetName))
            {
                downloadedBundle = (www.downloadHandler as DownloadHandlerAssetBundle).assetBundle;
                dictDownloadedBundles.Add(assetName, downloadedBundle);
            }
            else
            {
                downloadedBundle = dictDownloadedBundles[assetName];
            }
            isDownloadedAssetBundle = true;
            if (isDownloadingCanceledForcefully)
            {
                isDownloadingCanceledForcefully = false;
                string OtherLanguageName = PlayerPrefs.GetString("OtherLanguageName", defaultsName);
                // The saved name defaults to the English pack, which is then served through the
                // same lookup.
                CacheOrDownloadAssetBundleCall(OtherLanguageName);
            }
            else
            {
                if (OnDownloadAssetBundle != null)
                {
                    OnDownloadAssetBundle(downloadedBundle);
                }
            }
            www.Dispose();
            www = null;
            // Runs after the request is disposed so assets no longer referenced can be released.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Driven by InvokeRepeating during a download; it does nothing while online or while the
    /// loading object is hidden.
    /// </summary>
    public void CheckForInternetContinuous()
    {
        if (!IsInternetAvailable())
        {
            if (loading.activeSelf)
            {
                calledFromInternetError = true;
                CancelInvoke("CheckForInternetContinuous");
            }
        }
    }

    /// <summary>
    /// Makes the bundled English pack current, reading it from StreamingAssets only the first time
    /// and from the dictionary afterwards, and always raises the event, even when English was
    /// already current.
    /// </summary>
    public void LoadEnglishBundle()
    {
        if (!dictDownloadedBundles.ContainsKey(defaultsName))
        {
            downloadedBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + (defaultsName));
            isDownloadedAssetBundle = true;
            dictDownloadedBundles.Add(defaultsName, downloadedBundle);
        }
        else
        {
            downloadedBundle = dictDownloadedBundles[defaultsName];
            isDownloadedAssetBundle = true;
        }
        if (OnDownloadAssetBundle != null)
        {
            OnDownloadAssetBundle(downloadedBundle);
        }
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Read once at Awake and kept apart from the language packs; it never enters the dictionary.
    /// </summary>
    void LoadBundleObjectVoices()
    {
        ObjectVoices = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + "objectvoicesbundle");
    }

    /// <summary>
    /// Polls every 0.1 seconds until a bundle becomes current, the request is null or done, or
    /// the connection is lost, then sets the value to 100 whichever way the loop ended.
    /// </summary>
    IEnumerator ShowProgress(UnityWebRequest www)
    {
        downloadingProgress = 0;
        WaitForSeconds waitfordelay = new WaitForSeconds(0.1f);
        while (!isDownloadedAssetBundle && www != null && !www.isDone)
        {
            if (downloadSize > 0 && www != null)
            {
                // Both sizes are divided by 1024 before the ratio; for a 2,048,000 byte download
                // with 1,024,000 bytes received, 1000 / 2000 * 100 rounds to 50.
                float kb = (www.downloadedBytes / 1024);
                float percentage = (Mathf.Round(kb / (downloadSize / 1024) * 100));
                downloadingProgress = percentage;
            }
            else
            {
                downloadingProgress = 0;
            }
            yield return waitfordelay;
            if (!IsInternetAvailable())
            {
                break;
            }
        }
        downloadingProgress = 100;
    }

    /// <summary>
    /// Counts only carrier data or local-area reachability as online; this reports the available
    /// network route, not whether the server answers.
    /// </summary>
    public bool IsInternetAvailable()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Case-insensitive lookup from a two-letter code to a display name; unknown codes, including
    /// "en", return "NA".
    /// </summary>
    public string GetLanguageName(string languageCode)
    {
        switch (languageCode.ToLower())
        {
            case "bn":
                return "Bengali";

            case "de":
                return "Germany";

            case "es":
                return "Spanish";

            case "fr":
                return "French";

            case "id":
                return "Indonesia";

            case "in":
                return "Hindi";

            case "it":
                return "Italy";

            case "jp":
                return "Japanese";

            case "ko":
                return "Korean";

            case "mr":
                return "Marathi";

            case "pa":
                return "Punjabi";

            case "pt":
                return "Portguese";

            case "ru":
                return "Russian";

            case "ta":
                return "Tamil";

            case "te":
                return "Telugu";

            case "tr":
                return "Turkish";

            case "za":
                return "Swahili";
        }
        return "NA";
    }

    /// <summary>
    /// Maps a two-letter code, ignoring case, to the bundle name used for downloads; "en" gives the
    /// bundled English pack and unknown codes give "NA".
    /// </summary>
    public string GetAssetBundleName(string asset_Id)
    {
        switch (asset_Id.ToLower())
        {
            case "bn":
                return "bengalisound";

            case "de":
                return "germansound";

            case "en":
                return defaultsName;

            case "es":
                return "spanishsound";

            case "fr":
                return "frenchsound";

            case "id":
                return "indonesiasound";

            case "in":
                return "hindisound";

            case "it":
                return "italysound";

            case "jp":
                return "Japanesesound";

            case "ko":
                return "koreansound";

            case "mr":
                return "marathisound";

            case "pa":
                return "punjabisound";

            case "pt":
                return "portguesesound";

            case "ru":
                return "russiansound";

            case "ta":
                return "tamilsound";

            case "te":
                return "telugusound";

            case "tr":
                return "turkishsound";

            case "za":
                return "swahilisound";

        }
        return "NA";
    }

    /// <summary>
    /// Maps a bundle name back to an upper-case locale code, ignoring case, so "Japanesesound" and
    /// "japanesesound" both give "JP"; LoadSoundBundle uses it to restore the locale for a saved
    /// pack.
    /// </summary>
    public string GetLocaleNameFromAssetBundle(string bundleName)
    {
        switch (bundleName.ToLower())
        {
            case "bengalisound":
                return "BN";

            case "germansound":
                return "DE";

            case "englishsound_en":
                return "EN";

            case "spanishsound":
                return "ES";

            case "frenchsound":
                return "FR";

            case "indonesiasound":
                return "ID";

            case "hindisound":
                return "HI";

            case "italysound":
                return "IT";

            case "japanesesound":
                return "JP";

            case "koreansound":
                return "KO";

            case "marathisound":
                return "MR";

            case "punjabisound":
                return "PA";

            case "portguesesound":
                return "PT";

            case "russiansound":
                return "RU";

            case "tamilsound":
                return "TA";

            case "telugusound":
                return "TE";

            case "turkishsound":
                return "TR";

            case "swahilisound":
                return "ZA";
        }
        return "NA";
    }

    /// <summary>
    /// Upper-cases the flag tag, then returns a lower-case language code; for example "ZA" gives
    /// "sw" and "IN" gives "hi", and unknown tags give "NA".
    /// </summary>
    public string LanguageCodeFromCountryCode(string FlagTag)
    {
        switch (FlagTag.ToUpper())
        {
            case "BN":
                return "bn";
            case "DE":
                return "de";
            case "ES":
                return "es";
            case "FR":
                return "fr";
            case "ID":
                return "in";
            case "IN":
                return "hi";
            case "IT":
                return "it";
            case "JP":
                return "ja";
            case "KO":
                return "ko";
            case "MR":
                return "mr";
            case "PA":
                return "pa";
            case "PT":
                return "pt";
            case "RU":
                return "ru";
            case "TA":
                return "ta";
            case "TE":
                return "te";
            case "TR":
                return "tr";
            case "ZA":
                return "sw";
        }
        return "NA";
    }
    /// <summary>
    /// Matches the code exactly and case-sensitively, so only upper-case input is recognised; "SW"
    /// gives "ZA" and anything unlisted gives "NA".
    /// </summary>
    public string CountryCodeFromLanguageCode(string CountryCode)
    {
        switch(CountryCode)
        {
            case "BN":
                return "BN";
            case "DE":
                return "DE";
            case "EN":
                return "EN";
            case "ES":
                return "ES";
            case "FR":
                return "FR";
            case "HI":
                return "IN";
            case "IN":
                return "ID";
            case "IT":
                return "it";
            case "JA":
                return "JP";
            case "KO":
                return "KO";
            case "MR":
                return "MR";
            case "PA":
                return "PA";
            case "PT":
                return "PT";
            case "RU":
                return "RU";
            case "TA":
                return "TA";
            case "TE":
                return "TE";
            case "TR":
                return "TR";
            case "SW":
                return "ZA";
        }
        return "NA";
    }

}
