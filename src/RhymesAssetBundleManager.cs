/*
 * Keeps a catalogue of rhyme asset bundles. It loads the default one from StreamingAssets and
 * fetches the others with UnityWebRequest through Unity's bundle cache. Two comma-separated id
 * lists in PlayerPrefs drive it: one of downloaded bundles, which are reloaded from cache at
 * startup, and one of ids enabled for random play. Each bundle's manifest hash is saved under its
 * name plus "_hash". With a saved hash the cached copy is loaded; without one, a network download
 * runs only after DownloadAssetFromServer sets IsCalledFromDownload. Loaded bundles sit in a
 * name-keyed dictionary that the audio, sprite and delete methods read, and a static event reports
 * each download's result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using DG.Tweening;

using System;

public class RhymesAssetBundleManager : Singleton<RhymesAssetBundleManager>
{
    #region Variables

    /// <summary>
    /// Gate for the network branch of CacheOrDownloadAssetBundleCall. Both DownloadAssetFromServer
    /// overloads set it, and it is cleared as the download starts, so a cache pass that never sets
    /// it cannot fetch a bundle with no saved hash.
    /// </summary>
    [HideInInspector]
    public bool IsCalledFromDownload = false;
    /// <summary>
    /// DownloadAssetBundle sets this once a bundle is stored, and ShowProgress polls it to know
    /// when to stop reporting.
    /// </summary>
    private bool isDownloadedAssetBundle = false;
    /// <summary>
    /// Size read from the bundle manifest; ShowProgress treats it as bytes by dividing it by 1024
    /// alongside the received byte count.
    /// </summary>
    [HideInInspector]
    public int downloadSize = 0;
    /// <summary>
    /// Whole-number percentage for the UI, written by ShowProgress and set to 0 whenever a download
    /// is requested.
    /// </summary>
    [HideInInspector]
    public float downloadingProgress;
    [HideInInspector]
    public int currentTapDownloadAssetBundleId = 0;

    /// <summary>
    /// Base address for manifests and bundles; a bundle's file is this plus its name, with
    /// ".manifest" added for the manifest, and Start replaces it outside debug builds.
    /// </summary>
    String BundlePackURL = "https://bundles-test.example/babyphone/rhymes/";

    /// <summary>
    /// Bundles currently loaded, keyed by bundle name; presence here is what the cache pass treats
    /// as downloaded, and the asset getters index it directly.
    /// </summary>
    Dictionary<string, AssetBundle> dictDownloadedBundles = new Dictionary<string, AssetBundle>();


    /// <summary>
    /// Catalogue of rhymes; the default bundle must stay at index 0, because
    /// LoadDefaultRhymesBundle reads it by position.
    /// </summary>
    [HideInInspector]
    public List<PhotoDownloadAssetBundleDetails> lstRhymesBundleDataDetails = new List<PhotoDownloadAssetBundleDetails>();


    /// <summary>
    /// Ids at or below this are shipped with the app rather than downloaded, so the startup cache
    /// pass skips them.
    /// </summary>
    int DefaultRhymesBundle = 1;

    /// <summary>
    /// Ids still left to pick in the current random round; each pick removes its id, and an emptied
    /// array is refilled from PlayerPrefs.
    /// </summary>
    private string[] rhymesIdsToPlay;

    #endregion

    void OnEnable()
    {
        currentTapDownloadAssetBundleId = 0;
        DefaultRhymesBundle = 1;//Exclude twinkele bundle 1

        // The first entry is the bundle LoadDefaultRhymesBundle reads from StreamingAssets; the
        // others are requested from the server by their bundle asset name.
        lstRhymesBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(1, "Twinkle, Twinkle, Little Star", "twinkle_twinkle_little_star", "Part1", false, true));//Default Bundle
        lstRhymesBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(2, "ABC Alphabet Song", "abcd_song", "Part1", false, false));
        lstRhymesBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(3, "Humpty Dumpty Sat on a Wall", "humpty_dumpty", "Part1", false, false));
        lstRhymesBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(4, "Five Little Ducks", "five_little_ducks", "Part1", false, false));
        lstRhymesBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(5, "The Wheels on the Bus", "the_wheels_on_the_bus", "Part1", false, false));
        lstRhymesBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(6, "Rain, Rain, Go Away", "rain_rain_go_away", "Part1", false, false));

        // Fills rhymesIdsToPlay from PlayerPrefs so that random picks work before any download has
        // happened.
        resetRandomPlayRhymesList();
    }

    /// <summary>
    /// Raised with the rhyme id and whether its download succeeded; the id is 0 when the bundle
    /// name was not found in the catalogue.
    /// </summary>
    public static event Action<int, bool> OnRhymesBundleDownloadCompleted;


    #region Default Start Method
    void Start()
    {
        // Outside debug builds the release base address is swapped in before Start makes any
        // bundle request.
        if (!Debug.isDebugBuild)
        {
            BundlePackURL = "https://bundles.example/babyphone/rhymes/";
        }
        // The default bundle is read synchronously from local StreamingAssets first; the coroutine
        // then reloads previously downloaded bundles from the cache.
        LoadDefaultRhymesBundle();
        StartCoroutine("FillRhymesDownloadBundleFromCache");      
    }

    /// <summary>
    /// Loads the first catalogue entry's bundle file from StreamingAssets once; a repeat call finds
    /// the key already present and does nothing.
    /// </summary>
    void LoadDefaultRhymesBundle()
    {
        string assetBundleName = lstRhymesBundleDataDetails[0].BundleAssetName;

        if (!dictDownloadedBundles.ContainsKey(assetBundleName))
        {
            AssetBundle MyLoadedAssetBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/"+assetBundleName);
            dictDownloadedBundles.Add(assetBundleName, MyLoadedAssetBundle);
        }
    }

    /// <summary>
    /// Runs at startup and again after each successful download. With saved ids "1,3,5", id 1 is
    /// skipped as the default, and bundles 3 and 5 are loaded one after another, each awaited by
    /// yielding on the nested coroutine. This pass never sets IsCalledFromDownload, so only bundles
    /// with a saved hash and a cached version actually load.
    /// </summary>
    IEnumerator FillRhymesDownloadBundleFromCache()
    {
        // Defaults to "1", the shipped bundle, so a fresh install has nothing to reload here.
        string RhymesBundleDownloadDataDetails = PlayerPrefs.GetString("RhymesBundleDownloadDataDetails", "1");
        if (RhymesBundleDownloadDataDetails.Trim().Length > 0)
        {
            string[] arrayDownloadBundle = RhymesBundleDownloadDataDetails.Split(',');
            for (int i = 0; i < arrayDownloadBundle.Length; i++)
            {
                if (arrayDownloadBundle[i].Length > 0 && int.Parse(arrayDownloadBundle[i]) > DefaultRhymesBundle)
                {
                    // Assumes each saved id exists in the catalogue; FindIndex returns -1
                    // otherwise, and the list indexer below then throws.
                    int FindIndexAsset = lstRhymesBundleDataDetails.FindIndex(f => f.Bundle_Id == int.Parse(arrayDownloadBundle[i]));

                    string assetBundleName = lstRhymesBundleDataDetails[FindIndexAsset].BundleAssetName;

                    if (!dictDownloadedBundles.ContainsKey(assetBundleName))
                    {
                        yield return StartCoroutine("CacheOrDownloadAssetBundleCall", assetBundleName);
                    }
                }
            }
            // Second pass marks an entry as downloaded only if its bundle really reached the
            // dictionary, so a saved id whose cached copy is gone stays undownloaded.
            for (int i = 0; i < arrayDownloadBundle.Length; i++)
            {
                if (arrayDownloadBundle[i].Length > 0 && int.Parse(arrayDownloadBundle[i]) > DefaultRhymesBundle)
                {
                    var FindIndex = lstRhymesBundleDataDetails.FindIndex(f => f.Bundle_Id == int.Parse(arrayDownloadBundle[i]));
                    string assetBundleName = lstRhymesBundleDataDetails[FindIndex].BundleAssetName;
                    if (dictDownloadedBundles.ContainsKey(assetBundleName))
                    {
                        lstRhymesBundleDataDetails[FindIndex].isBundleDownloaded = true;
                        lstRhymesBundleDataDetails[FindIndex].isStartBundleDownload = false;
                    }
                }
            }
        }

        // Called only after both passes, so the category manager sees the final download flags.
        ObjectsCategoriesManager.Instance.setIsDownloadFromAssetBundle();
        currentTapDownloadAssetBundleId = 0;
    }

    #endregion

    #region Get Audio From AssetBundle
    /// <summary>
    /// Loads the clip named exactly like the bundle from that rhyme's bundle; the bundle must
    /// already be in the dictionary, or the indexer throws KeyNotFoundException.
    /// </summary>
    public AudioClip getAudioFromDownloadAsset(int CurrentRhymesId)
    {
        AudioClip audio = null;
        int FindIndex = lstRhymesBundleDataDetails.FindIndex(f => f.Bundle_Id == CurrentRhymesId);
        string assetBundleName = lstRhymesBundleDataDetails[FindIndex].BundleAssetName;
        AssetBundle MyLoadedAssetBundle = dictDownloadedBundles[assetBundleName];
        audio = MyLoadedAssetBundle.LoadAsset<AudioClip>(assetBundleName);
        return audio; 
    }
    #endregion

    #region GetSprite From AssetBundle
    /// <summary>
    /// Same lookup as the audio getter, but the sprite asset is named after the bundle plus ".png".
    /// </summary>
    public Sprite getSpriteFromDownloadAsset(int CurrentRhymesId)
    {
        Sprite sprite = null;
        int FindIndex = lstRhymesBundleDataDetails.FindIndex(f => f.Bundle_Id == CurrentRhymesId);
        string assetBundleName = lstRhymesBundleDataDetails[FindIndex].BundleAssetName;
        AssetBundle MyLoadedAssetBundle = dictDownloadedBundles[assetBundleName];
        sprite = MyLoadedAssetBundle.LoadAsset<Sprite>(assetBundleName+".png");
        return sprite; 
     }
    #endregion

    #region DeleteRhymesBundle
    /// <summary>
    /// Unload(true) also destroys objects loaded from the bundle. The id then leaves the downloaded
    /// list, the dictionary entry goes, and the saved hash is deleted, so the next request for this
    /// bundle takes the network branch again.
    /// </summary>
    public void deleteRhymesBundle(int CurrentRhymesId)
    {
        int FindIndex = lstRhymesBundleDataDetails.FindIndex(f => f.Bundle_Id == CurrentRhymesId);

        lstRhymesBundleDataDetails[FindIndex].isBundleDownloaded = false;

        string assetBundleName = lstRhymesBundleDataDetails[FindIndex].BundleAssetName;
        AssetBundle MyLoadedAssetBundle = dictDownloadedBundles[assetBundleName];
        MyLoadedAssetBundle.Unload(true);

        string RhymesBundleDownloadDataDetails = PlayerPrefs.GetString("RhymesBundleDownloadDataDetails", "1");

        // The two replaces cover both positions. Deleting 5 from "1,3,5" finds no "5," but removes
        // ",5", giving "1,3"; deleting 3 removes "3,", giving "1,5".
        RhymesBundleDownloadDataDetails = RhymesBundleDownloadDataDetails.Replace(CurrentRhymesId + ",", string.Empty);
        RhymesBundleDownloadDataDetails = RhymesBundleDownloadDataDetails.Replace("," + CurrentRhymesId, string.Empty);
        PlayerPrefs.SetString("RhymesBundleDownloadDataDetails", RhymesBundleDownloadDataDetails);

        dictDownloadedBundles.Remove(assetBundleName);
        PlayerPrefs.DeleteKey(assetBundleName + "_hash");
      
    }
    #endregion

    #region Display Download From Server
    /// <summary>
    /// Starts a new random round from the enabled ids, defaulting to "1" when nothing is saved.
    /// </summary>
    public void resetRandomPlayRhymesList()
    {
        string RhymesBundleEnableDataDetails = PlayerPrefs.GetString("UserEnableRhymesBundleIdToPlay", "1");
        rhymesIdsToPlay = RhymesBundleEnableDataDetails.Split(',');
      
        lastPlayedRhymesId = 0;
    }

    /// <summary>
    /// Holds the catalogue index of the last pick, assigned from i, not the rhyme id.
    /// </summary>
    int lastPlayedRhymesId = 0;
    /// <summary>
    /// Random RhymesId
    /// </summary>
    public PhotoDownloadAssetBundleDetails getCurrentRhymesDetailsForMode()
    {
        int i = 0;
        {
            // Picks a random id from the round, finds its catalogue entry and removes that id from
            // the round. With ["1","4"], picking "4" returns id 4's entry and leaves ["1"]; the
            // next call picks "1", empties the array and refills it from PlayerPrefs.
            int RandomdefaultId = int.Parse(rhymesIdsToPlay[UnityEngine.Random.Range(0, rhymesIdsToPlay.Length)]);           
            i = lstRhymesBundleDataDetails.FindIndex(f => f.Bundle_Id == RandomdefaultId);
            if (rhymesIdsToPlay.Length > 0)
            {
                List<string> Lstdownload = new List<string>(rhymesIdsToPlay);
                Lstdownload.Remove(RandomdefaultId.ToString());
                rhymesIdsToPlay = Lstdownload.ToArray();
            }        
            if (rhymesIdsToPlay.Length < 1)
            {
                resetRandomPlayRhymesList();
            }
            lastPlayedRhymesId = i;
        }

        return lstRhymesBundleDataDetails[i];
    }

    /// <summary>
    /// Tap From List via Touch
    /// </summary>
    public void DownloadAssetFromServer(string assetName)
    {
        downloadingProgress = 0;
        // Stopping by name cancels any run of the download coroutine started by name, including
        // ones from the cache pass, before this bundle's run starts with the network gate set.
        StopCoroutine("CacheOrDownloadAssetBundleCall");
        IsCalledFromDownload = true;
        StartCoroutine("CacheOrDownloadAssetBundleCall", assetName);
    }

    /// <summary>
    /// Id overload: resolves the catalogue's bundle name, then behaves like the name overload.
    /// </summary>
    public void DownloadAssetFromServer(int assetId)
    {
        int FindIndex = lstRhymesBundleDataDetails.FindIndex(f => f.Bundle_Id == assetId);
        string assetName = lstRhymesBundleDataDetails[FindIndex].BundleAssetName;
       

        downloadingProgress = 0;
        StopCoroutine("CacheOrDownloadAssetBundleCall");
        IsCalledFromDownload = true;
        StartCoroutine("CacheOrDownloadAssetBundleCall", assetName);
    }

    #endregion

    #region CacheOrDownload AssetBundle
    /// <summary>
    /// Loads one bundle into the dictionary. If it is already loaded, it only logs. With a saved
    /// hash, it waits for Caching.ready and loads the cached version if Unity still holds it,
    /// without fetching the manifest. With no saved hash, it proceeds only when the gate is set and
    /// a network is reachable. It then fetches the manifest, reads the hash and size, downloads the
    /// bundle under that hash, records the id and raises the result event.
    /// </summary>
    IEnumerator CacheOrDownloadAssetBundleCall(string assetName)
    {
        string BundleHashValueString = PlayerPrefs.GetString(assetName + "_hash", string.Empty);

        
        if (!(dictDownloadedBundles.ContainsKey(assetName))) {


            if (string.IsNullOrEmpty(BundleHashValueString) || BundleHashValueString == string.Empty)
            {                
                if (IsCalledFromDownload && IsInternetAvailable())
                {                    
                    yield return null;

                    // Cleared before any request, so a later call that was not started by a
                    // download request cannot reuse the gate.
                    IsCalledFromDownload = false;
                    string url = BundlePackURL + assetName + ".manifest";
                    UnityWebRequest _www = UnityWebRequest.Get(url);

                    Hash128 hashString = new Hash128();
       

                    yield return _www.SendWebRequest();

                    if (_www.error != null)
                    {
                        Debug.Log("Error :: " + _www.error);
                        _www.Dispose();
                        _www = null;
                    }
                    else if (_www.downloadHandler.text.Contains("ManifestFileVersion")) 
                    {                        
                        // Takes the hash from the manifest's sixth text line (index 5) and the
                        // size from its eleventh (index 10), each as the part after ':'; this
                        // relies on the manifest keeping that line layout.
                        string hashRow = _www.downloadHandler.text.ToString().Split("\n".ToCharArray())[5];
                        hashString = Hash128.Parse(hashRow.Split(':')[1].Trim());

                        string sizeRow = _www.downloadHandler.text.ToString().Split("\n".ToCharArray())[10];
                        downloadSize = int.Parse(sizeRow.Split(':')[1].Trim());

                        if (hashString.isValid)
                        {
                            int FindIndex = lstRhymesBundleDataDetails.FindIndex(f => f.BundleAssetName == assetName);
                            if (FindIndex > -1)
                            {
                                // Flags the entry as downloading; the flag is cleared after the
                                // request whatever its result.
                                lstRhymesBundleDataDetails[FindIndex].isStartBundleDownload = true;
                            }
                            string Downloadurl = BundlePackURL + assetName;
                            _www.Dispose();
                            // Requesting with the manifest hash makes Unity store the bundle in
                            // its cache under that version, which the saved-hash branch later
                            // checks with Caching.IsVersionCached; a CRC of 0 skips the CRC check.
                            _www = UnityWebRequestAssetBundle.GetAssetBundle(Downloadurl, hashString, 0);
                            isDownloadedAssetBundle = false;
                            // Progress polling runs as its own coroutine while this one waits on
                            // the request.
                            StartCoroutine(ShowProgress(_www, assetName, downloadSize));

                            yield return _www.SendWebRequest();
                            bool IsAssetDownloaded = DownloadAssetBundle(assetName, _www, hashString);

                            int RhymesId = 0;

                            if (FindIndex > -1)
                            {
                                lstRhymesBundleDataDetails[FindIndex].isStartBundleDownload = false;
                                RhymesId = lstRhymesBundleDataDetails[FindIndex].Bundle_Id;
                            }
                            if (!IsAssetDownloaded)
                            {
                                if(OnRhymesBundleDownloadCompleted!=null)
                                    OnRhymesBundleDownloadCompleted(RhymesId, false);
                            }
                            else
                            {
                                // Appends the id to both lists: for example, downloaded "1,3"
                                // becomes "1,3,4", and the enabled ids gain 4, so the new rhyme
                                // joins random play at once through resetRandomPlayRhymesList.
                                string RhymesBundleDownloadDataDetails = PlayerPrefs.GetString("RhymesBundleDownloadDataDetails", "1");
                                int FindAssetIndex = lstRhymesBundleDataDetails.FindIndex(f => f.BundleAssetName == assetName);
                                RhymesBundleDownloadDataDetails = RhymesBundleDownloadDataDetails + "," + lstRhymesBundleDataDetails[FindAssetIndex].Bundle_Id;
                                PlayerPrefs.SetString("RhymesBundleDownloadDataDetails", RhymesBundleDownloadDataDetails);

                                string UserEnableRhymesBundleIdToPlay = PlayerPrefs.GetString("UserEnableRhymesBundleIdToPlay", "1");
                                UserEnableRhymesBundleIdToPlay = UserEnableRhymesBundleIdToPlay + "," + lstRhymesBundleDataDetails[FindAssetIndex].Bundle_Id;
                                PlayerPrefs.SetString("UserEnableRhymesBundleIdToPlay", UserEnableRhymesBundleIdToPlay);
                                resetRandomPlayRhymesList();

                                MutliDownloadTimerController.Instance.UpdateDownloadAssetBundleDate();
                                // Reruns the cache pass so the catalogue's downloaded flags are
                                // refreshed from the dictionary.
                                StartCoroutine("FillRhymesDownloadBundleFromCache");

                                if(OnRhymesBundleDownloadCompleted!=null)
                                {
                                    InputController.Instance.DisableInputForDelay(0.5f);
                                    OnRhymesBundleDownloadCompleted(RhymesId, true);
                                }
                               
                            }
                        }
                        else
                        {
                            Debug.LogError("TEST ELSE invalid hash");
                        }
                    }
                    else
                    {
                        // When the response lacks the manifest marker, the coroutine ends early if
                        // offline; otherwise it falls through to the end with nothing loaded.
                        if(!IsInternetAvailable()){
                            yield break;
                        }
                    }
                }
            }
            else
            {
                yield return null;

                // IsVersionCached is only asked once Caching reports ready.
                while (!Caching.ready)
                {
                    yield return null;
                }

                Hash128 hashValue = Hash128.Parse(BundleHashValueString);
                // If a hash is saved but Unity's cache no longer has that version, nothing loads
                // and the bundle stays out of the dictionary.
                if (Caching.IsVersionCached(assetName, hashValue))
                {
                    string url = BundlePackURL + assetName;

                    // With that version cached, this request is served from Unity's bundle cache.
                    UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(url, hashValue, 0);

                    yield return www.SendWebRequest();
                    DownloadAssetBundle(assetName, www, hashValue);
                }
            }
        }
        else
        {
            Debug.Log("File is already added");
        }

        yield break;
    }

    /// <summary>
    /// On a request error it logs and returns false without changing state. Otherwise it saves the
    /// hash, adds the bundle if the name is new, ends ShowProgress through isDownloadedAssetBundle,
    /// disposes the request and frees unused assets.
    /// </summary>
    bool DownloadAssetBundle(string assetName, UnityWebRequest www, Hash128 hashString)
    {
        if (www.error != null)
        {
            Debug.LogError("_downloadSize: TEST ELSE www error: " + www.error);
            return false;
        }
        else
        {
            // The saved hash is what sends later startups down the cached-load branch.
            PlayerPrefs.SetString(assetName + "_hash", hashString.ToString());
            if (!(dictDownloadedBundles.ContainsKey(assetName)))
            {                
                AssetBundle CurrentLoadedBundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
                dictDownloadedBundles.Add(assetName, CurrentLoadedBundle);
                 
            }

            isDownloadedAssetBundle = true;
            www.Dispose();
            www = null;
            Resources.UnloadUnusedAssets();
            return true;
        }
    }

    /// <summary>
    /// Polls every 0.1 s. With a size of 2,048,000 and 1,024,000 bytes received, kb is 1000 and the
    /// size divided by 1024 is 2000, giving 50%. It stops when the bundle is stored, the request
    /// finishes or reachability is lost, and reports 100 in each case.
    /// </summary>
    IEnumerator ShowProgress(UnityWebRequest www, string assetName, int _downloadSize)
    {
        float kb = 0;
        float percentage = 0;
        WaitForSeconds waitfordelay = new WaitForSeconds(0.1f);

        while (!isDownloadedAssetBundle && www != null && !www.isDone)
        {
            if (_downloadSize > 0 && www != null)
            {
                kb = www.downloadedBytes / 1024;
                percentage = Mathf.Round((kb / (_downloadSize / 1024)) * 100);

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

    #endregion

    #region Internet
    /// <summary>
    /// When offline while the loading object is active, it flags an internet error on
    /// AssetBundleManager and cancels pending invokes of itself by name.
    /// </summary>
    public void CheckForInternetContinuous()
    {
        if (!IsInternetAvailable() && AssetBundleManager.Instance.loading.activeSelf)
        {
            AssetBundleManager.Instance.calledFromInternetError = true;
            CancelInvoke("CheckForInternetContinuous");
        }
    }

    /// <summary>
    /// Checks only the reported reachability (local network or carrier data), not whether the
    /// bundle server actually answers.
    /// </summary>
    bool IsInternetAvailable()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        }
        else
        {

            return false;
        }
    }

    #endregion

}
