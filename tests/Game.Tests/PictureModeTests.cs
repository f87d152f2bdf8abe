// J14 (picture mode with the category popup) and J15 (customize categories), with the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine.UI;
using Xunit;

public class PictureModeTests : GameTest
{
    /// <summary>
    /// Path prefixes that are joined with a child name. Cats points at rows of the category popup,
    /// Sub at the customize subcategory panel, and Pic at the spawned picture mode instance.
    /// </summary>
    const string Cats = "UICanvas/Select Category/Panel/Categories/";
    const string Sub = "UICanvas/Customize_SubCategory/Panel/";
    const string Pic = "UICanvas/GamePlay/PictureMode(Clone)/";
    /// <summary>
    /// Sprite names the Common Words category is expected to show. J14 checks every picture against
    /// this list, and J15 reads the saved item flags for these six names.
    /// </summary>
    static readonly string[] CommonWords = { "ball", "cup", "chair", "book", "pen", "bag" };

    /// <summary>
    /// Starts a fresh game and taps the picture mode button. The test fails here unless the
    /// category popup is then shown.
    /// </summary>
    void OpenCategoryPopup()
    {
        Start();
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1");
        Assert.True(Shows("Select Category"));
    }

    /// <summary>
    /// Adds only the check that the settings panel is up after OpenThroughGate.
    /// </summary>
    void OpenSettings()
    {
        OpenThroughGate();
        Assert.True(Shows("Setting_Panel"));
    }

    /// <summary>The child's saved categories file: Name to isOn (categories) or IsObjectShow (items).</summary>
    static Dictionary<string, string> Saved(string element, string attribute)
    {
        // Parsed on every call, so each assert reads the file as it is after the preceding taps.
        XDocument doc = XMLParser.ParseXML("Child 1_Categaries.xml", XMLParser.FileLocation.PersistantResource, true);
        // Each element with the given tag anywhere under the root is keyed by its Name attribute.
        // ToDictionary throws if two elements share a Name, and a missing Name or attribute throws
        // a null reference.
        return doc.Root.Descendants(element).ToDictionary(e => e.Attribute("Name").Value, e => e.Attribute(attribute).Value);
    }

    /// <summary>
    /// A popup category counts as on when its Toogle_true child is shown.
    /// </summary>
    bool On(string category) { return Shows(Cats + category + "/Toogle_true"); }

    /// <summary>Plays on until the given number of pictures were shown; each is (name text, sprite, TV mask seen before it).</summary>
    List<(string name, string sprite, bool afterTv)> WatchPictures(int count)
    {
        var shown = new List<(string, string, bool)>();
        // Holds the name from the previous poll, so a picture is recorded once, when the text
        // changes.
        string last = null;
        // Collects whether the TV mask was seen at any poll since the last recorded picture. It is
        // reset after each record, so afterTv means the mask appeared before that picture.
        bool mask = false;
        // Polls in 0.1 s steps, up to 3000 polls, and stops once count pictures are in. Callers
        // assert the count, so a stall shows as a short list.
        for (int i = 0; i < 3000 && shown.Count < count; i++)
        {
            Run("wait 0.1");
            mask |= Shows(Pic + "Animation_Mask");
            string name = Game.Find(Pic + "ItemName").GetComponent<Text>().text;
            // Blank names are skipped, and a repeated name is one picture. Polls "Ball", "Ball",
            // "Cup" record Ball then Cup, but "Ball", "", "Ball" records Ball twice, because last
            // becomes empty in between.
            if (name.Length > 0 && name != last)
            {
                shown.Add((name, Game.Find(Pic + "PictureImg").GetComponent<Image>().sprite.name, mask));
                mask = false;
            }
            last = name;
        }
        return shown;
    }

