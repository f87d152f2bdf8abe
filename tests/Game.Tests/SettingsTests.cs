// J3 to J8: the parent gate, the settings panel's tabs and switches, and the visible modes.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    const string Gate = "UICanvas/ParentSectionPopUp/";
    const string Panel = "UICanvas/Setting_Panel/";
    const string Settings = Panel + "SelectionDetailsPanel/SettingScreen/Setting_Screen/";
    const string Modes = "UICanvas/MainScreen/GameplayModes/";

    string TextOf(string path) { return Game.Find(path).GetComponent<Text>().text; }

    /// <summary>
    /// Taps each path in the given order, with a 1 s wait after each.
    /// </summary>
    void Tap(params string[] paths) { foreach (string p in paths) Run("tap " + p, "wait 1"); }

    static string Child(string name)
    {
        // Returns the Value attribute of the named element under Prefference in Child 1.xml, as a
        // string such as "1".
        return XMLParser.ParseXML("Child 1.xml", XMLParser.FileLocation.PersistantResource).Root.Element("Prefference").Element(name).Attribute("Value").Value;
    }

    bool TabOpen(string tab)
    {
        // Both the panel's Canvas and the tab button's Selectbtn must be on for the tab to count
        // as open.
        return Game.Find(Panel + "SelectionDetailsPanel/" + tab).GetComponent<Canvas>().enabled && Shows(Panel + "TabSelectionPanel/btn-" + tab + "/Selectbtn");
    }

    [Fact]
    public void J3_TheShownCodeOpensTheSettings()
    {
        Start();
        Run("tap UICanvas/MainScreen/btnSettings", "wait 1");
        int[] code = GateCode();
        Assert.Equal(4, code.Length);
        // The shown code must have four digits and none of them may be -1.
        Assert.DoesNotContain(-1, code);
        foreach (int d in code) Run("tap " + Gate + "btn_" + d);
        // The display joins the tapped digits; for example 1, 2, 3, 4 reads "1234".
        Assert.Equal(string.Concat(code), TextOf(Gate + "DisplayPassword"));
        Run("wait 1");
        Assert.False(Shows(Gate));
        // After the wait the gate has closed and settings opens on the SettingScreen tab.
        Assert.True(TabOpen("SettingScreen"));
        AssertNoExceptions();
    }

    [Fact]
    public void GateKeepsWrongCodesIgnoresAFifthDigitDeletesTheLastWordAndCloses()
    {
        Start();
        // Close dismisses the gate without a code.
        Tap("UICanvas/MainScreen/btnSettings", Gate + "btnClose");
        Assert.False(Shows(Gate));
        Run("tap UICanvas/MainScreen/btnSettings", "wait 1");
        int[] code = GateCode();
        // Differs from the right last digit and wraps at 10; for example 9 gives 0.
        int wrong = (code[3] + 1) % 10;
        foreach (int d in code.Take(3).Append(wrong)) Run("tap " + Gate + "btn_" + d);
        // A fifth digit after a wrong full code is ignored: the display keeps four digits and the
        // panel stays closed.
        Run("wait 1", "tap " + Gate + "btn_" + code[3], "wait 1");
        Assert.Equal(string.Concat(code.Take(3)) + wrong, TextOf(Gate + "DisplayPassword"));
        Assert.False(Shows(Panel));
        // Delete drops only the last digit, so the right fourth digit then opens settings.
        Run("tap " + Gate + "btnDelete");
        Assert.Equal(string.Concat(code.Take(3)), TextOf(Gate + "DisplayPassword"));
        Run("tap " + Gate + "btn_" + code[3], "wait 1");
        Assert.False(Shows(Gate));
        Assert.True(Shows(Panel));
        AssertNoExceptions();
    }

    [Fact]
    public void J4_TabsSwitchPanelsAndClearTheirBadges()
    {
        Start();
        // Entering through MoreApps opens the panel on the KidsGames tab.
        OpenThroughGate("UICanvas/MainScreen/MoreApps");
        Assert.True(TabOpen("KidsGames"));
        Assert.False(TabOpen("SettingScreen"));
        Assert.False(Shows(Panel + "TabSelectionPanel/btn-KidsGames/Badge"));
        // The main screen's MoreApps badge reads 1 here and is hidden once the ParentsGames tab
        // has been opened.
        Assert.Equal("1", TextOf("UICanvas/MainScreen/MoreApps/Badge/Text"));
        Tap(Panel + "TabSelectionPanel/btn-ParentsGames");
        Assert.True(TabOpen("ParentsGames"));
        Assert.False(TabOpen("KidsGames"));
        Assert.False(Shows(Panel + "TabSelectionPanel/btn-ParentsGames/Badge"));
        Assert.False(Shows("UICanvas/MainScreen/MoreApps/Badge"));
        Tap(Panel + "TabSelectionPanel/btn-WhyItsFree");
        Assert.True(TabOpen("WhyItsFree"));
        Assert.False(Shows("UICanvas/MainScreen/WhyItsFree/Badge"));
        Tap(Panel + "TabSelectionPanel/btn-SettingScreen");
        Assert.True(TabOpen("SettingScreen"));
        Assert.False(TabOpen("WhyItsFree"));
        Tap(Panel + "btnClose");
        Assert.False(Shows(Panel));
        AssertNoExceptions();
    }

    [Fact]
    public void J5_MusicAndSoundSwitchesAreSavedForTheChildAndSurviveARestart()
    {
        Start();
        OpenThroughGate();
        // The menu music source lives on the BackgroundMusicController object.
        AudioSource music = Game.Find("BackgroundMusicController").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        int n = LogCount;
        Tap(Settings + "toggle_Music");
        Assert.False(music.isPlaying);
        Assert.Contains("[sound] stop MenuBg on BackgroundMusicController", LogSince(n));
        Tap(Settings + "toggle_Music");
        Assert.True(music.isPlaying);
        Tap(Settings + "toggle_Music");
        // After three taps (off, on, off), isMusicEnabled reads "1".
        Assert.Equal("1", Child("isMusicEnabled"));

        // The sound switch asks through DisableMusicNotes. No keeps the toggle on and saves "0";
        // Yes turns it off and saves "1".
        Tap(Settings + "toggle_Sound", "UICanvas/DisableMusicNotes/btnNo");
        Assert.False(Shows("UICanvas/DisableMusicNotes"));
        Assert.True(Game.Find(Settings + "toggle_Sound").GetComponent<Toggle>().isOn);
        Assert.Equal("0", Child("isSoundEnabled"));
        Tap(Settings + "toggle_Sound", "UICanvas/DisableMusicNotes/btnYes");
        Assert.False(Game.Find(Settings + "toggle_Sound").GetComponent<Toggle>().isOn);
        Assert.Equal("1", Child("isSoundEnabled"));
        n = LogCount;
        // With sound off, picking a level and closing the panel logs no sound lines.
        Tap(Settings + "levelOption/Option_3", Panel + "btnClose");
        Assert.DoesNotContain(LogSince(n), l => l.StartsWith("[sound]"));
        AssertNoExceptions();

        // After the restart, 3 s pass with no menu music; LogSince(0) checks every logged line.
        Start();
        Run("wait 3");
        Assert.False(Game.Find("BackgroundMusicController").GetComponent<AudioSource>().isPlaying);
        Assert.DoesNotContain(LogSince(0), l => l.StartsWith("[sound] play MenuBg") || l.StartsWith("[sound] one-shot"));
    }

    [Fact]
    public void J6_OtherSwitchesAreSavedWhereTheCodeKeepsThem()
    {
        Start();
        OpenThroughGate();
        // Each of the five switches is tapped once. CharacterIntro is checked in PlayerPrefs,
        // where it reads 0, with 1 as the default if the key is missing.
        Tap(Settings + "toggle_MoreApps", Settings + "toggle_ShowCategory", Settings + "toggle_IsShowNextButton",
            Settings + "toggle_CharacterIntro", Settings + "toggle_FireworkVibration");
        Assert.False(Shows("UICanvas/MainScreen/MoreApps"));
        Assert.Equal("1", Child("isMoreApps"));
        Assert.Equal("1", Child("isShowCategoryPopup"));
        Assert.Equal("1", Child("isShowNextButton"));
        Assert.Equal("1", Child("isFireworkVibration"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsShowCharIntroOnLaunch", 1));
        // Tapping MoreApps again brings its button back to the main screen.
        Tap(Settings + "toggle_MoreApps");
        Assert.True(Shows("UICanvas/MainScreen/MoreApps"));
        AssertNoExceptions();
    }

    [Fact]
    public void J7_RepetitionLevelAndBalloonSpeedAreSavedForTheChild()
    {
        Start();
        OpenThroughGate();
        // Level Option_3 saves "3" and speed Option_1 saves "1". Only the chosen options show
        // Selected.
        Tap(Settings + "levelOption/Option_3", Settings + "SpeedOption/Option_1");
        Assert.Equal("3", Child("RepeatationNumber"));
        Assert.Equal("1", Child("BalloonModeSpeed"));
        Assert.True(Shows(Settings + "levelOption/Option_3/Selected"));
        Assert.False(Shows(Settings + "levelOption/Option_2/Selected"));
        Assert.True(Shows(Settings + "levelOption/Option_2/Deselected"));
        Assert.True(Shows(Settings + "SpeedOption/Option_1/Selected"));
        Assert.False(Shows(Settings + "SpeedOption/Option_2/Selected"));
        // The same speed comes back as an int for the current child.
        Assert.Equal(1, Singleton<MultiUserController>.Instance.GetCurrentChildValueInt("BalloonModeSpeed"));
        AssertNoExceptions();
    }

    [Fact]
    public void J8_ASwitchedOffModeLeavesTheMainScreen()
    {
        Start();
        OpenThroughGate();
        // With piano off, the two modes in the row below sit mirrored at x -142 and 142.
        Tap(Settings + "btnVisibleMode", "UICanvas/VisibleMode/mainContainer/PianoMode");
        Assert.False(Shows(Modes + "PianoMode"));
        Assert.Equal(new Vector2(-142, 84), Game.Find(Modes + "BalloonMode").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector2(142, 84), Game.Find(Modes + "FireWorkMode").GetComponent<RectTransform>().anchoredPosition);
        // isPianoMode reads "1" after piano is turned off.
        Assert.Equal("1", Child("isPianoMode"));
        Tap("UICanvas/VisibleMode/btnClose");
        Assert.False(Shows("UICanvas/VisibleMode"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheLastVisibleModeStaysOn()
    {
        Start();
        OpenThroughGate();
        const string List = "UICanvas/VisibleMode/mainContainer/";
        // Turns off four of the five modes, leaving PhoneMode, whose toggle then becomes
        // non-interactable.
        Tap(Settings + "btnVisibleMode", List + "BalloonMode", List + "PianoMode", List + "FireWorkMode", List + "PictureMode");
        Assert.False(Game.Find(List + "PhoneMode").GetComponent<Toggle>().interactable);
        Tap(List + "PhoneMode");
        // Tapping PhoneMode anyway leaves it on; its saved value reads "0".
        Assert.True(Game.Find(List + "PhoneMode").GetComponent<Toggle>().isOn);
        Assert.Equal("0", Child("isPhoneMode"));
        Assert.True(Shows(Modes + "PhoneMode"));
        // The lone remaining mode sits at the centre, anchored at zero.
        Assert.Equal(Vector2.zero, Game.Find(Modes + "PhoneMode").GetComponent<RectTransform>().anchoredPosition);
        Tap("UICanvas/VisibleMode/btnClose", Settings + "btnVisibleMode");
        // The lock still holds after reopening; turning piano back on unlocks PhoneMode.
        Assert.False(Game.Find(List + "PhoneMode").GetComponent<Toggle>().interactable);
        Tap(List + "PianoMode");
        Assert.True(Game.Find(List + "PhoneMode").GetComponent<Toggle>().interactable);
        Assert.True(Shows(Modes + "PianoMode"));
        AssertNoExceptions();
    }
}
