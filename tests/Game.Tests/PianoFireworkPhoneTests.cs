// J12 (piano mode), J13 (fireworks) and J29 (phone mode), entered from the main screen by taps.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Enters piano, fireworks and phone modes by taps and checks them through the sound, vibration and
/// video lines the game logs, sprite names and objects on screen, and Spine animation events.
/// </summary>
public class PianoFireworkPhoneTests : GameTest
{
    const string Piano = "UICanvas/GamePlay/PianoMode(Clone)/";
    /// <summary>
    /// Has no trailing slash, so child paths add "/".
    /// </summary>
    const string Fireworks = "UICanvas/GamePlay/FireWorkMode(Clone)";

    /// <summary>Taps a main screen mode and waits until the book has opened on it.</summary>
    void Enter(string mode, float wait = 3f) { Run("tap UICanvas/MainScreen/GameplayModes/" + mode, "wait " + wait); }

    /// <summary>
    /// Matches whole lines only, counting from the given log position.
    /// </summary>
    bool Logged(int from, string line) { return LogSince(from).Contains(line); }

    string Sprite(string path) { return Game.Find(path).GetComponent<Image>().sprite.name; }

    /// <summary>
    /// Counts only the mode's direct children named Firework(Clone).
    /// </summary>
    int Launched() { return Game.Find(Fireworks).transform.Cast<Transform>().Count(t => t.name == "Firework(Clone)"); }