    [Fact]
    public void J14_PicturesOfEnabledDownloadedCategoriesPlayWithoutRepeatsAfterTheTvTransition()
    {
        OpenCategoryPopup();
        // These three taps leave Common Words as the only category on, so every picture should be
        // one of CommonWords.
        Run("tap " + Cats + "Domestic Animals", "tap " + Cats + "Fruits", "tap " + Cats + "Vegetables");
        // Log position taken before Play, so LogSince sees only this round's sounds.
        int log = LogCount;
        Run("tap UICanvas/Select Category/Panel/btnPlay", "wait 2");
        Assert.False(Shows("Select Category"));
        var pictures = WatchPictures(8);
        Assert.Equal(8, pictures.Count);
        Assert.All(pictures, p => Assert.Contains(p.sprite, CommonWords));
        // The first six pictures are all different: none of the six words repeats before the set
        // is used up.
        Assert.Equal(6, pictures.Take(6).Select(p => p.sprite).Distinct().Count());
        // The caption is the sprite name with its first letter upper-cased; for example "ball"
        // must read "Ball".
        Assert.All(pictures, p => Assert.Equal(char.ToUpper(p.sprite[0]) + p.sprite.Substring(1), p.name));
        // The first picture is exempt; the mask is required only before each later picture.
        Assert.All(pictures.Skip(1), p => Assert.True(p.afterTv));
        string[] lines = LogSince(log);
        // The third space-separated word of each one-shot line is the clip name. Only clips that
        // are common words are kept, so TvSignal and Lion_in drop out.
        var clips = lines.Where(l => l.StartsWith("[sound] one-shot ")).Select(l => l.Split(' ')[2]).Where(c => CommonWords.Contains(c)).ToList();
        // The first seven clips must match the first seven pictures in order; the eighth picture's
        // clip is not required.
        Assert.Equal(pictures.Take(7).Select(p => p.sprite), clips.Take(7));
        Assert.Contains("[sound] one-shot TvSignal on GamePlaySounds", lines);
        Assert.True(lines.Count(l => l == "[sound] one-shot Lion_in on LeftSideObject") >= 2);
        AssertNoExceptions();
    }

    [Fact]
    public void J15_CustomizedItemsAreSavedAndPictureModeShowsOnlyThem()
    {
        Start();
        OpenSettings();
        Run("tap UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/btnCustomize", "wait 1");
        Run("tap UICanvas/Customize Category/Panel/Categories/Common Words", "wait 1");
        // Opening Common Words selects its tab and enables its details canvas. The next line
        // checks that the Objects tab is neither selected nor enabled.
        Assert.True(Shows(Sub + "TabSelectionPanel/Common/Selectbtn") && Game.Find(Sub + "SelectionDetailsPanel/Common").GetComponent<UnityEngine.Canvas>().enabled);
        Assert.False(Shows(Sub + "TabSelectionPanel/Objects/Selectbtn") || Game.Find(Sub + "SelectionDetailsPanel/Objects").GetComponent<UnityEngine.Canvas>().enabled);
        // Turns ball and cup off in the Common list.
        Run("tap " + Sub + "SelectionDetailsPanel/Common/Container/ball", "tap " + Sub + "SelectionDetailsPanel/Common/Container/cup");
        Run("tap " + Sub + "TabSelectionPanel/Objects", "wait 1", "tap " + Sub + "SelectAll");
        Run("tap " + Sub + "btnClose", "wait 1");
        var items = Saved("Element", "IsObjectShow");
        // Of the six words, only chair ends with IsObjectShow "true". items[i] throws if any word
        // lacks a saved element.
        Assert.Equal(new[] { "chair" }, CommonWords.Where(i => items[i] == "true"));
        Run("tap UICanvas/Customize Category/Panel/btnClose", "wait 1", "tap UICanvas/Setting_Panel/btnClose", "wait 1");
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 1");
        // The same three taps as in J14 leave only Common Words on.
        Run("tap " + Cats + "Domestic Animals", "tap " + Cats + "Fruits", "tap " + Cats + "Vegetables");
        Run("tap UICanvas/Select Category/Panel/btnPlay", "wait 2");
        // With one item left to show, three pictures in a row are all chair.
        Assert.All(WatchPictures(3), p => Assert.Equal("chair", p.sprite));
        AssertNoExceptions();
    }

