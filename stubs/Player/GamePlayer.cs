// The host's part of the game (what Unity's player does): loads the Main view, runs frames with
// simulated time and delivers the typed commands (tap, type, slide, select, back, touch, wait,
// screen, quit). The tests drive the game through this same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public sealed class GamePlayer : IDisposable
{
    public readonly List<string> Log = new List<string>();
    bool m_Running;

    GamePlayer() { }

    /// <summary>Starts the world (settings from the environment) and loads the first screen.</summary>
    public static GamePlayer Start(Action<string> log = null)
    {
        var player = new GamePlayer();
        Runtime.LogHandler = line =>
        {
            lock (player.Log) player.Log.Add(line);
            log?.Invoke(line);
        };
        Runtime.Start(typeof(MainScreen).Assembly);
        player.m_Running = true;
        Runtime.LoadScene("Main");
        Runtime.Step();
        return player;
    }

    /// <summary>Runs one command line; returns what it prints (the screen for "screen").</summary>
    public string Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return string.Empty;
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "tap": Tap(rest); break;
            case "type": { var (path, text) = SplitPath(rest); Type(path, text); break; }
            case "slide": { var (path, value) = SplitPath(rest); Slide(path, float.Parse(value, CultureInfo.InvariantCulture)); break; }
            case "select": { var (path, value) = SplitPath(rest); Select(path, int.Parse(value, CultureInfo.InvariantCulture)); break; }
            case "back": Back(); break;
            case "touch":
                {
                    string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Touch(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                    break;
                }
            case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "screen": return Screen();
            case "quit": Quit(); break;
            default: throw new ArgumentException("unknown command " + command);
        }
        return string.Empty;
    }

    /// <summary>PATH then a last word; the path may hold spaces: the longest prefix naming an active object wins.</summary>
    (string, string) SplitPath(string rest)
    {
        for (int i = rest.Length - 1; i > 0; i--)
        {
            if (rest[i] != ' ') continue;
            string path = rest.Substring(0, i).TrimEnd();
            if (Find(path) != null) return (path, rest.Substring(i + 1));
        }
        throw new ArgumentException("no active object at the start of: " + rest);
    }

    /// <summary>The active object at a hierarchy path such as UICanvas/MainScreen/btnSettings, or null.</summary>
    public GameObject Find(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        GameObject current = Runtime.RootObjects.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy);
        for (int i = 1; i < parts.Length && current != null; i++)
        {
            GameObject next = null;
            foreach (Transform child in current.transform)
            {
                if (child.name == parts[i] && child.gameObject.activeInHierarchy) { next = child.gameObject; break; }
            }
            current = next;
        }
        return current;
    }

    GameObject Visible(string path)
    {
        GameObject target = Find(path) ?? throw new ArgumentException("no active object " + path);
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) throw new ArgumentException(path + " is not shown (canvas " + t.name + " is off)");
        }
        return target;
    }

    void Deliver(Action action)
    {
        try { action(); }
        catch (Exception e) { UnityEngine.Debug.LogException(e); }
    }

    /// <summary>Pointer enter, down, up and click on the object, each to the first handler up the hierarchy.</summary>
    public void Tap(string path)
    {
        GameObject target = Visible(path);
        var data = new PointerEventData { pointerEnter = target, selectedObject = target, position = ScreenPoint(target) };
        Deliver(() => ExecuteEvents.ExecuteHierarchy<IPointerEnterHandler>(target, data, (h, d) => h.OnPointerEnter((PointerEventData)d)));
        Deliver(() => ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown((PointerEventData)d)));
        Deliver(() => ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp((PointerEventData)d)));
        Deliver(() => ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick((PointerEventData)d)));
        Runtime.Step();
    }

    /// <summary>Where the object shows on the screen: its root canvas's centre is the screen's, scaled as its CanvasScaler says.</summary>
    static Vector2 ScreenPoint(GameObject target)
    {
        Transform root = target.transform.root;
        Vector3 p = target.transform.position - root.position;
        CanvasScaler scaler = root.GetComponent<CanvasScaler>();
        float w = UnityEngine.Screen.width, h = UnityEngine.Screen.height, scale = 1f;
        if (scaler != null && scaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize)
        {
            Vector2 r = scaler.referenceResolution;
            scale = (float)Math.Pow(2, Mathf.Lerp((float)Math.Log2(w / r.x), (float)Math.Log2(h / r.y), scaler.matchWidthOrHeight));
        }
        return new Vector2(w / 2 + p.x * scale, h / 2 + p.y * scale);
    }

    /// <summary>Types into an InputField character by character, then ends the edit.</summary>
    public void Type(string path, string text)
    {
        InputField field = Visible(path).GetComponent<InputField>() ?? throw new ArgumentException(path + " has no InputField");
        foreach (char c in text) Deliver(() => field.TypeCharacter(c));
        Deliver(field.EndEdit);
        Runtime.Step();
    }

    public void Slide(string path, float value)
    {
        Slider slider = Visible(path).GetComponent<Slider>() ?? throw new ArgumentException(path + " has no Slider");
        Deliver(() => slider.value = value);
        Runtime.Step();
    }

    public void Select(string path, int index)
    {
        Dropdown dropdown = Visible(path).GetComponent<Dropdown>() ?? throw new ArgumentException(path + " has no Dropdown");
        Deliver(() => dropdown.value = index);
        Runtime.Step();
    }

    /// <summary>The device's back key: KeyCode.Escape for one frame.</summary>
    public void Back()
    {
        Input.SimulateKeyDown(KeyCode.Escape);
        Runtime.Step();
    }

    /// <summary>One touch at a screen point: the finger is down for one frame and lifted the next.</summary>
    public void Touch(float x, float y)
    {
        Input.SimulateTouch(x, y);
        Runtime.Step();
    }

    public void Wait(float seconds) { Runtime.Run(seconds); }

    /// <summary>The active hierarchy as text: names, texts, sprites, values; a canvas that is off hides what it holds.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Runtime.RootObjects) Print(root, 0, sb);
        return sb.ToString();
    }

    static void Print(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.activeInHierarchy) return;
        sb.Append(' ', depth * 2).Append(go.name);
        Canvas canvas = go.GetComponent<Canvas>();
        bool hidden = canvas != null && !canvas.enabled;
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) sb.Append(" <").Append(image.sprite.name).Append('>');
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null) sb.Append(toggle.isOn ? " [on]" : " [off]");
        Slider slider = go.GetComponent<Slider>();
        if (slider != null) sb.Append(" [value ").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
        InputField input = go.GetComponent<InputField>();
        if (input != null) sb.Append(" [input \"").Append(input.text).Append("\"]");
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null) sb.Append(" [dropdown ").Append(dropdown.value).Append(": ").Append(string.Join(", ", dropdown.options.Select(o => o.text))).Append(']');
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null && !selectable.interactable) sb.Append(" [not interactable]");
        if (hidden) sb.Append(" [canvas off]");
        sb.Append('\n');
        if (hidden) return;
        foreach (Transform child in go.transform) Print(child.gameObject, depth + 1, sb);
    }

    /// <summary>Saves PlayerPrefs (as the app does when it quits) and tears the world down.</summary>
    public void Quit()
    {
        if (!m_Running) return;
        m_Running = false;
        Runtime.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        Runtime.Shutdown();
    }

    public void Dispose() { Quit(); }
}
