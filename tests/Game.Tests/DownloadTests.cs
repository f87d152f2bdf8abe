// J17 to J20: picture and video pack downloads from the content server, the download limit and no internet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test gets its own local ContentServer. The base constructor runs first and clears
/// GAME_REMOTE, and this constructor then points GAME_REMOTE at the server.
/// </summary>
public class DownloadTests : GameTest
{
    const string Packs = "UICanvas/SelectCategoryForDownload/SelectionDetailsPanel/";
    /// <summary>
    /// The server is replaced in the manifest test and disposed in Dispose.
    /// </summary>
    ContentServer Server = new ContentServer();

    public DownloadTests()
    {
        Server.Start();
        // Must be set before Start, since the game reads it when it starts.
        Environment.SetEnvironmentVariable("GAME_REMOTE", Server.BaseUrl);
    }

    void OpenDownloadsFromSettings()
    {
        // Does not start the game, so callers call Start (or Restart) first.
        OpenThroughGate();
        Run("tap UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/btnDownload", "wait 1");
    }

    /// <summary>Starts the game again, online or not.</summary>
    void Restart(bool online)
    {
        // Null removes the variable, so the new game has no remote and behaves as offline. Start
        // quits the running game first; PlayerPrefs and DataDir carry over.
        Environment.SetEnvironmentVariable("GAME_REMOTE", online ? Server.BaseUrl : null);
        Start();
    }

    /// <summary>Taps a pack on the download screen and waits for the completed popup, then closes it.</summary>
    void DownloadPack(string tab, int id)
    {
        // Pack buttons are named Container_<id> inside the tab's "<tab>_Panel".
        Run("tap " + Packs + tab + "/" + tab + "_Panel/Container_" + id);
        // Fails the test if the completed popup does not show within WaitFor's default 20 seconds
        // of game time.
        Assert.True(WaitFor(() => Shows("DownloadCompletedPopup")));
        Run("tap UICanvas/DownloadCompletedPopup/btnClose", "wait 1");
    }

    /// <summary>Runs frames until the condition holds (at most the given game time); returns whether it held.</summary>
    bool WaitFor(Func<bool> condition, float seconds = 20)
    {
        // The condition is polled every 0.1 s of game time, about 200 steps for 20 s. It is
        // checked once more after the loop, so a condition that turns true on the last step still
        // counts.
        for (float t = 0; t < seconds && !condition(); t += 0.1f) Run("wait 0.1");
        return condition();
    }

    /// <summary>
    /// Gives null when the object is not on screen, which IsPartway treats as not partway.
    /// </summary>
    string TextOf(string path) { return Game.Find(path)?.GetComponent<Text>().text; }

    static bool IsPartway(string percentage)
    {
        // Traced: "42%" is partway, while "0%", "100%", "42" and null are not.
        return percentage != null && percentage.EndsWith("%") && float.TryParse(percentage.TrimEnd('%'), out float p) && p > 0 && p < 100;
    }

    bool Downloaded(string category)
    {
        // A category counts as downloaded only when its Toogle_true child shows and its Download
        // child does not.
        return Shows("Select Category/Panel/Categories/" + category + "/Toogle_true") && !Shows("Select Category/Panel/Categories/" + category + "/Download");
    }