    [Fact]
    public void TheLastCategoryStaysOnAndSelectAllTurnsEveryDownloadedCategoryOn()
    {
        OpenCategoryPopup();
        // Wild Animals shows a Download button and is off, so it is not a playable choice.
        Assert.True(Shows(Cats + "Wild Animals/Download"));
        Assert.False(On("Wild Animals"));
        // Each downloaded category is tapped off in turn, but the last one still on ignores its
        // tap, so Vegetables stays on.
        foreach (string c in new[] { "Common Words", "Domestic Animals", "Fruits", "Vegetables" }) Run("tap " + Cats + c);
        Assert.True(On("Vegetables"));
        Assert.False(On("Common Words") || On("Domestic Animals") || On("Fruits"));
        // With some categories off, Select All shows its off state.
        Assert.True(Shows("Select Category/Panel/SelectAll/SelectAllToggle_Off"));
        var saved = Saved("Category", "isOn");
        Assert.Equal(("false", "true"), (saved["txt_Fruits"], saved["txt_Vegetables"]));

        // Select All with any category off turns every downloaded category on and saves that.
        Run("tap UICanvas/Select Category/Panel/SelectAll");
        Assert.True(On("Common Words") && On("Domestic Animals") && On("Fruits") && On("Vegetables"));
        Assert.True(Shows("Select Category/Panel/SelectAll/SelectAllToggle_On"));
        Assert.Equal("true", Saved("Category", "isOn")["txt_Fruits"]);

        // A second Select All, with all on, leaves only Common Words on, so the selection never
        // becomes empty.
        Run("tap UICanvas/Select Category/Panel/SelectAll");
        Assert.True(On("Common Words"));
        Assert.False(On("Domestic Animals") || On("Fruits") || On("Vegetables"));
        saved = Saved("Category", "isOn");
        // Wild Animals' saved flag is "true" at this point, even though its row offered only a
        // download.
        Assert.Equal(("true", "false", "true"), (saved["txt_common_words"], saved["txt_Vegetables"], saved["txt_Wild_Animals"]));

        Run("tap UICanvas/Select Category/Panel/btnClose", "wait 1");
        Assert.False(Shows("Select Category"));
        AssertNoExceptions();
    }

    [Fact]
    public void CustomizeKeepsTheLastItemOnAndSelectAllSwitchesTheTab()
    {
        Start();
        OpenSettings();
        Run("tap UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/btnCustomize", "wait 1");
        // Birds has no row in the customize list.
        Assert.False(Shows("Customize Category/Panel/Categories/Birds"));
        Run("tap UICanvas/Customize Category/Panel/Categories/Fruits", "wait 1");
        Assert.Equal("Fruits", Game.Find(Sub + "Title").GetComponent<Text>().text);
        // Fruits opens without the tab bar that Common Words has in J15.
        Assert.False(Shows(Sub + "TabSelectionPanel"));
        string list = Sub + "SelectionDetailsPanel/Fruits/Container/";
        // Reads each item's Toggle state directly.
        Func<string, bool> on = item => Game.Find(list + item).GetComponent<Toggle>().isOn;
        // Apple and banana go off; mango, the last item on, ignores its tap.
        Run("tap " + list + "apple", "tap " + list + "banana", "tap " + list + "mango");
        Assert.True(on("mango") && !on("apple") && !on("banana"));
        Assert.True(Shows(Sub + "SelectAll/SelectAllToggle_Off"));

        // The first tap turns all three items on. The second keeps only the first item, apple.
        Run("tap " + Sub + "SelectAll");
        Assert.True(on("apple") && on("banana") && on("mango"));
        Run("tap " + Sub + "SelectAll");
        Assert.True(on("apple") && !on("banana") && !on("mango"));

        // Back closes the subcategory panel, and the saved file then matches the toggles.
        Run("back", "wait 1");
        Assert.False(Shows("Customize_SubCategory"));
        var items = Saved("Element", "IsObjectShow");
        Assert.Equal(("true", "false", "false"), (items["apple"], items["banana"], items["mango"]));
        AssertNoExceptions();
    }

    [Fact]
    public void WithThePopupOffPictureModeStartsDirectly()
    {
        Start();
        OpenSettings();
        // Switching off ShowCategory makes the picture mode button skip the popup. The 3 s wait
        // gives picture mode time to spawn.
        Run("tap UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/toggle_ShowCategory", "tap UICanvas/Setting_Panel/btnClose", "wait 1");
        Run("tap UICanvas/MainScreen/GameplayModes/PictureMode", "wait 3");
        Assert.False(Shows("Select Category"));
        Assert.True(Shows(Pic + "PictureImg"));
        AssertNoExceptions();
    }
}
