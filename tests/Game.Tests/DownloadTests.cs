// J17 to J20: picture and video pack downloads from the content server, the download limit and no internet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class DownloadTests : GameTest
{
    static readonly string[] Words = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
    const string Packs = "UICanvas/SelectCategoryForDownload/SelectionDetailsPanel/";
    protected ContentServer Server = new ContentServer();
    readonly ITestOutputHelper m_Out;

    public DownloadTests(ITestOutputHelper output)
    {
        m_Out = output;
        Server.Start();
        Environment.SetEnvironmentVariable("GAME_REMOTE", Server.BaseUrl);
    }

    void PassGate()
    {
        Run("wait 1");
        string code = Game.Find("UICanvas/ParentSectionPopUp/RandomPassword").GetComponent<Text>().text;
        foreach (string w in code.Split(", ")) Run("tap UICanvas/ParentSectionPopUp/btn_" + Array.IndexOf(Words, w));
        Run("wait 2");
        if (Shows("OurMissionPrefab")) Run("back", "wait 1");
    }

    void OpenDownloadsFromSettings()
    {
        Run("tap UICanvas/MainScreen/btnSettings");
        PassGate();
        Run("tap UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/btnDownload", "wait 1");
    }

    /// <summary>Runs frames until the condition holds (at most the given game time); returns whether it held.</summary>
    bool WaitFor(Func<bool> condition, float seconds = 20)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) Run("wait 0.1");
        return condition();
    }

    string TextOf(string path) { return Game.Find(path)?.GetComponent<Text>().text; }

    bool Downloaded(string category)
    {
        return Shows("Select Category/Panel/Categories/" + category + "/Toogle_true") && !Shows("Select Category/Panel/Categories/" + category + "/Download");
    }

    [Fact]
    public void J17_PicturePackDownloadedByTapsIsPlayableAndStaysAfterARestartOffline()
    {
        Server.ThrottleBytesPerSecond = 30000;
        Start();
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1");
        Assert.False(Downloaded("Birds"));
        Run("tap UICanvas/Select Category/Panel/Categories/Birds", "wait 1");
        Assert.Equal("Birds", TextOf("UICanvas/Customize_SubCategory_Download/Panel/Title"));
        Assert.True(Shows("Customize_SubCategory_Download/Panel/SelectionDetailsPanel/Birds/Container/owl"));
        Run("tap UICanvas/Customize_SubCategory_Download/Panel/btnDownload", "wait 1");
        Run("tap UICanvas/DownloadFromSettingScreenPopup/btnDownload");
        Assert.False(Shows("Select Category"));
        PassGate();
        Run("tap " + Packs + "Images/Images_Panel/Container_6");
        var shown = new List<string>();
        Assert.True(WaitFor(() =>
        {
            shown.Add(TextOf(Packs + "Images/Images_Panel/Container_6/Image_downloadBG/Txt_Downloading"));
            return Shows("DownloadCompletedPopup");
        }));
        m_Out.WriteLine(string.Join(" ", shown.Distinct()));
        Assert.Contains(shown, s => s != null && s.EndsWith("%") && float.TryParse(s.TrimEnd('%'), out float p) && p > 0 && p < 100);
        Assert.False(Shows(Packs + "Images/Images_Panel/Container_6"));
        Run("tap UICanvas/DownloadCompletedPopup/btnOk", "wait 1");
        Assert.True(Downloaded("Birds"));
        Assert.Equal("1,2,3,4,6", PlayerPrefs.GetString("PhotoBundleDownloadDataDetails"));
        string hash = PlayerPrefs.GetString("birds_pack_1_hash");
        Assert.True(File.Exists(Path.Combine(DataDir, "UnityCache", "birds_pack_1", hash, "__data")));
        AssertNoExceptions();

        Restart(online: false);
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1");
        Assert.True(Downloaded("Birds"));
        Assert.False(Downloaded("Toys"));
        AssertNoExceptions();
    }

    /// <summary>Starts the game again (the more-apps help of the second launch already seen), online or not.</summary>
    void Restart(bool online)
    {
        PlayerPrefs.SetInt("AppLaunchCountForHelp", 3);
        Environment.SetEnvironmentVariable("GAME_REMOTE", online ? Server.BaseUrl : null);
        Start();
    }

    public override void Dispose()
    {
        base.Dispose();
        Server.Dispose();
    }
}
