// Starts the game as the Player does, in a fresh data folder, and drives it through the Player's
// commands. One game at a time: the world is global.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected GamePlayer Game;

    protected GameTest()
    {
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("GAME_REMOTE", null);
        Environment.SetEnvironmentVariable("GAME_SCREEN", null);
    }

    /// <summary>Starts (or starts again) the game; the first start's popups are closed unless asked to keep them.</summary>
    protected void Start(bool closeFirstPopups = true)
    {
        Game?.Quit();
        Game = GamePlayer.Start();
        Run("wait 3");
        if (closeFirstPopups)
        {
            if (Shows("OurMissionPrefab")) Run("back", "wait 2");
            if (Shows("changeLanguageInitialHelpPopup(Clone)")) Run("tap UICanvas/changeLanguageInitialHelpPopup(Clone)/Panel/btnOk", "wait 1");
        }
    }

    /// <summary>Runs Player commands; returns what the last one printed.</summary>
    protected string Run(params string[] commands)
    {
        string output = string.Empty;
        foreach (string c in commands) output = Game.Execute(c);
        return output;
    }

    protected string Screen() { return Game.Execute("screen"); }

    protected bool Shows(string path) { return Game.Find(path.StartsWith("UICanvas/") || !path.Contains("/") && path.EndsWith("Controller") ? path : "UICanvas/" + path) != null; }

    /// <summary>Passes the parent gate on screen: taps the digits its words name.</summary>
    protected void PassGate()
    {
        foreach (int d in GateCode()) Run("tap UICanvas/ParentSectionPopUp/btn_" + d);
        Run("wait 1");
    }

    /// <summary>Taps a protected button (the settings button unless named), passes the parent gate and closes the "our mission" popup that the settings show once.</summary>
    protected void OpenThroughGate(string button = "UICanvas/MainScreen/btnSettings")
    {
        Run("tap " + button, "wait 1");
        PassGate();
        Run("wait 1");
        if (Shows("OurMissionPrefab")) Run("back", "wait 1");
    }

    /// <summary>Runs the given number of frames in video mode; returns the video names shown, in turn.</summary>
    protected List<string> WatchVideoNames(int frames)
    {
        var names = new List<string>();
        for (int frame = 0; frame < frames; frame++)
        {
            Run("wait 0.03");
            string name = Game.Find("UICanvas/GamePlay/VideoMode(Clone)/ItemName")?.GetComponent<UnityEngine.UI.Text>().text;
            if (!string.IsNullOrEmpty(name) && (names.Count == 0 || names[^1] != name)) names.Add(name);
        }
        return names;
    }

    /// <summary>The digits the parent gate shows as words.</summary>
    protected int[] GateCode()
    {
        string[] words = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
        return Game.Find("UICanvas/ParentSectionPopUp/RandomPassword").GetComponent<UnityEngine.UI.Text>().text.Split(", ").Select(w => Array.IndexOf(words, w)).ToArray();
    }

    /// <summary>Log lines (Debug and stand-ins) since the given count.</summary>
    protected string[] LogSince(int from) { lock (Game.Log) return Game.Log.Skip(from).ToArray(); }

    protected int LogCount { get { lock (Game.Log) return Game.Log.Count; } }

    protected void AssertNoExceptions()
    {
        lock (Game.Log) Assert.DoesNotContain(Game.Log, l => l.StartsWith("Exception:"));
    }

    public virtual void Dispose()
    {
        Game?.Quit();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