    [Fact]
    public void J17_PicturePackDownloadedByTapsIsPlayableAndStaysAfterARestartOffline()
    {
        // Throttling keeps the download slow enough for the progress to be seen partway.
        Server.ThrottleBytesPerSecond = 2000;
        Start();
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1");
        Assert.False(Downloaded("Birds"));
        Run("tap UICanvas/Select Category/Panel/Categories/Birds", "wait 1");
        Assert.Equal("Birds", TextOf("UICanvas/Customize_SubCategory_Download/Panel/Title"));
        Assert.True(Shows("Customize_SubCategory_Download/Panel/SelectionDetailsPanel/Birds/Container/owl"));
        Run("tap UICanvas/Customize_SubCategory_Download/Panel/btnDownload", "wait 1");
        // The download popup's button is protected by the parent gate, like the settings button.
        OpenThroughGate("UICanvas/DownloadFromSettingScreenPopup/btnDownload");
        Assert.False(Shows("Select Category"));
        // The second tap comes while pack 6 is still loading and brings up the progress popup that
        // the next line checks.
        Run("tap " + Packs + "Images/Images_Panel/Container_6", "wait 0.6", "tap " + Packs + "Images/Images_Panel/Container_6");
        Assert.True(Shows("DownloadProcessDisplayPopup/Main_Content/txt_message"));
        // Both percentages must be strictly between 0 and 100 at the same poll.
        Assert.True(WaitFor(() => IsPartway(TextOf(Packs + "Images/Images_Panel/Container_6/Image_downloadBG/Txt_Downloading"))
            && IsPartway(TextOf("UICanvas/DownloadProcessDisplayPopup/Main_Content/txt_percentage"))));
        // Zero lifts the throttle so the download can finish.
        Server.ThrottleBytesPerSecond = 0;
        Assert.True(WaitFor(() => Shows("DownloadCompletedPopup")));
        Assert.False(Shows("DownloadProcessDisplayPopup"));
        // A downloaded pack's button is removed from the list.
        Assert.False(Shows(Packs + "Images/Images_Panel/Container_6"));
        Run("tap UICanvas/DownloadCompletedPopup/btnOk", "wait 1");
        Assert.True(Downloaded("Birds"));
        // The id of the finished pack, 6, is appended to the stored list.
        Assert.Equal("1,2,3,4,6", PlayerPrefs.GetString("PhotoBundleDownloadDataDetails"));
        string hash = PlayerPrefs.GetString("birds_pack_1_hash");
        // The stored hash names the cache folder, laid out as UnityCache/<pack>/<hash>/__data.
        Assert.True(File.Exists(Path.Combine(DataDir, "UnityCache", "birds_pack_1", hash, "__data")));
        AssertNoExceptions();

        // Offline, Birds still counts as downloaded and its sprite loads from the cache, while the
        // never-downloaded Toys pack does not.
        Restart(online: false);
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1");
        Assert.True(Downloaded("Birds"));
        Assert.False(Downloaded("Toys"));
        Assert.Equal("owl.jpg", PhotoAssetBundleManager.Instance.getSpriteFromDownloadAsset("owl", "birds_pack_1").name);
        AssertNoExceptions();
    }

    [Fact]
    public void J18_VideoPackDownloadedFromSelectVideoPlaysInVideoModeAndStaysAfterARestartOffline()
    {
        Start();
        Run("tap UICanvas/MainScreen/VideoMode", "wait 1", "tap UICanvas/Select Video/Download/Btn_6", "wait 1");
        OpenThroughGate("UICanvas/DownloadFromSettingScreenPopup/btnDownload");
        // Coming from the video screen, the download screen opens on the Videos tab (its canvas
        // enabled) and not on Images.
        Assert.True(Game.Find(Packs + "Videos").GetComponent<Canvas>().enabled);
        Assert.False(Game.Find(Packs + "Images").GetComponent<Canvas>().enabled);
        DownloadPack("Videos", 6);
        Assert.Equal("1,2,3,4,6", PlayerPrefs.GetString("VideoBundleDownloadDataDetails"));
        Run("tap UICanvas/SelectCategoryForDownload/btnClose", "wait 1");
        Run("tap UICanvas/MainScreen/VideoMode", "wait 1");
        Assert.True(Shows("Select Video/Videos/Btn_6"));
        Assert.False(Shows("Select Video/Download/Btn_6"));
        // The log count is taken before the tap, so LogSince sees only this playback's lines.
        int from = LogCount;
        Run("tap UICanvas/Select Video/Videos/Btn_4");
        // 90 frames of 0.03 s each is about 2.7 s of game time.
        var names = WatchVideoNames(90);
        // Substring(13) strips the 13-character prefix "[video] play ".
        string[] played = LogSince(from).Where(l => l.StartsWith("[video] play ")).Select(l => l.Substring(13)).ToArray();
        // Playback starts at the tapped video 4, then plays tv_video_2.mp4 from the downloaded
        // pack, then local video 1.
        Assert.Equal(new[] { "local_video_4", "tv_video_2.mp4", "local_video_1" }, played.Take(3));
        Assert.Equal(new[] { "Goat", "Instruments", "Cat" }, names.Take(3));
        AssertNoExceptions();

        Restart(online: false);
        Run("tap UICanvas/MainScreen/VideoMode", "wait 1");
        Assert.True(Shows("Select Video/Videos/Btn_6"));
    }

