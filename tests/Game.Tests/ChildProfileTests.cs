// J9 (child profiles in the settings) and J10 (switching the child from the main screen), and the rules they rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the child profile screens in the settings and the child dropdown on the main screen by
/// taps, then checks both the UI and what the game wrote to the fresh data folder: the XML files
/// and PlayerPrefs.
/// </summary>
public class ChildProfileTests : GameTest
{
    const string Settings = "UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/";
    const string Users = "UICanvas/AddEditUser/";
    /// <summary>
    /// The option rows live under the add/edit user screen, so List is built on Users.
    /// </summary>
    const string List = Users + "OptionSelection/";
    const string Popup = "UICanvas/MainScreen/UserPopup/";
    const string Modes = "UICanvas/MainScreen/GameplayModes/";

    /// <summary>
    /// Each tap is followed by one second of game time, so the UI has settled before the next tap
    /// or assertion.
    /// </summary>
    void Tap(params string[] paths) { foreach (string p in paths) Run("tap " + p, "wait 1"); }

    string TextOf(string path) { return Game.Find(path).GetComponent<Text>().text; }

    bool IsOn(string path) { return Game.Find(path).GetComponent<Toggle>().isOn; }

    /// <summary>
    /// Looks in DataDir, which the base constructor hands to the game through GAME_DATA_DIR, so
    /// only files written by this test's game count.
    /// </summary>
    bool Saved(string file) { return File.Exists(Path.Combine(DataDir, file)); }

    /// <summary>The children in UserData.xml, the active one marked with *.</summary>
    static string[] Children()
    {
        // Names come back in file order, with * added only when IsActive is exactly "true". For
        // example {"Child 1", "Tom", "Ann*"} means Ann is active. An element missing either
        // attribute makes .Value throw.
        return XMLParser.ParseXML("UserData.xml", XMLParser.FileLocation.PersistantResource).Root.Elements("StudentName")
            .Select(e => e.Attribute("Name").Value + (e.Attribute("IsActive").Value == "true" ? "*" : "")).ToArray();
    }

    static string Value(string child, string name)
    {
        // Reads a setting from the child's own file rather than from the UI, so the assertion
        // proves the value was saved for that child.
        return XMLParser.ParseXML(child + ".xml", XMLParser.FileLocation.PersistantResource).Root.Element("Prefference").Element(name).Attribute("Value").Value;
    }

    void OpenProfiles()
    {
        // Start comes first: it quits any running game and starts a new one.
        Start();
        OpenThroughGate();
        Tap(Settings + "btnAddChild");
    }

    void Add(string typed)
    {
        // Each of the three steps waits one second through Tap; Run adds no wait after typing.
        Tap(Users + "Addbtn");
        Run("type UICanvas/AddUserDetails/InputField " + typed);
        Tap("UICanvas/AddUserDetails/btnAdd");
    }

