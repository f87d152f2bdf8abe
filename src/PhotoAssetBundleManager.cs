/*
 * Keeps a catalog of photo category packs and serves each photo's sprite and audio, either from
 * built-in Resources and the sound controller for default packs or from AssetBundles held in
 * memory. On Start, FillPhotoDownloadBundleFromCache reads a comma-separated id list from
 * PlayerPrefs and runs CacheOrDownloadAssetBundleCall for each id above DefaultPhoto, then marks
 * the entries that loaded. The network is reached only when DownloadAssetFromServer has set
 * IsCalledFromDownload. A download then fetches the .manifest, parses a hash and size, and
 * downloads the bundle while ShowProgress updates downloadingProgress. On success it stores the
 * hash, appends the id to the PlayerPrefs list and raises OnPhotoBundleDownloadCompleted.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One catalog entry; Serializable so the public list of entries can be serialized and shown by
/// Unity.
/// </summary>
[Serializable]
public class PhotoDownloadAssetBundleDetails
{
    public int Bundle_Id;
    public string CategoryName;
    public string BundleAssetName;
    public string BundleVersionName;
    /// <summary>
    /// Set to true by the second pass of FillPhotoDownloadBundleFromCache once the bundle is
    /// present in dictDownloadedBundles, and passed as true by the catalog for the built-in packs.
    /// </summary>
    public bool isBundleDownloaded;
    /// <summary>
    /// True only while CacheOrDownloadAssetBundleCall is downloading this entry's bundle over the
    /// network.
    /// </summary>
    public bool isStartBundleDownload;
    /// <summary>
    /// The initializer is always overwritten by the constructor, and every catalog entry passes
    /// false.
    /// </summary>
    public bool isBundleNewAvaiable = true;

    /// <summary>
    /// isStartBundleDownload is left false here; only a running download sets it.
    /// </summary>
    public PhotoDownloadAssetBundleDetails(int _id, string _categoryName, string _bundleAssetName, string _bundleVersionName, bool _isBundleNewAvaiable = true, bool _isBundleDownload = false)
    {
        Bundle_Id = _id;
        CategoryName = _categoryName;
        BundleAssetName = _bundleAssetName;
        BundleVersionName = _bundleVersionName;
        isBundleNewAvaiable = _isBundleNewAvaiable;
        isBundleDownloaded = _isBundleDownload;
    }

}


public class PhotoAssetBundleManager : Singleton<PhotoAssetBundleManager>
{
    [HideInInspector]
    public bool IsCalledFromDownload = false;

    private bool isDownloadedAssetBundle;
    [HideInInspector]
    public int downloadSize;
    [HideInInspector]
    public float downloadingProgress;

    [HideInInspector]
    public int currentTapDownloadAssetBundleId;

    /// <summary>
    /// Prefix for both files: the bundle is fetched from this plus the asset name, and its manifest
    /// from that plus ".manifest". Start replaces the prefix in non-debug builds.
    /// </summary>
    private string BundlePackURL = "https://bundles.example/test/android/";

    /// <summary>
    /// Loaded bundles keyed by BundleAssetName. A name's presence means "loaded", makes
    /// CacheOrDownloadAssetBundleCall skip that name, and is required by the sprite and voice
    /// getters.
    /// </summary>
    private Dictionary<string, AssetBundle> dictDownloadedBundles = new Dictionary<string, AssetBundle>();

    [HideInInspector]
    public List<PhotoDownloadAssetBundleDetails> lstPhotoBundleDataDetails = new List<PhotoDownloadAssetBundleDetails>();
    
    /// <summary>
    /// Receives the Bundle_Id and whether the bundle ended up loaded.
    /// </summary>
    public static event Action<int, bool> OnPhotoBundleDownloadCompleted;
    /// <summary>
    /// Ids at or below this value are built-in packs and are never loaded from bundles by the
    /// startup fill.
    /// </summary>
    private int DefaultPhoto = 4;

    /// <summary>
    /// The catalog is filled only once, because the early return stops duplicates when the object
    /// is re-enabled. Ids 1 to 4 are created already marked as downloaded.
    /// </summary>
    void OnEnable()
    {
        currentTapDownloadAssetBundleId = 0;
        DefaultPhoto = 4;
        if (lstPhotoBundleDataDetails.Count > 0) return;
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(1, "Common Words", "Common Words", "Part1", false, true));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(2, "Domestic Animals", "Domestic Animals", "Part1", false, true));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(3, "Fruits", "Fruits", "Part1", false, true));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(4, "Vegetables", "Vegetables", "Part1", false, true));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(5, "Wild Animals", "wild_animals_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(6, "Birds", "birds_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(7, "Sea Animals", "sea_animals_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(8, "Toys", "toys_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(9, "Clothing", "clothes_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(10, "Food", "foods_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(11, "Flowers", "flowers_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(12, "Transport", "transports_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(13, "Numbers", "numbers_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(14, "Natural", "nature_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(15, "In The House", "in_the_house_part_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(16, "Musical Instruments", "instrument_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(17, "Mixed Photos", "mixed_photos_pack_1", "Part1", false, false));
        lstPhotoBundleDataDetails.Add(new PhotoDownloadAssetBundleDetails(18, "Insects", "insects_pack_1", "Part1", false, false));
    }

    void Start()
    {
        // The URL must be chosen before the fill coroutine starts, because the cache path also
        // builds the bundle URL.
        if (!Debug.isDebugBuild)
        {
            BundlePackURL = "https://bundles.example/photos/";
        }
        StartCoroutine("FillPhotoDownloadBundleFromCache");
    }
    #region PHOTOPACK DOWNLOAD API

    IEnumerator FillPhotoDownloadBundleFromCache()
    {
        // With no saved key the list is "1,2,3,4"; none of those ids exceed DefaultPhoto, so a
        // first run loads nothing.
        string PhotoBundleDownloadDataDetails = PlayerPrefs.GetString("PhotoBundleDownloadDataDetails", "1,2,3,4");
        if (PhotoBundleDownloadDataDetails.Trim().Length > 0)
        {
            string[] arrayDownloadBundle = PhotoBundleDownloadDataDetails.Split(',');
            for (int i = 0; i < arrayDownloadBundle.Length; i++)
            {
                // Example: for "1,2,3,4,7" only 7 passes and maps to sea_animals_pack_1. Every
                // entry must parse as an int and every id must exist in the catalog, since
                // int.Parse throws otherwise and a FindIndex of -1 makes the indexer throw.
                if (arrayDownloadBundle[i].Length > 0 && int.Parse(arrayDownloadBundle[i]) > DefaultPhoto)
                {
                    int FindIndexAsset = lstPhotoBundleDataDetails.FindIndex(f => f.Bundle_Id == int.Parse(arrayDownloadBundle[i]));
                    string assetBundleName = lstPhotoBundleDataDetails[FindIndexAsset].BundleAssetName;
                    if (!dictDownloadedBundles.ContainsKey(assetBundleName))
                    {
                        // The loads are yielded one at a time, so each bundle finishes loading
                        // before the next one starts.
                        yield return StartCoroutine("CacheOrDownloadAssetBundleCall", assetBundleName);
                    }
                }
            }
            // This second pass runs after all loads have finished and marks only the bundles that
            // really reached the dictionary; one that was not cached stays unmarked.
            for (int i = 0; i < arrayDownloadBundle.Length; i++)
            {
                if (arrayDownloadBundle[i].Length > 0 && int.Parse(arrayDownloadBundle[i]) > DefaultPhoto)
                {
                    int FindIndexAsset = lstPhotoBundleDataDetails.FindIndex(f => f.Bundle_Id == int.Parse(arrayDownloadBundle[i]));
                    string assetBundleName = lstPhotoBundleDataDetails[FindIndexAsset].BundleAssetName;
                    if (dictDownloadedBundles.ContainsKey(assetBundleName))
                    {
                        lstPhotoBundleDataDetails[FindIndexAsset].isBundleDownloaded = true;
                        lstPhotoBundleDataDetails[FindIndexAsset].isStartBundleDownload = false;
                    }
                }
            }
        }
        // Runs after the loading, whether or not any id was above DefaultPhoto.
        Singleton<ObjectsCategoriesManager>.Instance.setIsDownloadFromAssetBundle();
        currentTapDownloadAssetBundleId = 0;


    }

    /// <summary>
    /// These bundle names are served from Resources and the sound controller instead of from
    /// downloaded bundles.
    /// </summary>
    bool isDefaultBundle(string AssetBundleName)
    {
        bool returnBool = false;
        if (AssetBundleName == "Animals_PhoneMode" || AssetBundleName == "Common Words" || AssetBundleName == "Domestic Animals" || AssetBundleName == "In The House" || AssetBundleName == "Fruits" || AssetBundleName == "Vegetables")
        {
            returnBool = true;
        }
        return returnBool;
    }
    public Sprite getSpriteFromDownloadAsset(string PhotoName, string AssetBundleName)
    {
        Sprite photosprite= null;
        if (isDefaultBundle(AssetBundleName))
        {
            
            // Example: ("Apple", "Fruits") loads "Sprites/Gameplay/Fruits/Apple" as a Sprite.
            photosprite = Resources.Load("Sprites/Gameplay/"+ AssetBundleName+"/"+ PhotoName, typeof(Sprite)) as Sprite;
        }
        else
        {
            // The bundle must already be loaded, because the dictionary indexer throws
            // KeyNotFoundException for a missing name. Assets in it are looked up with ".jpg"
            // appended.
            AssetBundle assetBundle = dictDownloadedBundles[AssetBundleName];
            photosprite = assetBundle.LoadAsset<Sprite>(PhotoName + ".jpg");
        }

        return photosprite;
    }

    public AudioClip getAudioFromDownloadAsset(string PhotoName, string AssetBundleName)
    {
        AudioClip photoAudio=null;
        if (isDefaultBundle(AssetBundleName))
        {            
            photoAudio = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSound(PhotoName);
        }
        else if (AssetBundleName != null && dictDownloadedBundles.ContainsKey(AssetBundleName))
        {
            AssetBundle assetBundle = dictDownloadedBundles[AssetBundleName];
            photoAudio = assetBundle.LoadAsset<AudioClip>(PhotoName);
        }

        return photoAudio;
    }
    public AudioClip getAudioVoiceFromDownloadAsset(string PhotoNameVoice, string AssetBundleName)
    {
        AudioClip photoAudio = null;
        if (isDefaultBundle(AssetBundleName))
        {
            photoAudio = Singleton<BackgroundMusicController>.Instance.GetAssetBundleSoundForVoice(PhotoNameVoice);
        }
        else
        {
            // As with sprites, the bundle must already be in the dictionary or the indexer throws.
            AssetBundle assetBundle = dictDownloadedBundles[AssetBundleName];
            photoAudio = assetBundle.LoadAsset<AudioClip>(PhotoNameVoice);
        }

        return photoAudio;
    }

    public string getBundleName(string CategoryName, string CategoryPart)
    {
        // Both the category and the part must match. Example: ("Birds", "Part1") gives
        // "birds_pack_1", and no match gives an empty string.
        int FindIndexAsset = lstPhotoBundleDataDetails.FindIndex(f => f.CategoryName == CategoryName && f.BundleVersionName == CategoryPart);

        string assetBundleName = string.Empty;
        if (FindIndexAsset > -1)
        {
            assetBundleName = lstPhotoBundleDataDetails[FindIndexAsset].BundleAssetName;
        }
        return assetBundleName;
    }

    public void DownloadAssetFromServer(string assetName)
    {
        downloadingProgress = 0;
        // Stops any CacheOrDownloadAssetBundleCall started by name before starting a new one, so
        // only one download runs and shares downloadSize and downloadingProgress.
        StopCoroutine("CacheOrDownloadAssetBundleCall");
        IsCalledFromDownload = true;
        StartCoroutine("CacheOrDownloadAssetBundleCall", assetName);
    }
    public void DownloadAssetFromServer(int assetId)
    {
        // The id must exist in the catalog; otherwise FindIndex gives -1 and the indexer throws.
        int FindIndexAsset = lstPhotoBundleDataDetails.FindIndex(f => f.Bundle_Id == assetId);
        string assetName = lstPhotoBundleDataDetails[FindIndexAsset].BundleAssetName;
        downloadingProgress = 0;
        StopCoroutine("CacheOrDownloadAssetBundleCall");
        IsCalledFromDownload = true;
        StartCoroutine("CacheOrDownloadAssetBundleCall", assetName);
    }
    IEnumerator CacheOrDownloadAssetBundleCall(string assetName)
    {
        // The hash saved by the last successful load, or empty if none was saved.
        string currentHash = PlayerPrefs.GetString(assetName + "_hash", string.Empty);

        if (!dictDownloadedBundles.ContainsKey(assetName))
        {
            // Takes the network path when no hash is stored or that hash's version is not in
            // Unity's cache; otherwise it loads from the cache.
            if (String.IsNullOrEmpty(currentHash) || (currentHash == String.Empty) || !Caching.IsVersionCached(assetName, Hash128.Parse(currentHash)))
            {
                if (IsCalledFromDownload && IsInternetAvailable())
                {
                    yield return null;
                    // The flag is cleared right away, so later cache-only calls cannot reuse this
                    // permission.
                    IsCalledFromDownload = false;
                    string manifestSource = BundlePackURL + assetName + ".manifest";
                    UnityWebRequest request = UnityWebRequest.Get(manifestSource);
                    Hash128 hash = new Hash128();

                    yield return request.SendWebRequest();
                    if (request.error != null)
                    {
                        Debug.Log("Error :: " + request.error);
						
						request.Dispose();
						request = null;
                        if (OnPhotoBundleDownloadCompleted != null)
                        {
                            // The request is disposed and set to null before the failure is
                            // reported.
                            OnPhotoBundleDownloadCompleted(lstPhotoBundleDataDetails.Find(f => f.BundleAssetName == assetName).Bundle_Id, false);
                        }
                    }
                    else if (request.downloadHandler.text.Contains("ManifestFileVersion") == true)
                    {
                        // The manifest text is split on newlines. The hash is taken after the
                        // colon on line index 5, and the size after the colon on line index 10.
                        string hashRow = request.downloadHandler.text.ToString().Split("\n".ToCharArray())[5];
                        hash = Hash128.Parse(hashRow.Split(':')[1].Trim());
                        string downloadSizeRow = request.downloadHandler.text.ToString().Split("\n".ToCharArray())[10];
                        downloadSize = int.Parse(downloadSizeRow.Split(':')[1].Trim());
                        request.Dispose();

                        // An invalid hash skips the download and reports failure.
                        if (hash.isValid)
                        {
                            int FindIndexAsset = lstPhotoBundleDataDetails.FindIndex(f => f.BundleAssetName == assetName);
                            if (FindIndexAsset > -1)
                            {
                                lstPhotoBundleDataDetails[FindIndexAsset].isStartBundleDownload = true;
                            }
                            string source = BundlePackURL + assetName;

                            // Requesting with the hash stores this version in Unity's cache under
                            // it, which later lets the cache path load the bundle offline.
                            request = UnityWebRequestAssetBundle.GetAssetBundle(source, hash);
                            // Progress polling runs alongside the request. It is awaited
                            // afterwards so downloadingProgress holds its final value before the
                            // result is handled.
                            Coroutine progress = StartCoroutine(ShowProgress(request, assetName, downloadSize));
                            yield return request.SendWebRequest();
                            yield return progress;

                            // On success this saves the hash and adds the bundle to the
                            // dictionary.
                            bool isDownload = DownloadAssetBundle(assetName, request, hash);
                            int currentAssetBundleId = 0;
                            if (FindIndexAsset > -1)
                            {
                                lstPhotoBundleDataDetails[FindIndexAsset].isStartBundleDownload = false;
                                currentAssetBundleId = lstPhotoBundleDataDetails[FindIndexAsset].Bundle_Id;
                            }
                            if (isDownload == false)
                            {
                                if (OnPhotoBundleDownloadCompleted != null)
                                {
                                    OnPhotoBundleDownloadCompleted(currentAssetBundleId, false);
                                }
                            }
                            else
                            {
                                
                                string PhotoBundleDownloadDataDetails = PlayerPrefs.GetString("PhotoBundleDownloadDataDetails", "1,2,3,4");

                                int AssetIndex = lstPhotoBundleDataDetails.FindIndex(f => f.BundleAssetName == assetName);

                                // Example: "1,2,3,4" becomes "1,2,3,4,6" after Birds downloads, so
                                // the next startup loads that bundle from the cache.
                                PhotoBundleDownloadDataDetails = PhotoBundleDownloadDataDetails + "," + lstPhotoBundleDataDetails[AssetIndex].Bundle_Id;

                                PlayerPrefs.SetString("PhotoBundleDownloadDataDetails", PhotoBundleDownloadDataDetails);

                                Singleton<MutliDownloadTimerController>.Instance.UpdateDownloadAssetBundleDate();

                                // This refill marks the new entry as downloaded. The bundle is
                                // already in the dictionary, so it is not loaded again.
                                StartCoroutine("FillPhotoDownloadBundleFromCache");
                                if (OnPhotoBundleDownloadCompleted != null)
                                {
                                    // Input is disabled for half a second only when the event has
                                    // listeners.
                                    Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
                                    OnPhotoBundleDownloadCompleted(currentAssetBundleId, true);
                                }
                            }
                        }
                        else
                        {
                            Debug.LogError("TEST ELSE invalid hash");
                            if (OnPhotoBundleDownloadCompleted != null)
                            {
                                OnPhotoBundleDownloadCompleted(lstPhotoBundleDataDetails.Find(f => f.BundleAssetName == assetName).Bundle_Id, false);
                            }
                        }
                    }
                    else
                    {
                        // A response without "ManifestFileVersion" is treated as a failed
                        // manifest.
                        request.Dispose();
                        if (OnPhotoBundleDownloadCompleted != null)
                        {
                            OnPhotoBundleDownloadCompleted(lstPhotoBundleDataDetails.Find(f => f.BundleAssetName == assetName).Bundle_Id, false);
                        }
                    }
                }
                else
                {
                    // No event is raised when the gate flag is off or the device reports no
                    // connection.
                    IsCalledFromDownload = false;
                }
            }
            else
            {
                yield return null;
                // Unity's cache cannot be queried reliably until it reports ready.
                while (!Caching.ready)
                {
                    yield return null;
                }
                Hash128 hashValue = Hash128.Parse(currentHash);
                if (Caching.IsVersionCached(assetName, hashValue))
                {
                    string source = BundlePackURL + assetName;
                    UnityWebRequest unityCacheWWW = UnityWebRequestAssetBundle.GetAssetBundle(source, hashValue);

                    yield return unityCacheWWW.SendWebRequest();
                    // No completion event is raised on the cache path, and its result is not used.
                    DownloadAssetBundle(assetName, unityCacheWWW, hashValue);
                }
            }

        }
        else
        {
            // No event is raised for a bundle that is already loaded.
            Debug.Log("File is already added");
        }
    }

    /// <summary>
    /// Returns false, disposing the request, when it reports an error. Otherwise it saves the hash
    /// even if the bundle was already present, adds the bundle only once, and disposes the request.
    /// </summary>
    bool DownloadAssetBundle(string assetName, UnityWebRequest www, Hash128 hashString)
    {
        if (www.error != null)
        {
            Debug.LogError("_downloadSize: TEST ELSE www error: " + www.error);
            www.Dispose();
            return false;
        }
        PlayerPrefs.SetString(assetName + "_hash", hashString.ToString());

        if (!dictDownloadedBundles.ContainsKey(assetName))
        {
            // The handler gives the bundle decoded from the response or from the cache.
            AssetBundle assetBundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
            dictDownloadedBundles.Add(assetName, assetBundle);
        }

        www.Dispose();
        www = null;

        // Frees assets no longer referenced; the returned operation is not awaited.
        Resources.UnloadUnusedAssets();
        return true;
    }

    /// <summary>
    /// Polls every 0.1 seconds. Example: a size of 2,048,000 bytes is 2000 KB, so 1,024,000
    /// downloaded bytes are 1000 KB and progress is 50.
    /// </summary>
    IEnumerator ShowProgress(UnityWebRequest www, string assetName, int _downloadSize)
    {
        float kb = 0;
        float percentage = 0;
        var waitfordelay = new WaitForSeconds(.1f);
        while (www != null && !www.isDone)
        {
            if (_downloadSize > 0)
            {
                if (www != null)
                {
                    kb = www.downloadedBytes / 1024;
                    percentage = Mathf.Round(kb / (_downloadSize / 1024) * 100);
                    downloadingProgress = percentage;
                }
            }
            else
            {
                downloadingProgress = 0;
            }
            yield return waitfordelay;
            // Polling stops early when the connection drops, leaving the last percentage in place.
            if (IsInternetAvailable() == false)
            {
                break;
            }
        }
        // Progress is forced to 100 only for a request that finished without error.
        if (www.isDone && www.error == null)
        {
            downloadingProgress = 100;
        }

    }

    /// <summary>
    /// When offline while the AssetBundleManager loading object is active, sets its error flag and
    /// cancels any pending Invoke of this method.
    /// </summary>
    public void CheckForInternetContinuous()
    {
        if (IsInternetAvailable() == false && AssetBundleManager.Instance.loading.activeSelf == true)
        {
            AssetBundleManager.Instance.calledFromInternetError = true;
            CancelInvoke("CheckForInternetContinuous");
        }
    }

    bool IsInternetAvailable()
    {
        // Only reports whether a network route exists, not whether the bundle server answers.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    #endregion
}