    [Fact]
    public void J19_TheThirdDownloadWithinHalfAnHourWaitsForTheDeadlineAndALaterDownloadShowsItsOwnProgress()
    {
        Start();
        OpenDownloadsFromSettings();
        DownloadPack("Images", 6);
        // A first download leaves no deadline.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("NextAssetBundleDownloadDate"));
        Server.ThrottleBytesPerSecond = 2000;
        Run("tap " + Packs + "Images/Images_Panel/Container_7");
        var shown = new List<string>();
        // Twenty polls, 0.1 s apart, while throttled; none may show "100%".
        for (int i = 0; i < 20; i++)
        {
            Run("wait 0.1");
            shown.Add(TextOf(Packs + "Images/Images_Panel/Container_7/Image_downloadBG/Txt_Downloading"));
        }
        Assert.DoesNotContain("100%", shown);
        Server.ThrottleBytesPerSecond = 0;
        Assert.True(WaitFor(() => Shows("DownloadCompletedPopup")));
        Run("tap UICanvas/DownloadCompletedPopup/btnClose", "wait 1");
        // The second download within the window sets the deadline. It is parsed with the same
        // culture that wrote it.
        DateTime deadline = Convert.ToDateTime(PlayerPrefs.GetString("NextAssetBundleDownloadDate"));
        // The deadline must lie 29 to 30 minutes ahead.
        Assert.InRange((deadline - DateTime.Now).TotalMinutes, 29, 30);
        Run("tap " + Packs + "Images/Images_Panel/Container_8", "wait 1");
        // The timer reads 00:29:ss or exactly 00:30:00.
        Assert.Matches("^00:(29:[0-5][0-9]|30:00)$", TextOf("UICanvas/NextDownloadTimerPopup/txt_Timer"));
        Assert.True(Shows(Packs + "Images/Images_Panel/Container_8/DownloadIcon"));
        // The refused tap on pack 8 leaves its icon and the stored list unchanged.
        Assert.Equal("1,2,3,4,6,7", PlayerPrefs.GetString("PhotoBundleDownloadDataDetails"));
        Run("tap UICanvas/NextDownloadTimerPopup/btnClose", "wait 1");
        Assert.False(Shows("NextDownloadTimerPopup"));
        AssertNoExceptions();

        // The limit is kept in PlayerPrefs, so it survives a restart, and pack 8 still gets no
        // progress bar.
        Restart(online: true);
        OpenDownloadsFromSettings();
        Run("tap " + Packs + "Images/Images_Panel/Container_8", "wait 1");
        Assert.True(Shows("NextDownloadTimerPopup"));
        Assert.False(Shows(Packs + "Images/Images_Panel/Container_8/Image_downloadBG"));

        // A deadline one second in the past makes the limit expire on the next start.
        PlayerPrefs.SetString("NextAssetBundleDownloadDate", DateTime.Now.AddSeconds(-1).ToString());
        Restart(online: true);
        OpenDownloadsFromSettings();
        DownloadPack("Images", 8);
        Assert.Equal("1,2,3,4,6,7,8", PlayerPrefs.GetString("PhotoBundleDownloadDataDetails"));
        // After expiry the half-hour count starts again at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("TotalBundleDownloadedInHalfHour"));
        AssertNoExceptions();
    }

    [Fact]
    public void J20_OfflineShowsThePopupAndADownloadCutMidwayFailsAndCanBeRetried()
    {
        // Clears the server address set by the constructor, so the first game starts offline.
        Environment.SetEnvironmentVariable("GAME_REMOTE", null);
        Start();
        OpenDownloadsFromSettings();
        Run("tap " + Packs + "Images/Images_Panel/Container_6", "wait 1");
        Assert.True(Shows("NoInternetConnectionErrorPopup"));
        Run("tap UICanvas/NoInternetConnectionErrorPopup/btnClose", "wait 1");
        Assert.False(Shows("NoInternetConnectionErrorPopup"));
        // The failed tap leaves the download icon in place.
        Assert.True(Shows(Packs + "Images/Images_Panel/Container_6/DownloadIcon"));
        Run("tap UICanvas/SelectCategoryForDownload/btnClose", "wait 1", "tap UICanvas/Setting_Panel/btnClose", "wait 1");
        // The video screen's download button gives the no-internet popup instead of the gate
        // popup.
        Run("tap UICanvas/MainScreen/VideoMode", "wait 1", "tap UICanvas/Select Video/Download/Btn_6", "wait 1");
        Assert.True(Shows("NoInternetConnectionErrorPopup"));
        Assert.False(Shows("DownloadFromSettingScreenPopup"));
        AssertNoExceptions();

        Server.ThrottleBytesPerSecond = 2000;
        Restart(online: true);
        OpenDownloadsFromSettings();
        // Pack 7 is tapped while pack 6 is still loading, which brings up the "downloading
        // running" popup checked below.
        Run("tap " + Packs + "Images/Images_Panel/Container_6", "wait 0.6", "tap " + Packs + "Images/Images_Panel/Container_7", "wait 0.6");
        Assert.True(Shows(Packs + "Images/Images_Panel/Container_6/Image_downloadBG"));
        Assert.True(Shows("DownloadingRunning"));
        // Cutting reachability mid-download must end the download with the no-internet popup, not
        // with a completed pack.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.True(WaitFor(() => Shows("NoInternetConnectionErrorPopup")));
        Run("wait 0.5");
        Assert.NotEqual("100%", TextOf("UICanvas/DownloadingRunning/txt_percentage"));
        Assert.False(Shows(Packs + "Images/Images_Panel/Container_6/Image_downloadBG"));
        // A pack that failed stores no hash.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("birds_pack_1_hash"));
        Run("tap UICanvas/NoInternetConnectionErrorPopup/btnClose", "wait 1", "tap UICanvas/DownloadingRunning/btnClose", "wait 1");

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Server.ThrottleBytesPerSecond = 0;
        // With reachability restored and the throttle lifted, the same pack downloads in full.
        DownloadPack("Images", 6);
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("birds_pack_1_hash"));
        Assert.False(Shows(Packs + "Images/Images_Panel/Container_6"));