    [Fact]
    public void J12_EachInstrumentsTabShowsItsPanelWhosePiecesPlayTheirOwnNotes()
    {
        Start();
        Enter("PianoMode");
        // The Piano tab is selected on entry.
        Assert.Equal("Selected", Sprite(Piano + "Tabs/btn_Piano"));
        int log = LogCount;
        Run("tap " + Piano + "Piano/Keys/Key_3", "wait 0.1");
        Assert.True(Logged(log, "[sound] one-shot PianoNote_3 on Piano"));
        Assert.True(Shows(Piano + "Piano/Keys/Key_3/key_flash"));
        Assert.True(Shows(Piano + "Piano/Keys/Key_3/PianoKeyPress(Clone)"));
        Assert.True(Shows(Piano + "Piano/PianoTop/piano_notes"));
        // The note sprites shown by a key press are gone 1.5 s later.
        Run("wait 1.5");
        Assert.False(Shows(Piano + "Piano/PianoTop/piano_notes"));

        // Each row holds the tab, the piece to tap, the note expected, and the object that must
        // show after the tap. For the pedal, that object is the piece itself.
        string[][] pieces =
        {
            new[] { "Xylophone", "Xylophone/Xylophone_Bar_5", "XylophoneNote_5", "Xylophone/Xylophone_Bar_5/XylophoneBarPress(Clone)" },
            new[] { "Drum", "Drum/BassDrum/Img-Center", "DrumBeat", "Drum/BassDrum/DrumRing(Clone)" },
            new[] { "Drum", "Drum/Cymbal", "CymbalCrash", "Drum/Cymbal/DrumRing(Clone)" },
            new[] { "Drum", "Drum/PedalStep", "PedalKick", "Drum/PedalStep" },
            new[] { "Trumpet", "Trumpet/Valve2/Valve", "TrumpetNote_2", "Trumpet/FrontBase/TrumpetNotes(Clone)" },
        };
        // Tracks the open tab, so the tab is only switched when a row names a different one; the
        // three drum rows share one switch.
        string shown = "Piano";
        foreach (string[] p in pieces)
        {
            if (p[0] != shown)
            {
                log = LogCount;
                // Switching tabs plays the button sound and needs about 2.5 s to finish.
                Run("tap " + Piano + "Tabs/btn_" + p[0], "wait 2.5");
                Assert.True(Logged(log, "[sound] one-shot ButtonTap on UIAudioController"));
                Assert.False(Shows(Piano + shown));
                Assert.Equal("Deselected", Sprite(Piano + "Tabs/btn_" + shown));
                Assert.Equal("Selected", Sprite(Piano + "Tabs/btn_" + p[0]));
                // Background and header sprites are named after the tab, for example "DrumBG" and
                // "DrumHeader".
                Assert.Equal(p[0] + "BG", Sprite(Piano + "BG"));
                Assert.Equal(p[0] + "Header", Sprite(Piano + "Header"));
                shown = p[0];
            }
            log = LogCount;
            Run("tap " + Piano + p[1], "wait 0.1");
            // Exactly one sound line is expected, with the source named after the tab, for example
            // "[sound] one-shot CymbalCrash on Drum".
            Assert.Equal(new[] { "[sound] one-shot " + p[2] + " on " + p[0] }, LogSince(log).Where(l => l.StartsWith("[sound]")));
            Assert.True(Shows(Piano + p[3]));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void PianoMusicButtonsPlayTheirTrackOneAtATimeAndTheSoundButtonSilencesThem()
    {
        Start();
        Enter("PianoMode");
        AudioSource speaker = Game.Find(Piano + "Piano/MusicSpeaker").GetComponent<AudioSource>();
        // Kept so it can be checked after leaving the Piano tab.
        GameObject firstOff = Game.Find(Piano + "Piano/btn_Music_1/img-Off");
        int log = LogCount;
        Run("tap " + Piano + "Piano/btn_Music_2", "wait 1");
        Assert.True(Logged(log, "[sound] play PianoMusic_2 on MusicSpeaker"));
        Assert.False(Shows(Piano + "Piano/btn_Music_2/img-Off"));
        Run("tap " + Piano + "Piano/btn_Music_3", "wait 1");
        Assert.Equal("PianoMusic_3", speaker.clip.name);
        Assert.True(Shows(Piano + "Piano/btn_Music_2/img-Off"));
        Assert.False(Shows(Piano + "Piano/btn_Music_3/img-Off"));
        // Tapping the playing track again stops it and clears the clip.
        Run("tap " + Piano + "Piano/btn_Music_3", "wait 1");
        Assert.Null(speaker.clip);
        Assert.True(Shows(Piano + "Piano/btn_Music_3/img-Off"));

        Run("tap " + Piano + "Piano/btnSound", "wait 1");
        Assert.True(Shows(Piano + "Piano/btnSound/img-Off"));
        log = LogCount;
        // With the sound off, picking a track sets the clip but logs no play.
        Run("tap " + Piano + "Piano/btn_Music_1", "wait 1");
        Assert.Equal("PianoMusic_1", speaker.clip.name);
        Assert.DoesNotContain(LogSince(log), l => l.StartsWith("[sound] play"));
        // Turning the sound back on starts the waiting track.
        Run("tap " + Piano + "Piano/btnSound", "wait 1");
        Assert.False(Shows(Piano + "Piano/btnSound/img-Off"));
        Assert.True(Logged(log, "[sound] play PianoMusic_1 on MusicSpeaker"));

        // Leaving the Piano tab clears the clip and shows the first track's off image.
        Run("tap " + Piano + "Tabs/btn_Drum", "wait 2.5");
        Assert.Null(speaker.clip);
        Assert.True(firstOff.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void LionAndRabbitDanceOnWithoutPointingWhenKeysWerePressed()
    {
        Start();
        Enter("PianoMode");
        var lion = new List<string>();
        var rabbit = new List<string>();
        // Records each finished animation, in order, for the lion and the rabbit.
        Game.Find(Piano + "Lion").GetComponent<SkeletonAnimation>().state.Complete += e => lion.Add(e.animation.name);
        Game.Find(Piano + "Rabbit").GetComponent<SkeletonAnimation>().state.Complete += e => rabbit.Add(e.animation.name);
        // 36 s of game time, with key presses at 9 s and 27 s.
        Run("wait 9", "tap " + Piano + "Piano/Keys/Key_0", "wait 18", "tap " + Piano + "Piano/Keys/Key_1", "wait 9");
        Assert.Equal(new[] { "Entry_P_Mode", "Idle", "Pointing_DS", "Dance_Pose_1", "Dance_Loop_1", "Dance_Loop_1", "Dance_Loop_1_EB" }, lion.Take(7));
        // If Smile_S_Piano never played, IndexOf gives -1 and the check reads "Entry_P_Mode", so
        // the assertion fails.
        Assert.Equal("Dance_Pose_2", lion[lion.IndexOf("Smile_S_Piano") + 1]);
        Assert.Equal("Dance_Pose_3", lion[lion.IndexOf("Saying_Hiii") + 1]);
        // Pointing_DS may come only before the first dance.
        Assert.DoesNotContain("Pointing_DS", lion.Skip(3));
        // The first three distinct rabbit animations, leaving out Dance_Step_2.
        Assert.Equal(new[] { "Juggling", "Dance_Step_1", "Skateboard_Loop" }, rabbit.Distinct().Where(a => a != "Dance_Step_2").Take(3));
        AssertNoExceptions();
    }

    [Fact]
    public void J13_ATouchLaunchesAFireworkThereWithItsSoundAndAVibration()
    {
        Start();
        Enter("FireWorkMode", 2.5f);
        Assert.Equal(0, Launched());
        int log = LogCount;
        // The touch is in screen pixels.
        Run("touch 480 270", "wait 0.1");
        Transform firework = Game.Find(Fireworks + "/Firework(Clone)").transform;
        Vector3 at = Camera.main.ScreenToWorldPoint(new Vector3(480, 270, 0));
        // The firework sits at the world point of the touch, with z fixed at -6.
        Assert.Equal(new Vector3(at.x, at.y, -6f), firework.position);
        // Horizontal scale must fall between 1.01 and 2.01.
        Assert.InRange(firework.localScale.x, 1.01f, 2.01f);
        Assert.True(Logged(log, "[sound] one-shot Firework_1 on FireWorkMode(Clone)"));
        Assert.True(Logged(log, "[android] vibrator.vibrate(30)"));
        AssertNoExceptions();
    }

    [Fact]
    public void FireworksLaunchByThemselvesUntilATouchAndAgainAfterIt()
    {
        Start();
        Enter("FireWorkMode", 2.5f);
        // Counts add up from entering the mode: one launch by 1.6 s and a second 0.75 s later.
        Run("wait 1.6");
        Assert.Equal(1, Launched());
        Run("wait 0.75");
        Assert.Equal(2, Launched());
        // The touch gives the third launch, and no automatic one comes in the next 2.3 s.
        Run("touch 960 540", "wait 2.3");
        Assert.Equal(3, Launched());
        int log = LogCount;
        Run("wait 0.5");
        Assert.Equal(4, Launched());
        // The fourth launch, automatic, also vibrates.
        Assert.True(Logged(log, "[android] vibrator.vibrate(30)"));
        AssertNoExceptions();
    }

    [Fact]
    public void FireworksStaySilentAndStillWhenTheSoundAndVibrationSwitchesAreOff()
    {
        Start();
        const string Settings = "UICanvas/Setting_Panel/SelectionDetailsPanel/SettingScreen/Setting_Screen/";
        OpenThroughGate();
        // Vibration and sound are switched off, and the sound confirmation is accepted, before the
        // mode is entered.
        Run("tap " + Settings + "toggle_FireworkVibration", "wait 1", "tap " + Settings + "toggle_Sound", "wait 1",
            "tap UICanvas/DisableMusicNotes/btnYes", "wait 1", "tap UICanvas/Setting_Panel/btnClose", "wait 1");
        int log = LogCount;
        Enter("FireWorkMode", 2.5f);
        Run("touch 960 540", "wait 3");
        // Launches still happen, two in all, but no firework sound or vibrate line is logged.
        Assert.Equal(2, Launched());
        Assert.DoesNotContain(LogSince(log), l => l.Contains("Firework_") || l.Contains(".vibrate("));
        AssertNoExceptions();
    }

    [Fact]
    public void J29_PhoneModeOpensInPortraitWithItsMusicAndClosesBackToLandscape()
    {
        Start();
        int log = LogCount;
        Enter("PhoneMode", 4f);
        Assert.True(Shows("UICanvas/GamePlay/PhoneMode(Clone)"));
        // Phone mode locks the screen to portrait and disables landscape autorotation.
        Assert.Equal(ScreenOrientation.Portrait, UnityEngine.Screen.orientation);
        Assert.True(UnityEngine.Screen.autorotateToPortrait && !UnityEngine.Screen.autorotateToLandscapeLeft);
        Assert.True(Logged(log, "[sound] play PhoneModeBg on BackgroundMusicController"));
        Assert.True(Shows("UICanvas/GamePlay/GamePlayClose/Slider"));
        // Sliding the close slider fully to 1 leaves the mode.
        Run("slide UICanvas/GamePlay/GamePlayClose/Slider 1", "wait 3");
        Assert.False(Shows("GamePlay"));
        Assert.Equal(ScreenOrientation.AutoRotation, UnityEngine.Screen.orientation);
        // Back on the menu, autorotation allows both landscape sides and not portrait, and the
        // menu music plays.
        Assert.True(!UnityEngine.Screen.autorotateToPortrait && UnityEngine.Screen.autorotateToLandscapeLeft && UnityEngine.Screen.autorotateToLandscapeRight);
        Assert.True(Logged(log, "[sound] play MenuBg on BackgroundMusicController"));
        AssertNoExceptions();
    }
}