    [Fact]
    public void J9_ChildrenAreAddedPickedRenamedAndDeleted()
    {
        OpenProfiles();
        Add("Tom");
        Add("Ann");
        Assert.False(Shows("UICanvas/AddUserDetails"));
        // "Child 1" exists from the first start, and the child added last becomes the active one.
        Assert.Equal(new[] { "Child 1", "Tom", "Ann*" }, Children());
        // Each child owns two files, name.xml and name_Categaries.xml.
        Assert.True(Saved("Tom.xml") && Saved("Tom_Categaries.xml") && Saved("Ann.xml") && Saved("Ann_Categaries.xml"));
        Assert.True(IsOn(List + "Ann/Toggle"));
        Assert.False(IsOn(List + "Tom/Toggle") || IsOn(List + "Child 1/Toggle"));
        Assert.Equal("( Ann )", TextOf(Settings + "btnAddChild/txt_UserName"));
        Assert.False(Shows(Settings + "btnAddChild/Txt-ADD"));

        // The music source is taken before toggling, so the same object can be checked after
        // switching children.
        AudioSource music = Game.Find("BackgroundMusicController").GetComponent<AudioSource>();
        // The profile list is closed so the music toggle can be used for Ann, then the list is
        // opened again.
        Tap(Users + "btnClose", Settings + "toggle_Music", Settings + "btnAddChild");
        Assert.Equal("1", Value("Ann", "isMusicEnabled"));
        Assert.False(music.isPlaying);
        // Picking Tom loads Tom's own settings: music is on and playing again although it was
        // turned off for Ann.
        Tap(List + "Tom/Toggle");
        Assert.Equal(new[] { "Child 1", "Tom*", "Ann" }, Children());
        Assert.False(IsOn(List + "Ann/Toggle"));
        Assert.True(IsOn(Settings + "toggle_Music"));
        Assert.True(music.isPlaying);
        Assert.Equal("( Tom )", TextOf(Settings + "btnAddChild/txt_UserName"));
        // Tapping the toggle of the child who is already active leaves it on and changes nothing
        // in the file.
        Tap(List + "Tom/Toggle");
        Assert.True(IsOn(List + "Tom/Toggle"));
        Assert.Equal(new[] { "Child 1", "Tom*", "Ann" }, Children());

        Tap(List + "Tom/btn_EditStudentName");
        Assert.Equal("Tom", Game.Find("UICanvas/EditUserDetails/InputField").GetComponent<InputField>().text);
        // The edit field already holds "Tom" (checked just above), so typing "my" gives "Tommy".
        Run("type UICanvas/EditUserDetails/InputField my");
        Tap("UICanvas/EditUserDetails/btnAdd");
        Assert.False(Shows("UICanvas/EditUserDetails"));
        Assert.Equal(new[] { "Child 1", "Tommy*", "Ann" }, Children());
        Assert.True(Saved("Tommy.xml"));
        // A rename moves both files. Tom_Categaries.xml is gone, as well as Tom.xml.
        Assert.False(Saved("Tom.xml") || Saved("Tom_Categaries.xml"));
        Assert.Equal("Tommy", TextOf(List + "Tommy/Text"));
        Assert.Equal("( Tommy )", TextOf(Settings + "btnAddChild/txt_UserName"));

        // Deleting asks first, naming the child in the message.
        Tap(List + "Tommy/btn_DeleteStudent");
        Assert.Equal("Do you want to delete Tommy profile?", TextOf("UICanvas/DeleteUserFromGame/ObjText"));
        Tap("UICanvas/DeleteUserFromGame/btnYes");
        Assert.False(Shows("UICanvas/DeleteUserFromGame"));
        Assert.False(Shows(List + "Tommy"));
        Assert.False(Saved("Tommy.xml") || Saved("Tommy_Categaries.xml"));
        // Deleting the active child makes "Child 1", the first one left, active. Both the file and
        // the CurrentActiveChild pref follow.
        Assert.Equal(new[] { "Child 1*", "Ann" }, Children());
        Assert.True(IsOn(List + "Child 1/Toggle"));
        Assert.Equal("Child 1", PlayerPrefs.GetString("CurrentActiveChild"));
        AssertNoExceptions();
    }

    [Fact]
    public void J10_TheMainScreenListSwitchesTheChildAfterTheGate()
    {
        OpenProfiles();
        Add("Tom");
        // Piano mode is hidden through the visible-mode screen while Tom is active. All the
        // settings screens are then closed to reach the main screen.
        Tap(Users + "btnClose", Settings + "btnVisibleMode", "UICanvas/VisibleMode/mainContainer/PianoMode", "UICanvas/VisibleMode/btnClose", "UICanvas/Setting_Panel/btnClose");
        Assert.False(Shows(Modes + "PianoMode"));
        Dropdown list = Game.Find(Popup + "Dropdown").GetComponent<Dropdown>();
        // The dropdown lists the active child first, so Tom comes before Child 1.
        Assert.Equal(new[] { "Tom", "Child 1" }, list.options.Select(o => o.text));

        Tap(Popup + "Dropdown");
        Assert.True(Shows(Popup + "Img-BlackBG"));
        // Option 1 is Child 1. Selecting it closes the dark backdrop and opens the parent gate.
        Run("select " + Popup + "Dropdown 1", "wait 1");
        Assert.False(Shows(Popup + "Img-BlackBG"));
        // Closing the gate instead of passing it leaves Tom active.
        Tap("UICanvas/ParentSectionPopUp/btnClose");
        Assert.Equal(new[] { "Child 1", "Tom*" }, Children());

        Tap(Popup + "Dropdown");
        Run("select " + Popup + "Dropdown 1", "wait 1");
        // This time the gate is passed, so the switch goes through.
        PassGate();
        Assert.False(Shows("UICanvas/ParentSectionPopUp"));
        Assert.Equal(new[] { "Child 1*", "Tom" }, Children());
        // Piano mode shows again because Child 1's settings never hid it. The dropdown is
        // reordered with the new active child first.
        Assert.True(Shows(Modes + "PianoMode"));
        Assert.Equal(new[] { "Child 1", "Tom" }, list.options.Select(o => o.text));
        Assert.Equal("Child 1", TextOf(Popup + "Dropdown/Label"));
        AssertNoExceptions();
    }