        Server.ThrottleBytesPerSecond = 2000;
        Run("tap UICanvas/SelectCategoryForDownload/TabSelectionPanel/btn-Videos", "wait 0.6", "tap " + Packs + "Videos/Videos_Panel/Container_6", "wait 0.6");
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.True(WaitFor(() => Shows("NoInternetConnectionErrorPopup")));
        Run("wait 0.5");
        // The same cut during a video download leaves its progress below 100.
        Assert.NotEqual(100f, VideoAssetBundleManager.Instance.downloadingProgress);
        AssertNoExceptions();
    }

    [Fact]
    public void DownloadsReopenedDuringAVideoDownloadStillEndWithTheCompletedPopup()
    {
        // Half the rate used elsewhere, so the video download outlasts closing and reopening the
        // screen.
        Server.ThrottleBytesPerSecond = 1000;
        Start();
        OpenDownloadsFromSettings();
        Run("tap UICanvas/SelectCategoryForDownload/TabSelectionPanel/btn-Videos", "wait 0.6", "tap " + Packs + "Videos/Videos_Panel/Container_6", "wait 0.6");
        Run("tap UICanvas/SelectCategoryForDownload/btnClose", "wait 0.6", "tap UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/btnDownload", "wait 0.6");
        // The reopened screen keeps the loading pack from being tapped again.
        Assert.False(Game.Find(Packs + "Videos/Videos_Panel/Container_6").GetComponent<Image>().raycastTarget);
        Assert.True(WaitFor(() => IsPartway(TextOf(Packs + "Videos/Videos_Panel/Container_6/Image_downloadBG/Txt_Downloading"))));
        // Tapping another video pack while one is loading brings up the "downloading running"
        // popup and does not start pack 7.
        Run("tap UICanvas/SelectCategoryForDownload/TabSelectionPanel/btn-Videos", "wait 0.6", "tap " + Packs + "Videos/Videos_Panel/Container_7", "wait 0.6");
        Assert.True(Shows("DownloadingRunning"));
        Run("tap UICanvas/DownloadingRunning/btnClose", "wait 0.6");
        Server.ThrottleBytesPerSecond = 0;
        // The completed popup still comes although the screen was rebuilt during the download.
        // Pack 7 keeps its download icon.
        Assert.True(WaitFor(() => Shows("DownloadCompletedPopup")));
        Assert.False(Shows(Packs + "Videos/Videos_Panel/Container_6"));
        Assert.True(Shows(Packs + "Videos/Videos_Panel/Container_7/DownloadIcon"));
        AssertNoExceptions();
    }

    [Fact]
    public void PacksWhoseCachedCopiesWereClearedDownloadAgain()
    {
        Start();
        OpenDownloadsFromSettings();
        DownloadPack("Images", 6);
        Run("tap UICanvas/SelectCategoryForDownload/TabSelectionPanel/btn-Videos", "wait 0.6");
        DownloadPack("Videos", 6);
        // Removing the whole cache folder makes both packs count as not downloaded again.
        Directory.Delete(Path.Combine(DataDir, "UnityCache"), true);
        // Two downloads have already set the half-hour deadline, so it is expired here to allow
        // two more.
        PlayerPrefs.SetString("NextAssetBundleDownloadDate", DateTime.Now.AddSeconds(-1).ToString());
        Restart(online: true);
        OpenDownloadsFromSettings();
        DownloadPack("Images", 6);
        Run("tap UICanvas/SelectCategoryForDownload/TabSelectionPanel/btn-Videos", "wait 0.6");
        DownloadPack("Videos", 6);
        Assert.True(File.Exists(Path.Combine(DataDir, "UnityCache", "birds_pack_1", PlayerPrefs.GetString("birds_pack_1_hash"), "__data")));
        Assert.True(File.Exists(Path.Combine(DataDir, "UnityCache", "tv_video_2", PlayerPrefs.GetString("tv_video_2_hash"), "__data")));
        AssertNoExceptions();
    }

    [Fact]
    public void SelectAllReachesAPackThatFinishedWhileTheCategoriesWereOpen()
    {
        Server.ThrottleBytesPerSecond = 2000;
        Start();
        OpenDownloadsFromSettings();
        // The download starts and is left running while the settings are closed.
        Run("tap " + Packs + "Images/Images_Panel/Container_6", "wait 0.6");
        Run("tap UICanvas/SelectCategoryForDownload/btnClose", "wait 1", "tap UICanvas/Setting_Panel/btnClose", "wait 1");
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1");
        Assert.False(Downloaded("Birds"));
        Server.ThrottleBytesPerSecond = 0;
        // Birds must turn downloaded while the category screen stays open, without reopening it.
        Assert.True(WaitFor(() => Downloaded("Birds")));
        Run("tap UICanvas/Select Category/Panel/SelectAll", "wait 0.6");
        // The Birds row shows Toggle_false after "select all", so the pass reached the pack that
        // finished late.
        Assert.True(Shows("Select Category/Panel/Categories/Birds/Toggle_false"));
        AssertNoExceptions();
    }

    [Fact]
    public void AManifestWithoutVersionABadHashOrAServerErrorEndsTheDownloadAsFailedWithoutAPack()
    {
        string root = Path.Combine(DataDir, "server");
        Directory.CreateDirectory(Path.Combine(root, "photos"));
        // {0} in the template takes the hash.
        string manifest = "ManifestFileVersion: 0\nAssetBundle: x\nHashes:\n  AssetFileHash:\n    serializedVersion: 2\n    Hash: {0}\nAssets:\n  Count: 3\n  Format: zip\nSize:\n  Bytes: 4096\n";
        // Only the Birds manifest has its ManifestFileVersion key renamed to FileVersion. The
        // other two manifests differ only in the hash they carry.
        File.WriteAllText(Path.Combine(root, "photos", "birds_pack_1.manifest"), string.Format(manifest, "0123456789abcdef0123456789abcdef").Replace("ManifestFileVersion", "FileVersion"));
        File.WriteAllText(Path.Combine(root, "photos", "sea_animals_pack_1.manifest"), string.Format(manifest, "00000000000000000000000000000000"));
        File.WriteAllText(Path.Combine(root, "photos", "toys_pack_1.manifest"), string.Format(manifest, "0123456789abcdef0123456789abcdef"));
        // The default server is disposed before one is started on this folder. GAME_REMOTE is then
        // set to the new server's BaseUrl.
        Server.Dispose();
        Server = new ContentServer(root);
        Server.Start();
        Environment.SetEnvironmentVariable("GAME_REMOTE", Server.BaseUrl);
        Start();
        OpenDownloadsFromSettings();
        foreach (int id in new[] { 5, 6, 7, 8 })
        {
            // Each of packs 5 to 8 must fail within three seconds of game time, with the
            // no-internet popup, no completed popup and its icon kept.
            Run("tap " + Packs + "Images/Images_Panel/Container_" + id, "wait 3");
            Assert.True(Shows("NoInternetConnectionErrorPopup"));
            Assert.False(Shows("DownloadCompletedPopup"));
            Assert.True(Shows(Packs + "Images/Images_Panel/Container_" + id + "/DownloadIcon"));
            Run("tap UICanvas/NoInternetConnectionErrorPopup/btnClose", "wait 1");
        }
        Assert.Contains("Error: TEST ELSE invalid hash", LogSince(0));
        foreach (string pack in new[] { "wild_animals_pack_1", "birds_pack_1", "sea_animals_pack_1", "toys_pack_1" })
        {
            // None of the four packs gets a stored hash.
            Assert.Equal(string.Empty, PlayerPrefs.GetString(pack + "_hash"));
        }
        // The default argument makes this pass both when the key was never written and when it
        // still holds "1,2,3,4".
        Assert.Equal("1,2,3,4", PlayerPrefs.GetString("PhotoBundleDownloadDataDetails", "1,2,3,4"));
        // No pack reached the cache, so the cache folder is never created.
        Assert.False(Directory.Exists(Path.Combine(DataDir, "UnityCache")));
        AssertNoExceptions();
    }

    public override void Dispose()
    {
        // The base quits the game and deletes DataDir before the server goes away.
        base.Dispose();
        Server.Dispose();
    }
}
