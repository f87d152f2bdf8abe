/*
 * Keeps a catalogue of video entries, loads ids up to DefaultVideo from Resources and fetches
 * higher ids as asset bundles over HTTP, holding loaded bundles in dictDownloadedBundles by asset
 * name. A user download runs CacheOrDownloadAssetBundleCall, which reads the remote manifest for
 * hash and size and downloads the hash-versioned bundle while ShowProgress updates
 * downloadingProgress. It then saves the hash and the id list in PlayerPrefs. On later runs
 * FillPhotoDownloadBundleFromCache replays that list to reload bundles from Unity's cache.
 * OnVideoBundleDownloadCompleted tells listeners the id and outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;


public class VideoAssetBundleManager : Singleton<VideoAssetBundleManager>
{
    /// <summary>
    /// Both the manifest and the bundle are requested as this prefix plus the asset name, with
    /// ".manifest" added for the former.
    /// </summary>
    public const string BundlePackURL = "https://assets.example/babyphone/video/";

    /// <summary>
    /// Fills the catalogue on the first enable only, so a later enable keeps the entries and their
    /// flags; position p holds id p+1, and the entries ending in true are ids 1–4, the ids at or
    /// below DefaultVideo.
    /// </summary>
    void OnEnable()
    {
        gameplayVideoSequenceList = string.Empty;
        currentTapDownloadAssetBundleId = 0;

        DefaultVideo = 4;
        if (lstVideoBundleDataDetails.Count > 0) return;

        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(1,"Cat", "local_video_1", "Part1", false,true));
        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(2,"Cow", "local_video_2", "Part1", false,true));
        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(3,"Dog", "local_video_3", "Part1", false,true));
        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(4,"Goat", "local_video_4", "Part1", false,true));

        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(5, "Goat", "tv_video_1", "Part1", false,false));
        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(6, "Instruments", "tv_video_2", "Part1", false,false));
        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(7, "Transport", "tv_video_3", "Part1", false,false));
        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(8, "Miscellaneous", "tv_video_4", "Part1", false,false));
        lstVideoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(9, "Miscellaneous", "tv_video_5", "Part1", false,false));


    }

    void Start()
    {
        // Runs after OnEnable has filled the catalogue, so the replay can map saved ids to asset
        // names.
        StartCoroutine("FillPhotoDownloadBundleFromCache");
    }


    /// <summary>
    /// Reloads previously downloaded bundles from the saved id list, then marks the loaded ones as
    /// downloaded.
    /// </summary>
    IEnumerator FillPhotoDownloadBundleFromCache()
    {
        // When nothing is saved, the default holds only ids at or below DefaultVideo, which the
        // filter below skips, so a fresh install loads nothing.
        string VideoBundleDownloadDataDetails = PlayerPrefs.GetString("VideoBundleDownloadDataDetails", "1,2,3,4");
        if (VideoBundleDownloadDataDetails.Trim().Length > 0)
        {
            string[] arrayDownloadBundle = VideoBundleDownloadDataDetails.Split(',');


            for (int i = 0; i < arrayDownloadBundle.Length; i++)
            {
                // Example: a saved "1,2,3,4,6" passes only 6, which maps to tv_video_2.
                if (arrayDownloadBundle[i].Length > 0 && int.Parse(arrayDownloadBundle[i]) > DefaultVideo)
                {
                    // Every saved id must be in the catalogue; a missing one gives index -1 and
                    // the indexer throws.
                    int FindIndexAsset = lstVideoBundleDataDetails.FindIndex(f => f.Bundle_Id == int.Parse(arrayDownloadBundle[i]));
                    string assetBundleName = lstVideoBundleDataDetails[FindIndexAsset].BundleAssetName;
                    if (!dictDownloadedBundles.ContainsKey(assetBundleName))
                    {
                        // Loads run one at a time; with IsCalledFromDownload false, the call loads
                        // only names that already have a stored hash and never touches the
                        // network.
                        yield return StartCoroutine("CacheOrDownloadAssetBundleCall", assetBundleName);
                    }
                }
            }
            // The second pass runs after all loads finish and marks only entries whose bundle
            // actually reached the dictionary.
            int arrayDownloadBundleLength = arrayDownloadBundle.Length;

            for (int i = 0; i < arrayDownloadBundleLength; i++)
            {
                if (arrayDownloadBundle[i].Length > 0 && int.Parse(arrayDownloadBundle[i]) > DefaultVideo)
                {
                    int FindIndexAsset = lstVideoBundleDataDetails.FindIndex(f => f.Bundle_Id == int.Parse(arrayDownloadBundle[i]));
                    string assetBundleName = lstVideoBundleDataDetails[FindIndexAsset].BundleAssetName;
                    if (dictDownloadedBundles.ContainsKey(assetBundleName))
                    {
                        lstVideoBundleDataDetails[FindIndexAsset].isBundleDownloaded = true;
                        lstVideoBundleDataDetails[FindIndexAsset].isStartBundleDownload = false;

                    }
                }
            }

        }
        currentTapDownloadAssetBundleId = 0;
    }

    /// <summary>
    /// Gates the network path in CacheOrDownloadAssetBundleCall: DownloadAssetFromServer sets it
    /// and the coroutine clears it before the manifest request, so cache replays never download.
    /// </summary>
    [HideInInspector]
    public bool IsCalledFromDownload;

    private bool isDownloadedAssetBundle = false;

    /// <summary>
    /// Bundle size in bytes from the manifest, used by ShowProgress as the denominator.
    /// </summary>
    [HideInInspector]
    public int downloadSize;

    /// <summary>
    /// Percentage from 0 to 100, written by ShowProgress every 0.1 s and reset to 0 when a download
    /// starts.
    /// </summary>
    [HideInInspector]
    public float downloadingProgress;

    [HideInInspector]
    public string gameplayVideoSequenceList;

    [HideInInspector]
    public int gameplayVideoClickId;

    /// <summary>
    /// Raised after a user download attempt with the Bundle_Id and a success flag; the id is 0 when
    /// the asset name is not in the catalogue.
    /// </summary>
    public static event Action<int, bool> OnVideoBundleDownloadCompleted;

    [HideInInspector]
    public int currentTapDownloadAssetBundleId;

    /// <summary>
    /// Loaded bundles keyed by BundleAssetName; presence here is the "already loaded" test
    /// throughout, and this class never removes entries.
    /// </summary>
    private Dictionary<string, AssetBundle> dictDownloadedBundles = new Dictionary<string, AssetBundle>();

    [HideInInspector]
    public List<PhotoDownloadAssetBundleDetails> lstVideoBundleDataDetails = new List<PhotoDownloadAssetBundleDetails>();

    private int DefaultVideo = 4;

    /// <summary>
    /// Scans the whole catalogue for videoId and returns null when nothing matches. Downloadable
    /// ids load "&lt;name&gt;.mp4" from their bundle (id 6 gives tv_video_2.mp4 from tv_video_2).
    /// Other ids load "VideoMode/&lt;name&gt;" from Resources. A downloadable id whose bundle is
    /// not loaded makes the dictionary indexer throw.
    /// </summary>
    public VideoClip getVideoFromDownloadAsset(int videoId)
    {

        VideoClip videoClip_Asset = null;

        int lstVideoBundleDataDetailsCount = lstVideoBundleDataDetails.Count;

        for (int i = 0; i < lstVideoBundleDataDetailsCount; i++)
        {
            if (lstVideoBundleDataDetails[i].Bundle_Id == videoId)
            {
                if (videoId > DefaultVideo)
                {
                    AssetBundle assetBundleView = dictDownloadedBundles[lstVideoBundleDataDetails[i].BundleAssetName];
                    videoClip_Asset = assetBundleView.LoadAsset<VideoClip>(lstVideoBundleDataDetails[i].BundleAssetName+".mp4");
                }
                else
                {
                    videoClip_Asset = Resources.Load("VideoMode/" + lstVideoBundleDataDetails[i].BundleAssetName, typeof(VideoClip)) as VideoClip;
                }
            }
        }
        return videoClip_Asset;
    }

    public string getCurrentVideoItemName(int CurrentVideoID)
    {
        // Treats the argument as a list position, not a Bundle_Id; with the OnEnable order,
        // position 0 is the entry with id 1.
        return lstVideoBundleDataDetails[CurrentVideoID].CategoryName;
    }

    public void DownloadAssetFromServer(string assetName)
    {
        downloadingProgress = 0f;
        // Stopping by name ends every CacheOrDownloadAssetBundleCall started by string, including
        // one FillPhotoDownloadBundleFromCache is waiting on, so only the new one runs.
        StopCoroutine("CacheOrDownloadAssetBundleCall");
        IsCalledFromDownload = true;
        StartCoroutine("CacheOrDownloadAssetBundleCall", assetName);


    }

    public void DownloadAssetFromServer(int assetId)
    {
        // An id not in the catalogue gives index -1 and the indexer throws.
        int foundIndex = lstVideoBundleDataDetails.FindIndex(f => f.Bundle_Id == assetId);
        string assetName = lstVideoBundleDataDetails[foundIndex].BundleAssetName;
        downloadingProgress = 0f;
        StopCoroutine("CacheOrDownloadAssetBundleCall");
        IsCalledFromDownload = true;
        StartCoroutine("CacheOrDownloadAssetBundleCall", assetName);


    }

    /// <summary>
    /// Loads one bundle by one of three paths. If it is already in the dictionary, it only logs. If
    /// a hash is stored and that version is cached, it loads from Unity's cache. Otherwise it
    /// fetches the manifest and downloads, but only on a user request while online; without a
    /// user request it does nothing, and a user request while offline only clears the flag.
    /// </summary>
    IEnumerator CacheOrDownloadAssetBundleCall(string assetName)
    {

        // Only DownloadAssetBundle writes this key, after a successful load, so an empty value
        // means this name was never loaded.
        string hashString = PlayerPrefs.GetString(assetName + "_hash", string.Empty);
        if (!dictDownloadedBundles.ContainsKey(assetName))
        {
            if (hashString == null || hashString == string.Empty || !Caching.IsVersionCached(assetName, Hash128.Parse(hashString)))
            {
                if (IsCalledFromDownload)
                {
                    if (IsInternetAvailable())
                    {

                        yield return null;

                        // A failed manifest request below ends the coroutine with
                        // OnVideoBundleDownloadCompleted raised as failed.
                        IsCalledFromDownload = false;
                        string manifestUrl = BundlePackURL + assetName + ".manifest";
                        UnityWebRequest request = UnityWebRequest.Get(manifestUrl);
                        Hash128 hash = new Hash128();
                        yield return request.SendWebRequest();
                        if (request.error != null)
                        {
                            request.Dispose();
                            request = null;
                            if (OnVideoBundleDownloadCompleted != null)
                            {
                                OnVideoBundleDownloadCompleted(lstVideoBundleDataDetails.Find(f => f.BundleAssetName == assetName).Bundle_Id, false);
                            }
                            yield break;
                        }

                        if (request.downloadHandler.text.Contains("ManifestFileVersion"))
                        {
                            // The manifest text is read by fixed line index: index 5 for the hash
                            // and index 10 for the size, each taken after the first colon; for "X:
                            // 12345" this gives "12345".
                            string hashRow = request.downloadHandler.text.ToString().Split("\n".ToCharArray())[5];
                            hash = Hash128.Parse(hashRow.Split(':')[1].Trim());
                            string downloadSizeRow = request.downloadHandler.text.ToString().Split("\n".ToCharArray())[10];

                            downloadSize = Int32.Parse(downloadSizeRow.Split(':')[1].Trim());
                            request.Dispose();

                            // An invalid hash logs and raises the event as failed, with no flag
                            // changes.
                            if (hash.isValid)
                            {

                                int foundIndex = lstVideoBundleDataDetails.FindIndex(f => f.BundleAssetName == assetName);
                                if (foundIndex > -1)
                                {
                                    // Marks the entry as in flight until the request completes.
                                    lstVideoBundleDataDetails[foundIndex].isStartBundleDownload = true;

                                }

                                string fileName = BundlePackURL + assetName;
                                // Passing the hash makes Unity cache the bundle under that
                                // version, which the stored-hash path later checks with
                                // Caching.IsVersionCached.
                                request = UnityWebRequestAssetBundle.GetAssetBundle(fileName, hash);
                                // Progress polling runs alongside the request; the request is
                                // read and disposed only once the polling has ended.
                                Coroutine progress = StartCoroutine(ShowProgress(request, assetName, downloadSize));
                                yield return request.SendWebRequest();
                                yield return progress;


                                isDownloadedAssetBundle = DownloadAssetBundle(assetName, request, hash);
                                int download_BundleId = 0;
                                if (foundIndex > -1)
                                {
                                    lstVideoBundleDataDetails[foundIndex].isStartBundleDownload = false;
                                    download_BundleId = lstVideoBundleDataDetails[foundIndex].Bundle_Id;
                                }

                                if (!isDownloadedAssetBundle)
                                {

                                    if (OnVideoBundleDownloadCompleted != null)
                                    {
                                        OnVideoBundleDownloadCompleted(download_BundleId, false);
                                    }

                                }
                                else
                                {
                                    // Appends to the list read fresh from PlayerPrefs: a first
                                    // download of id 6 saves "1,2,3,4,6". A repeated id is skipped
                                    // on replay, since its name is already in the dictionary.
                                    string VideoBundleDownloadDataDetails = PlayerPrefs.GetString("VideoBundleDownloadDataDetails", "1,2,3,4");
                                    int currentProductIndex = lstVideoBundleDataDetails.FindIndex(f => f.BundleAssetName == assetName);
                                    VideoBundleDownloadDataDetails += "," + lstVideoBundleDataDetails[currentProductIndex].Bundle_Id;
                                    PlayerPrefs.SetString("VideoBundleDownloadDataDetails", VideoBundleDownloadDataDetails);

                                    Singleton<MutliDownloadTimerController>.Instance.UpdateDownloadAssetBundleDate();

                                    // The rerun replay sets isBundleDownloaded for the new entry,
                                    // because its name is now in the dictionary.
                                    StartCoroutine("FillPhotoDownloadBundleFromCache");

                                    if (OnVideoBundleDownloadCompleted != null)
                                    {
                                        // Input is paused for 0.5 s only when a listener exists,
                                        // just before the success event fires.
                                        Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                                        OnVideoBundleDownloadCompleted(download_BundleId, true);
                                    }
                                }
                            }
                            else
                            {
                                Debug.LogError("TEST ELSE invalid hash");
                                if (OnVideoBundleDownloadCompleted != null)
                                {
                                    OnVideoBundleDownloadCompleted(lstVideoBundleDataDetails.Find(f => f.BundleAssetName == assetName).Bundle_Id, false);
                                }
                            }
                        }
                        else
                        {
                            request.Dispose();
                            if (OnVideoBundleDownloadCompleted != null)
                            {
                                OnVideoBundleDownloadCompleted(lstVideoBundleDataDetails.Find(f => f.BundleAssetName == assetName).Bundle_Id, false);
                            }
                        }
                    }
                    else
                    {
                        IsCalledFromDownload = false;
                        yield break;
                    }
                }
            }
            else
            {
                // Waits at least one frame and then until the cache is ready before querying it.
                yield return null;
                while (!Caching.ready)
                {
                    yield return null;
                }

                // Load Asset BUndle when Download Completed
                Hash128 cachedHash = Hash128.Parse(hashString);
                // The condition above sent an uncached version to the download path.
                if (Caching.IsVersionCached(assetName, cachedHash))
                {
                    string fileName = BundlePackURL + assetName;
                    UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(fileName, cachedHash);
                    yield return request.SendWebRequest();
                    // The return value is ignored here; the dictionary entry is the only result.
                    DownloadAssetBundle(assetName, request, cachedHash);
                }
            }
        }
        else
        {
            Debug.Log("File is already added");
        }
    }

    /// <summary>
    /// On error disposes the request, returns false and stores nothing. Otherwise it saves the hash
    /// under "&lt;name&gt;_hash" and adds the bundle if the name is new. It then disposes the
    /// request and starts unloading unused assets.
    /// </summary>
    bool DownloadAssetBundle(string assetName, UnityWebRequest www, Hash128 hashString)
    {
        if (www.error != null)
        {
            www.Dispose();
            return false;
        }
        else
        {
            // Saving the hash here is what routes later runs through the cache path instead of the
            // network.
            PlayerPrefs.SetString(assetName + "_hash", hashString.ToString());
            if (!dictDownloadedBundles.ContainsKey(assetName))
            {
                var bundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
                dictDownloadedBundles.Add(assetName, bundle);
            }
            www.Dispose();
            www = null;
            Resources.UnloadUnusedAssets();
            return true;
        }

    }

    /// <summary>
    /// Updates downloadingProgress from the request's byte count every 0.1 s, and sets it to 100
    /// when the request has ended without error.
    /// </summary>
    IEnumerator ShowProgress(UnityWebRequest www, string assetName, int _downloadSize)
    {
        float kb = 0f;
        float percentage = 0f;
        WaitForSeconds waitfordelay = new WaitForSeconds(0.1f);
        while (www != null && !www.isDone)
        {
            if (_downloadSize > 0 && www != null)
            {
                // Both divisions by 1024 are integer divisions: downloadSize 2048000 gives 2000
                // KB, 1024000 downloaded bytes give 1000 KB, and the result is 50.
                kb = (www.downloadedBytes / 1024);
                percentage = Mathf.Round(kb / (_downloadSize / 1024) * 100);
                downloadingProgress = percentage;
            }
            else
            {
                downloadingProgress = 0f;
            }
            yield return waitfordelay;
            // The loop exits when the request is done or IsInternetAvailable reports no
            // connection; progress is then set to 100 only if the request succeeded.
            if (!IsInternetAvailable())
            {
                break;
            }
        }
        if (www.isDone && www.error == null)
        {
            downloadingProgress = 100f;
        }

    }

    /// <summary>
    /// When offline while AssetBundleManager's loading object is active, sets
    /// calledFromInternetError and cancels pending Invoke calls of this method on this component.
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
    /// Unity's reachability reports only the available network type, so a connected network without
    /// internet access still counts as available.
    /// </summary>
    private bool IsInternetAvailable()
    {

        return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                   Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;

    }

}