    [Fact]
    public void NamesKeepLettersDigitsAndSpacesAndTakenNamesAreRefusedInAnyCase()
    {
        OpenProfiles();
        Tap(Users + "Addbtn");
        const string Field = "UICanvas/AddUserDetails/InputField";
        Button add = Game.Find("UICanvas/AddUserDetails/btnAdd").GetComponent<Button>();
        // "cHILD 1" matches the existing "Child 1" except for case and is refused. The warning
        // shows after half a second and is gone a second later, and the field is cleared.
        Run("type " + Field + " cHILD 1", "tap UICanvas/AddUserDetails/btnAdd", "wait 0.5");
        Assert.True(Shows("UICanvas/AddUserDetails/AlreadyAddText"));
        Run("wait 1");
        Assert.False(Shows("UICanvas/AddUserDetails/AlreadyAddText"));
        Assert.Equal(string.Empty, Game.Find(Field).GetComponent<InputField>().text);
        Assert.Equal(new[] { "Child 1*" }, Children());

        // Both characters are filtered out, so the field stays empty and the add button stays
        // disabled.
        Run("type " + Field + " -_");
        Assert.Equal(string.Empty, Game.Find(Field).GetComponent<InputField>().text);
        Assert.False(add.interactable);
        // Traced: "Mé-ry_2 B!" loses é, -, _ and !, giving "Mry2 B". The non-empty field enables
        // the add button.
        Run("type " + Field + " Mé-ry_2 B!");
        Assert.Equal("Mry2 B", Game.Find(Field).GetComponent<InputField>().text);
        Assert.True(add.interactable);
        Tap("UICanvas/AddUserDetails/btnAdd");
        Assert.Equal(new[] { "Child 1", "Mry2 B*" }, Children());

        Tap(List + "Child 1/btn_EditStudentName");
        // Renaming Child 1 to a case variant of the other child's name is refused with the same
        // warning. Both names and Child 1's file stay as they were.
        Run("type UICanvas/EditUserDetails/InputField !", "tap UICanvas/EditUserDetails/btnAdd", "wait 1.5");
        Run("type UICanvas/EditUserDetails/InputField mRY2 b", "tap UICanvas/EditUserDetails/btnAdd", "wait 0.5");
        Assert.True(Shows("UICanvas/EditUserDetails/AlreadyAddText"));
        Assert.Equal(new[] { "Child 1", "Mry2 B*" }, Children());
        Assert.True(Saved("Child 1.xml"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheLastChildStaysAndTheAddButtonHidesAtTwenty()
    {
        OpenProfiles();
        // Deleting the only child opens no confirmation at all.
        Tap(List + "Child 1/btn_DeleteStudent");
        Assert.False(Shows("UICanvas/DeleteUserFromGame"));
        // Kid2 to Kid20 are 19 children, which makes 20 with Child 1.
        for (int i = 2; i <= 20; i++) Add("Kid" + i);
        Assert.Equal(20, Children().Length);
        Assert.False(Shows(Users + "Addbtn"));
        // "No" keeps the row, while "Yes" below removes it.
        Tap(List + "Kid5/btn_DeleteStudent", "UICanvas/DeleteUserFromGame/btnNo");
        Assert.True(Shows(List + "Kid5"));
        Tap(List + "Kid5/btn_DeleteStudent", "UICanvas/DeleteUserFromGame/btnYes");
        Assert.False(Shows(List + "Kid5"));
        Assert.Equal(19, Children().Length);
        // Back at 19 children, the add button shows again.
        Assert.True(Shows(Users + "Addbtn"));
        AssertNoExceptions();
    }
}
