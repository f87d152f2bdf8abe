// J23 to J28 and J30: our story, our mission, more apps, report a translation error, share and rate,
// the help popups and screen scaling.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryAndAppsTests : GameTest
{
    const string Story = "UICanvas/OurStoryScreen/";
    const string Mission = "UICanvas/OurMissionPrefab/";
    const string Panel = "UICanvas/Setting_Panel/";
    const string Tabs = Panel + "SelectionDetailsPanel/";
    const string Settings = Tabs + "SettingScreen/Setting_Screen/";
    const string Report = "UICanvas/ReportTranslationerror/Panel/";
    /// <summary>
    /// Null unless Online ran; Dispose allows for that with the null-conditional call.
    /// </summary>
    ContentServer server;

    /// <summary>
    /// Tests call this before Start so the game picks up the GAME_REMOTE address; posts the server
    /// receives are appended to posts.log in DataDir, which Posts reads back.
    /// </summary>
    void Online()
    {
        server = new ContentServer(DataDir, Path.Combine(DataDir, "posts.log"));
        server.Start();
        Environment.SetEnvironmentVariable("GAME_REMOTE", server.BaseUrl);
    }

    public override void Dispose()
    {
        // The base cleanup runs first; the server is stopped afterwards only if one was started.
        base.Dispose();
        server?.Dispose();
    }

    /// <summary>
    /// Every path gets its own one-second wait, unlike a single Run with several taps, which lets
    /// later taps land while an earlier one is still animating.
    /// </summary>
    void Tap(params string[] paths) { foreach (string p in paths) Run("tap " + p, "wait 1"); }

    /// <summary>
    /// Only log lines from index from onward count; Single fails if the share produced no Intent
    /// text line or more than one, and the returned line is the shared text for the caller to
    /// check.
    /// </summary>
    string Shared(int from)
    {
        Assert.Contains(LogSince(from), l => l.StartsWith("[android] currentActivity.startActivity("));
        return LogSince(from).Single(l => l.StartsWith("[android] android.content.Intent.putExtra(android.intent.extra.TEXT"));
    }

    /// <summary>
    /// For page 2, for example, only Screen-2 and page-2 may be shown, and both Previous and Next
    /// must be interactable; on page 1 Previous is off, and on page 4 Next is off.
    /// </summary>
    void AssertPage(int page)
    {
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal(i == page, Shows(Story + "screenContainer/Screen-" + i));
            Assert.Equal(i == page, Shows(Story + "dotContainer/page-" + i));
        }
        Assert.Equal(page > 1, Game.Find(Story + "btnPrevious").GetComponent<Button>().interactable);
        Assert.Equal(page < 4, Game.Find(Story + "btnNext").GetComponent<Button>().interactable);
    }

    [Fact]
    public void J23_TheStoryPagesAndIsSharedThroughTheGate()
    {
        Start();
        Tap("UICanvas/MainScreen/WhyItsFree");
        AssertPage(1);
        // Opening the story must hide the badge on its main-screen button.
        Assert.False(Shows("UICanvas/MainScreen/WhyItsFree/Badge"));
        Tap(Story + "btnNext", Story + "btnNext");
        AssertPage(3);
        // Page 3 shows no scrollbar handle.
        Assert.False(Shows(Story + "screenContainer/Screen-3/Scrollbar/Sliding Area/Handle"));
        Tap(Story + "btnPrevious");
        AssertPage(2);
        Run("wait 5");
        Tap(Story + "btnShare");
        // The log index is taken after the share tap and before the gate, so Shared only sees what
        // passing the gate produced.
        int n = LogCount;
        PassGate();
        Assert.False(Shows("UICanvas/ParentSectionPopUp"));
        // Sharing the story sends an empty utm_source with the whyItsFree campaign.
        Assert.EndsWith("details?id=com.example.kidslearning&referrer=utm_source%3D%26utm_campaign%3DwhyItsFree)", Shared(n));
        Tap(Story + "btnClose");
        Assert.False(Shows("UICanvas/OurStoryScreen"));
        AssertNoExceptions();
    }

    [Fact]
    public void StoryPagesStopAtBothEndsAndIgnoreATapDuringASlide()
    {
        Start();
        // Previous on the first page does nothing and the story stays on page 1.
        Tap("UICanvas/MainScreen/WhyItsFree", Story + "btnPrevious");
        AssertPage(1);
        // Both taps go in before the single wait, so the second lands during the slide and is
        // dropped, leaving page 2 rather than 3.
        Run("tap " + Story + "btnNext", "tap " + Story + "btnNext", "wait 1");
        AssertPage(2);
        // Three Next taps from page 2 stop at 4, and three Previous taps from there stop at 1.
        Tap(Story + "btnNext", Story + "btnNext", Story + "btnNext");
        AssertPage(4);
        Tap(Story + "btnPrevious", Story + "btnPrevious", Story + "btnPrevious");
        AssertPage(1);
        AssertNoExceptions();
    }

    [Fact]
    public void J24_TheMissionShowsOncePerPlaceAndSharesThroughTheGate()
    {
        // On a first launch the mission screen covers the main screen and the title logo is
        // hidden.
        Start(closeFirstPopups: false);
        Assert.True(Shows(Mission));
        Assert.False(Shows("UICanvas/MainScreen/Title_Logo"));
        Tap(Mission + "Panel/AndroidShare/General");
        // Taken after the share tap, so only the gate and what follows it are searched.
        int n = LogCount;
        PassGate();
        Assert.Contains("utm_source%3DGeneral%26utm_campaign%3DourMission", Shared(n));
        n = LogCount;
        Tap(Mission + "Panel/btnClose");
        Assert.False(Shows(Mission));
        Assert.True(Shows("UICanvas/MainScreen/Title_Logo"));
        // Closing the mission from launch plays the logo intro sound on the main screen.
        Assert.Contains("[sound] one-shot LogoIntro on MainScreen", LogSince(n));

        // Closing the language popup and opening settings through the gate shows the mission a
        // second time, now from settings, with canvas sorting order 5.
        Tap("UICanvas/changeLanguageInitialHelpPopup(Clone)/Panel/btnOk", "UICanvas/MainScreen/btnSettings");
        PassGate();
        Run("wait 1");
        Assert.Equal(5, Game.Find(Mission).GetComponent<Canvas>().sortingOrder);
        n = LogCount;
        Tap(Mission + "Panel/AndroidShare/General");
        // This share passes no parent gate popup.
        Assert.False(Shows("UICanvas/ParentSectionPopUp"));
        Assert.Contains("utm_source%3DGeneral%26utm_campaign%3DourMission", Shared(n));
        Tap(Mission + "Panel/btnClose", Panel + "btnClose");
        // Closing the mission opened from settings plays no logo intro.
        Assert.DoesNotContain(LogSince(n), l => l.Contains("LogoIntro"));
        // Opening settings again does not bring the mission back, so it shows once at launch and
        // once in settings.
        Tap("UICanvas/MainScreen/btnSettings");
        PassGate();
        Run("wait 1");
        Assert.False(Shows(Mission));
        AssertNoExceptions();

        // A later launch skips the mission too.
        Start(closeFirstPopups: false);
        Assert.False(Shows(Mission));
    }

    [Fact]
    public void J25_AnAppShowsItsBannerAndOpensTheStore()
    {
        Start();
        Tap("UICanvas/MainScreen/MoreApps");
        PassGate();
        Tap(Tabs + "KidsGames/Games/MathKids");
        Assert.True(Shows(Tabs + "KidsGames/Banners/MathKids"));
        Assert.False(Shows(Tabs + "KidsGames/Banners/ABCKids"));
        Assert.True(Shows(Tabs + "KidsGames/Games/MathKids/Selected"));
        Assert.False(Shows(Tabs + "KidsGames/Games/ABCKids/Selected"));
        Assert.False(Shows(Tabs + "KidsGames/btnPlay"));
        int n = LogCount;
        Tap(Tabs + "KidsGames/btnDownload");
        // Searched from the start of the log, since the package lookup only has to happen some
        // time during the test, while the store URL must follow the download tap.
        Assert.Contains("[android] getPackageManager.getLaunchIntentForPackage(com.lannolin.math.kids.counting)", LogSince(0));
        Assert.Contains("[device] open URL market://details?id=com.lannolin.math.kids.counting&referrer=utm_source%3Dspotad%26utm_campaign%3Dkidmultiplication", LogSince(n));

        // Downloading the parents' app opens an in-game ad panel instead of any URL, and closing
        // it returns to the settings panel.
        Tap(Panel + "TabSelectionPanel/btn-ParentsGames", Tabs + "ParentsGames/Games/JPC");
        Assert.False(Shows(Tabs + "ParentsGames/GoogleCategory"));
        n = LogCount;
        Tap(Tabs + "ParentsGames/btnDownload");
        Assert.Equal("Made with love by Sample Studios", Game.Find("UICanvas/SpotAdsJPC_EN/Panel/txtGarroNex").GetComponent<Text>().text);
        Assert.DoesNotContain(LogSince(n), l => l.StartsWith("[device] open URL"));
        Tap("UICanvas/SpotAdsJPC_EN/Panel/btnClose");
        Assert.False(Shows("UICanvas/SpotAdsJPC_EN"));
        Assert.True(Shows(Panel));
        AssertNoExceptions();
    }

    string[] Posts()
    {
        string log = Path.Combine(DataDir, "posts.log");
        // Empty until the server has logged a post; each line is one post with its path first and
        // tab-separated fields after it.
        return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
    }

    [Fact]
    public void J26_TheReportIsPostedToTheFeedbackServer()
    {
        Online();
        Start();
        OpenThroughGate();
        Tap(Settings + "btnReport");
        // Input of only spaces keeps Send disabled with its text outline off, and tapping it sends
        // nothing.
        Game.Type(Report + "InputField", "   ");
        Run("wait 1");
        Assert.False(Game.Find(Report + "SendBtn").GetComponent<Button>().interactable);
        Assert.False(Game.Find(Report + "SendBtn/Text").GetComponent<Outline>().enabled);
        Tap(Report + "SendBtn", Report + "btnClose");
        Assert.False(Shows("UICanvas/ReportTranslationerror"));

        Tap(Settings + "btnReport");
        Run("type " + Report + "InputField Cow is spelled wrong", "wait 1");
        Assert.True(Game.Find(Report + "SendBtn/Text").GetComponent<Outline>().enabled);
        Run("tap " + Report + "SendBtn");
        // The toast canvas is enabled at once and hidden again after a one-second wait.
        Canvas toast = Game.Find("UICanvas/ToastMessage").GetComponent<Canvas>();
        Assert.True(toast.enabled);
        Assert.Equal("Thank you! Your report has been sent.", Game.Find("UICanvas/ToastMessage/Text").GetComponent<Text>().text);
        Run("wait 1");
        Assert.False(toast.enabled);
        Assert.False(Shows("UICanvas/ReportTranslationerror"));
        // Polls every 100 ms, at most 50 times, so up to 5 seconds, for the post to reach the log.
        for (int i = 0; i < 50 && Posts().Length == 0; i++) Thread.Sleep(100);
        string[] fields = Assert.Single(Posts()).Split('\t');
        Assert.Equal("/user_review/callarix/usercomments.php", fields[0]);
        Assert.Contains("Comment=Cow is spelled wrong", fields);
        Assert.Contains("language=English", fields);
        Assert.Contains("appname=Kids Learning Game", fields);
        Assert.Contains("AppVersion=1.0", fields);
        Assert.Contains("isPaying=0", fields);

        Tap(Settings + "btnReport");
        Run("type " + Report + "InputField Cat", "wait 1");
        // Offline, Send shows the connection error toast and closes the panel, and the log still
        // holds only the first post.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("tap " + Report + "SendBtn");
        Assert.Equal("Connection error. Please check your internet connection.", Game.Find("UICanvas/ToastMessage/Text").GetComponent<Text>().text);
        Run("wait 2");
        Assert.False(Shows("UICanvas/ReportTranslationerror"));
        Assert.Single(Posts());

        // Online but the feedback server is down: the failed post is not shown as sent.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // With the server stopped the post is refused while the device still reports a network.
        server.Stop();
        Tap(Settings + "btnReport");
        Run("type " + Report + "InputField Dog", "wait 1");
        Run("tap " + Report + "SendBtn");
        Text toastText = Game.Find("UICanvas/ToastMessage/Text").GetComponent<Text>();
        // The refused post ends in real time, which can span more frames than a fixed wait.
        for (int i = 0; i < 50 && toastText.text.StartsWith("Thank"); i++) Run("wait 0.1");
        Assert.Equal("Connection error. Please check your internet connection.", toastText.text);
        Run("wait 2");
        Assert.False(toast.enabled);
        AssertNoExceptions();
    }

    [Fact]
    public void J27_ShareButtonsShareOnlineAndRateUsOpensTheStore()
    {
        Online();
        Start();
        OpenThroughGate();
        // Offline the share button makes no Android calls; n is kept across the retry, so Shared
        // still finds only the online share.
        Application.internetReachability = NetworkReachability.NotReachable;
        int n = LogCount;
        Tap(Settings + "General");
        Assert.DoesNotContain(LogSince(n), l => l.StartsWith("[android]"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Tap(Settings + "General");
        Assert.Contains("utm_source%3DGeneral%26utm_campaign%3DsettingScreen", Shared(n));
        n = LogCount;
        Tap(Settings + "Rate-US-Button");
        Assert.Contains("[device] open URL market://details?id=com.example.kidslearning", LogSince(n));
        // Rating also stores 1 under IsRateUsHandShow in player prefs.
        Assert.Equal(1, PlayerPrefs.GetInt("IsRateUsHandShow"));
        n = LogCount;
        // The share in the WhyItsFree tab uses its own campaign.
        Tap(Panel + "TabSelectionPanel/btn-WhyItsFree", Tabs + "WhyItsFree/General");
        Assert.Contains("utm_source%3DGeneral%26utm_campaign%3DwhyItsFree", Shared(n));
        AssertNoExceptions();
    }

    [Fact]
    public void J28_HelpPopupsShowOnTheSecondAndFifthLaunchOnce()
    {
        // The second launch shows the More Apps help popup and disables the More Apps button until
        // the popup's mask is tapped.
        Start();
        Start();
        Assert.True(Shows("MoreAppsInitialHelpPopup"));
        Assert.False(Game.Find("UICanvas/MainScreen/MoreApps").GetComponent<Button>().interactable);
        Tap("UICanvas/MoreAppsInitialHelpPopup/Screen/maskContainer");
        Assert.False(Shows("MoreAppsInitialHelpPopup"));
        Assert.True(Game.Find("UICanvas/MainScreen/MoreApps").GetComponent<Button>().interactable);
        // The gate follows the mask tap and leads into the kids games tab.
        PassGate();
        Assert.True(Game.Find(Tabs + "KidsGames").GetComponent<Canvas>().enabled);
        AssertNoExceptions();
        // Launches 3 and 4 show neither help popup.
        Start();
        Start();
        Assert.False(Shows("MoreAppsInitialHelpPopup"));
        Assert.False(Shows("OurStoryInitialHelpPopup"));
        // The fifth launch shows the story help popup, and tapping its mask opens the story at
        // page 1; the sixth shows it no more.
        Start();
        Tap("UICanvas/OurStoryInitialHelpPopup/Screen/maskContainer");
        Assert.False(Shows("OurStoryInitialHelpPopup"));
        AssertPage(1);
        AssertNoExceptions();
        Start();
        Assert.False(Shows("OurStoryInitialHelpPopup"));
    }

    [Fact]
    public void NoHelpPopupWhenMoreAppsAreOffOrTheStoryWasRead()
    {
        Start();
        OpenThroughGate();
        // On launch 1 More Apps is switched off and the story is opened, which counts as read.
        Tap(Settings + "toggle_MoreApps", Panel + "btnClose", "UICanvas/MainScreen/WhyItsFree");
        for (int launch = 2; launch <= 5; launch++)
        {
            Start();
            Assert.False(Shows("MoreAppsInitialHelpPopup"));
            Assert.False(Shows("OurStoryInitialHelpPopup"));
            // On launch 2 the toggle is tapped again, after that launch's More Apps popup would
            // have shown, so launches 3 to 5 still stay clear and the story popup at 5 stays away
            // because the story was read.
            if (launch == 2)
            {
                OpenThroughGate();
                Tap(Settings + "toggle_MoreApps", Panel + "btnClose");
            }
        }
        AssertNoExceptions();
    }

    void AssertScale(Vector3 expected, string path)
    {
        Vector3 scale = Game.Find(path).transform.localScale;
        // The vectors need only agree within 0.001 in length; on failure the message gives the
        // path and the actual scale.
        Assert.True((expected - scale).magnitude < 0.001f, path + " " + scale);
    }

    [Fact]
    public void J30_ATallScreenTakesTheTallStoryAndScalesDown()
    {
        Environment.SetEnvironmentVariable("GAME_SCREEN", "1024x768");
        Start(closeFirstPopups: false);
        // For 1024x768, b = 1.3333 / 1.6, about 0.8333.
        float b = (1024f / 768f) / 1.6f;
        AssertScale(new Vector3(b, b, b), Mission + "Particles");
        AssertScale(new Vector3(b, b, b), Mission + "Particles/Stars");
        // The mission panel keeps scale 1 while its particles shrink by b.
        AssertScale(Vector3.one, Mission + "Panel");
        Assert.True((new Vector2(1136, 852) - Game.Find("UICanvas").GetComponent<CanvasScaler>().referenceResolution).magnitude < 0.01f);
        // Back and a two-second wait come before closing the language popup and opening the story.
        Run("back", "wait 2");
        Tap("UICanvas/changeLanguageInitialHelpPopup(Clone)/Panel/btnOk", "UICanvas/MainScreen/WhyItsFree");
        const string tall = "UICanvas/OurStoryScreenTallDevices/";
        // This screen size opens the tall story variant, whose container shrinks by b in x and y
        // but not in z.
        AssertScale(new Vector3(b, b, 1), tall + "screenContainer");
        AssertScale(new Vector3(0.8f, 0.8f, 1), tall + "btnNext");
        AssertNoExceptions();
    }

    [Fact]
    public void J30_AWideScreenTakesTheWideStoryAndInsetsIt()
    {
        Environment.SetEnvironmentVariable("GAME_SCREEN", "2340x1080");
        Start(closeFirstPopups: false);
        // At 2340x1080 the mission panel shrinks to 0.85 while the stars keep scale 1.
        AssertScale(new Vector3(0.85f, 0.85f, 1), Mission + "Panel");
        AssertScale(Vector3.one, Mission + "Particles/Stars");
        Assert.Equal(new Vector2(1334, 750), Game.Find("UICanvas").GetComponent<CanvasScaler>().referenceResolution);
        Run("back", "wait 2");
        Tap("UICanvas/changeLanguageInitialHelpPopup(Clone)/Panel/btnOk", "UICanvas/MainScreen/WhyItsFree");
        const string wide = "UICanvas/OurStoryScreenWideDevices/";
        RectTransform container = Game.Find(wide + "screenContainer").GetComponent<RectTransform>();
        // The wide story variant is inset 60 units from each side, and its Next button keeps scale
        // 1.
        Assert.Equal(60, container.offsetMin.x);
        Assert.Equal(-60, container.offsetMax.x);
        AssertScale(Vector3.one, wide + "btnNext");
        AssertNoExceptions();
    }
}
