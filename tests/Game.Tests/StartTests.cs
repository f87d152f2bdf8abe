// J1 (start) and J2 (back key on the main screen).
using System.IO;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartCreatesChildOneAndShowsTheMainScreen()
    {
        // Passing closeFirstPopups: false leaves the first-launch popups open, so the language
        // help popup can still be seen below.
        Start(closeFirstPopups: false);
        string screen = Screen();
        foreach (string mode in new[] { "BalloonMode", "PianoMode", "FireWorkMode", "PictureMode", "PhoneMode" })
        {
            // Each mode must appear in the Screen() text right after six spaces; a bare substring
            // match anywhere would not meet this check.
            Assert.Contains("      " + mode, screen);
        }
        Assert.True(Shows("changeLanguageInitialHelpPopup(Clone)"));
        XDocument users = XMLParser.ParseXML("UserData.xml", XMLParser.FileLocation.PersistantResource);
        Assert.Equal("Child 1", users.Root.Element("StudentName").Attribute("Name").Value);
        XDocument child = XMLParser.ParseXML("Child 1.xml", XMLParser.FileLocation.PersistantResource);
        Assert.Equal("0", child.Root.Element("Prefference").Element("isSoundEnabled").Attribute("Value").Value);
        // The raw categories file must not contain the preference element, which lives only in the
        // child's own file checked above, yet it must still parse with a Category element.
        Assert.DoesNotContain("Prefference", File.ReadAllText(Path.Combine(DataDir, "Child 1_Categaries.xml")));
        Assert.NotNull(XMLParser.ParseXML("Child 1_Categaries.xml", XMLParser.FileLocation.PersistantResource).Root.Element("Category"));
        // Both asset bundles must be loaded by the first start, since a clip is fetched from each
        // by name.
        Assert.NotNull(AssetBundleManager.Instance.downloadedBundle.LoadAsset<AudioClip>("apple"));
        Assert.NotNull(AssetBundleManager.Instance.ObjectVoices.LoadAsset<AudioClip>("apple_Voice"));
        AssertNoExceptions();
    }

    [Fact]
    public void SecondStartReadsTheSavedFilesAndCountsTheLaunch()
    {
        Start();
        Game.Quit();
        // The file is captured after Quit, so the second start must leave it byte for byte
        // unchanged, which shows it reads the saved data rather than writing new defaults.
        string userData = File.ReadAllText(Path.Combine(DataDir, "UserData.xml"));
        Start(closeFirstPopups: false);
        Assert.Equal(userData, File.ReadAllText(Path.Combine(DataDir, "UserData.xml")));
        // Two starts in this test give a launch count of 2.
        Assert.Equal(2, IntialHelpController.Instance.LaunchCountForInitalHelp);
        Assert.False(Shows("changeLanguageInitialHelpPopup(Clone)"));
        Assert.False(Shows("OurMissionPrefab"));
        Assert.True(Shows("UICanvas/MainScreen/Title_Logo"));
    }

    [Fact]
    public void BackOnTheMainScreenClosesNothing()
    {
        Start();
        // Each back press gets its own wait; after both, the main screen is still open with its
        // modes visible.
        Run("back", "wait 1", "back", "wait 1");
        Assert.True(Shows("UICanvas/MainScreen/GameplayModes/PianoMode"));
        AssertNoExceptions();
    }
}
