// J21 (rhymes packs: which play, download with progress and limit, delete) and J22 (the saved
// language pack at start), against the content server in-process.
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RhymesAndLanguageTests : GameTest
{
    /// <summary>
    /// Rows are named Rhymes_ plus a pack id, so Rhymes_1 is the built-in rhyme.
    /// </summary>
    const string Rows = "UICanvas/RhymesSettings/RhymesContainer/";
    /// <summary>
    /// A server is created per test instance. The failure test replaces it with one rooted at its
    /// own folder before starting it. Dispose stops whichever server is current.
    /// </summary>
    ContentServer server = new ContentServer();

    void StartOnline()
    {
        server.Start();
        // Set before Start so the launched game can read it. It stays set in the process until
        // cleared, as the French test does.
        System.Environment.SetEnvironmentVariable("GAME_REMOTE", server.BaseUrl);
        Start();
    }

    /// <summary>Opens RhymesSettings by phone mode's rhymes button, entering phone mode first if needed.</summary>
    void OpenRhymes()
    {
        // Enters phone mode only when its clone is absent, waiting 4 s for it to load. A second
        // call from inside phone mode goes straight to the button.
        if (!Shows("GamePlay/PhoneMode(Clone)")) Run("tap UICanvas/MainScreen/GameplayModes/PhoneMode", "wait 4");
        Run("tap UICanvas/GamePlay/PhoneMode(Clone)/btnRhymes", "wait 1");
    }

    void Download(int id)
    {
        // Expects the completed popup within 2 s, so it suits an unthrottled server. OK dismisses
        // the popup.
        Run("tap " + Rows + "Rhymes_" + id + "/downloadBtn", "wait 2");
        Assert.True(Shows("DownloadCompletedOfRhymesPopup"));
        Run("tap UICanvas/DownloadCompletedOfRhymesPopup/btnOk", "wait 1");
    }

    /// <summary>
    /// A row is on when the Toggle on its Background child is on.
    /// </summary>
    bool IsOn(string row) { return Game.Find(row + "/Background").GetComponent<Toggle>().isOn; }

    [Fact]
    public void ChosenRhymesAreKept()
    {
        StartOnline();
        OpenRhymes();
        Download(2);
        Assert.True(IsOn(Rows + "Rhymes_2"));
        // A finished download turns pack 2 on. Tapping it off and going back saves the choice.
        Run("tap " + Rows + "Rhymes_2/Background", "wait 1", "tap UICanvas/RhymesSettings/btnBack", "wait 1");
        Assert.False(Shows("RhymesSettings"));
        // The saved choice is the single id "1", and the manager then reports bundle 1 for the
        // mode.
        Assert.Equal("1", PlayerPrefs.GetString("UserEnableRhymesBundleIdToPlay"));
        Assert.Equal(1, Singleton<RhymesAssetBundleManager>.Instance.getCurrentRhymesDetailsForMode().Bundle_Id);
        OpenRhymes();
        // Reopening shows the saved choice, not the newer download.
        Assert.False(IsOn(Rows + "Rhymes_2"));
        Assert.True(IsOn(Rows + "Rhymes_1"));
        AssertNoExceptions();
    }

    [Fact]
    public void DownloadShowsProgressThenCompletesAndTheThirdWaitsForTheTimer()
    {
        StartOnline();
        // At 4000 bytes a second the pack is still downloading 1.2 s in, when the progress UI is
        // checked.
        server.ThrottleBytesPerSecond = 4000;
        OpenRhymes();
        Run("tap " + Rows + "Rhymes_2/downloadBtn", "wait 1.2");
        Assert.False(Shows(Rows + "Rhymes_2/downloadBtn"));
        // The row's button is hidden while its text shows whole digits followed by %, such as
        // "37%".
        Assert.Matches("^[0-9]+%$", Game.Find(Rows + "Rhymes_2/downloadingStatue/Text_Percentage").GetComponent<Text>().text);
        Assert.True(Shows("DownloadProcessOfRhymesPopupPortrait/Main_Content/BackGround/Image_downloadingcircle/Text_Percentage"));
        Assert.False(Shows("DownloadProcessOfRhymesPopupPortrait/Main_Content/OtherRhymesDownloding"));
        // Waits up to 20 half-second steps, 10 s, for completion. If it never comes, the following
        // asserts fail.
        for (int i = 0; i < 20 && !Shows("DownloadCompletedOfRhymesPopup"); i++) Run("wait 0.5");
        Assert.False(Shows("DownloadProcessOfRhymesPopupPortrait"));
        Assert.True(IsOn(Rows + "Rhymes_2"));
        // Downloaded ids are stored as a comma list, with built-in 1 first and then 2.
        Assert.Equal("1,2", PlayerPrefs.GetString("RhymesBundleDownloadDataDetails"));
        Assert.NotNull(Singleton<RhymesAssetBundleManager>.Instance.getAudioFromDownloadAsset(2));
        Run("tap UICanvas/DownloadCompletedOfRhymesPopup/btnOk", "wait 1");
        // Reset to 0 before pack 3, whose Download helper expects completion within 2 s.
        server.ThrottleBytesPerSecond = 0;
        Download(3);
        // Pack 4 would be a third download, so a timer popup appears instead of a download
        // starting.
        Run("tap " + Rows + "Rhymes_4/downloadBtn", "wait 1.5");
        // Accepts 29 or 30 minutes with any seconds, to allow for time that passed since the limit
        // was reached.
        Assert.Matches(new Regex("^00:(29|30):[0-5][0-9]$"), Game.Find("UICanvas/NextRhymesDownloadTimerPopup/txt_Timer").GetComponent<Text>().text);
        Assert.True(Shows(Rows + "Rhymes_4/downloadBtn"));
        AssertNoExceptions();
    }

    [Fact]
    public void AFailedDownloadTappedAgainAtTheLimitShowsOnlyTheTimer()
    {
        // The server has Humpty Dumpty's manifest but not its pack.
        string root = Path.Combine(DataDir, "server"), content = Path.Combine(System.AppContext.BaseDirectory, "content");
        // Copies two real packs into the custom root: the birds picture pack and abcd_song, the
        // pack that Download(2) fetches.
        foreach (string pack in new[] { "photos/birds_pack_1", "babyphone/rhymes/abcd_song" })
        {
            Directory.CreateDirectory(Path.Combine(root, pack));
            foreach (string file in Directory.GetFiles(Path.Combine(content, pack))) File.Copy(file, Path.Combine(root, pack, Path.GetFileName(file)));
        }
        // Written without any pack file beside it, so the request for pack 3 fails.
        File.WriteAllText(Path.Combine(root, "babyphone/rhymes/humpty_dumpty.manifest"), "ManifestFileVersion: 0\n\n\n\n\n    Hash: 0123456789abcdef0123456789abcdef\n\n\n\n\n  Bytes: 4096\n");
        server = new ContentServer(root);
        StartOnline();
        OpenRhymes();
        Download(2); // the first of the two downloads allowed
        Start();
        // A picture pack downloads slowly meanwhile; its end uses up the allowance after the failure.
        server.ThrottleBytesPerSecond = 2000;
        OpenThroughGate();
        // Container_6 starts the birds picture pack download; the 0.5 s wait only lets it begin.
        Run("tap UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/btnDownload", "wait 1", "tap UICanvas/SelectCategoryForDownload/SelectionDetailsPanel/Images/Images_Panel/Container_6", "wait 0.5");
        Run("tap UICanvas/SelectCategoryForDownload/btnClose", "wait 1", "tap UICanvas/Setting_Panel/btnClose", "wait 1");
        OpenRhymes();
        Run("tap " + Rows + "Rhymes_3/downloadBtn", "wait 1");
        // The failed pack 3 request shows the no-internet popup.
        Assert.True(Shows("NoInternetConnectionErrorPopupPortrait"));
        Run("tap UICanvas/NoInternetConnectionErrorPopupPortrait/btnClose", "wait 1");
        server.ThrottleBytesPerSecond = 0;
        // Polls up to 100 times at 0.1 s until NextAssetBundleDownloadDate is no longer empty,
        // which happens after the picture pack finishes.
        for (int i = 0; i < 100 && PlayerPrefs.GetString("NextAssetBundleDownloadDate") == string.Empty; i++) Run("wait 0.1");
        Run("tap " + Rows + "Rhymes_3/downloadBtn", "wait 1.5");
        // The retry at the limit shows only the timer, with no progress popup.
        Assert.True(Shows("NextRhymesDownloadTimerPopup"));
        Assert.False(Shows("DownloadProcessOfRhymesPopupPortrait"));
        AssertNoExceptions();
    }

    [Fact]
    public void DeleteAsksThenRemovesThePack()
    {
        StartOnline();
        OpenRhymes();
        Download(2);
        Run("tap UICanvas/RhymesSettings/btnDelete", "wait 1");
        // NoRhymesText stays hidden while a deletable pack is listed.
        Assert.False(Shows("RhymesDeletePopup/NoRhymesText"));
        Run("tap UICanvas/RhymesDeletePopup/Scroll/RhymesContainer/Rhymes_2/DeleteBtn", "wait 1");
        Run("tap UICanvas/DeleteRhymesFromGamePortrait/btnYes", "wait 1");
        Assert.False(Shows("DeleteRhymesFromGamePortrait"));
        Assert.False(Shows("RhymesDeletePopup/Scroll/RhymesContainer/Rhymes_2"));
        Assert.True(Shows("RhymesDeletePopup/NoRhymesText"));
        // After deletion, both the downloaded list and the enabled choice are back to "1" alone,
        // and the pack's hash key is gone.
        Assert.Equal("1", PlayerPrefs.GetString("RhymesBundleDownloadDataDetails"));
        Assert.Equal("1", PlayerPrefs.GetString("UserEnableRhymesBundleIdToPlay"));
        Assert.False(PlayerPrefs.HasKey("abcd_song_hash"));
        Run("tap UICanvas/RhymesDeletePopup/btnBack", "wait 1");
        // Row 2 offers its download button again.
        Assert.True(Shows(Rows + "Rhymes_2/downloadBtn"));
        AssertNoExceptions();
    }

    [Fact]
    public void BuiltInRhymeStaysOnCannotBeDeletedAndOfflineDownloadIsRefused()
    {
        Start();
        OpenRhymes();
        Assert.True(Shows(Rows + "Rhymes_1/Background"));
        // Tapping the built-in row's toggle leaves it on.
        Run("tap " + Rows + "Rhymes_1/Background", "wait 1");
        Assert.True(IsOn(Rows + "Rhymes_1"));
        Run("tap " + Rows + "Rhymes_2/downloadBtn", "wait 1");
        Assert.True(Shows("NoInternetConnectionErrorPopupPortrait"));
        // Delete replaces RhymesSettings with the delete popup, which lists no row for pack 1.
        Run("tap UICanvas/NoInternetConnectionErrorPopupPortrait/btnClose", "wait 1", "tap UICanvas/RhymesSettings/btnDelete", "wait 1");
        Assert.False(Shows("RhymesSettings"));
        Assert.False(Shows("RhymesDeletePopup/Scroll/RhymesContainer/Rhymes_1"));
        Assert.True(Shows("RhymesDeletePopup/NoRhymesText"));
        // Back from the delete popup returns to RhymesSettings.
        Run("tap UICanvas/RhymesDeletePopup/btnBack", "wait 1");
        Assert.True(Shows("RhymesSettings"));
        AssertNoExceptions();
    }

    /// <summary>A launch after one that chose French; the first two launches' help popups are behind it.</summary>
    void StartWithFrenchSaved(bool online)
    {
        Start();
        Start();
        // The language name and locale are set directly rather than through the UI, before the
        // third launch reads them.
        PlayerPrefs.SetString("OtherLanguageName", "frenchsound");
        LocaleManager.Instance.ChangeLocale("FR");
        if (online) StartOnline(); else Start();
    }

    [Fact]
    public void SavedLanguagePackLoadsFromTheServerThenOfflineFromTheCache()
    {
        StartWithFrenchSaved(online: true);
        Assert.Equal("FR", LocaleManager.Instance.currentLocale.languageLocale);
        Assert.Equal("frenchsound", AssetBundleManager.Instance.downloadedBundle.name);
        // The bundle loaded at start must contain an apple clip.
        Assert.NotNull(AssetBundleManager.Instance.downloadedBundle.LoadAsset<AudioClip>("apple"));
        AssertNoExceptions();
        // Clearing GAME_REMOTE makes the next launch offline, so frenchsound must now come from
        // the cache.
        System.Environment.SetEnvironmentVariable("GAME_REMOTE", null);
        Start();
        Assert.Equal("frenchsound", AssetBundleManager.Instance.downloadedBundle.name);
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1", "tap UICanvas/Select Category/Panel/btnPlay", "wait 2");
        Text name = Game.Find("UICanvas/GamePlay/PictureMode(Clone)/ItemName").GetComponent<Text>();
        string first = name.text;
        // Waits up to 200 polls, 20 s, for the caption to change, which shows that pictures
        // advance with the cached pack.
        for (int i = 0; i < 200 && name.text == first; i++) Run("wait 0.1");
        Assert.NotEqual(first, name.text);
        AssertNoExceptions();
    }

    [Fact]
    public void OfflineWithoutACachedPackFallsBackToEnglish()
    {
        StartWithFrenchSaved(online: false);
        // The sound bundle falls back to englishsound_en, while the locale stays FR.
        Assert.Equal("englishsound_en", AssetBundleManager.Instance.downloadedBundle.name);
        Assert.Equal("FR", LocaleManager.Instance.currentLocale.languageLocale);
        AssertNoExceptions();
    }

    public override void Dispose()
    {
        // The base disposes first, then the server is stopped.
        base.Dispose();
        server.Dispose();
    }
}
