// The engine's part of the game: it starts the app, feeds the player's touches and runs the frames,
// and shows what a player would see. Scenes.cs and Prefabs.cs build what the Unity scenes held.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game without a device. Start resets the engine and both registries, registers prefabs
/// and scenes, loads the Loading scene and steps its first frame. The input methods set pointer,
/// gyro or camera state and then advance frames with Engine.Step, at 60 frames per second of play.
/// The scene builders fill the two shared registries through Panel and Button. Click presses a
/// registered button by name, and Show reads both registries to print what is on screen. Run turns
/// one text command into one of these calls.
/// </summary>
public static class Host
{
    /// <summary>
    /// Maps a button's object name to each object registered under it, with its combined OnClick
    /// calls. Several objects can share a name, such as the Photo/ buttons built in both ARScene
    /// and PhotoForward. Entries are cleared only in Start, not on scene loads, so readers filter
    /// them by activeInHierarchy.
    /// </summary>
    static readonly Dictionary<string, List<(GameObject button, Action onClick)>> buttons = new Dictionary<string, List<(GameObject, Action)>>();
    /// <summary>
    /// Every object made by Panel; OwnPanel searches this list to find which panel a UI object sits
    /// in.
    /// </summary>
    static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>Starts the app with the prefs kept in the given file: the Loading scene, then its first frame.</summary>
    public static void Start(string prefsPath)
    {
        // Resetting and clearing before registering keeps objects, buttons and panels from an
        // earlier Start out of this run.
        Engine.Reset();
        buttons.Clear();
        panels.Clear();
        // Set before any scene is built, so scripts that read prefs while loading read this file.
        PlayerPrefs.FilePath = prefsPath;
        Prefabs.Register();
        Scenes.Register();
        // Registration must come first, since the scene name is resolved from what Scenes.Register
        // added; the Step then runs the scene's first frame.
        SceneManager.LoadScene("Loading");
        Engine.Step();
    }

    public static void Quit() { Engine.Quit(); }

    public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(); }
    /// <summary>
    /// Rounds to whole frames at 60 per second: 0.5 s gives 30 frames, and anything up to 1/120 s
    /// gives none.
    /// </summary>
    public static void Wait(float seconds) { Frames((int)Math.Round(seconds * 60)); }

    /// <summary>A touch on the world (not on the UI): down one frame, up the next.</summary>
    public static void Tap(float x, float y) { Drag(x, y, x, y, 0); }

    /// <summary>Press at the first point, move to the second over the seconds, lift there.</summary>
    public static void Drag(float x1, float y1, float x2, float y2, float seconds)
    {
        // There is at least one pressed frame, so Tap (0 s) presses for one frame, while 0.5 s
        // presses for 30.
        int steps = Math.Max(1, (int)Math.Round(seconds * 60));
        for (int i = 0; i < steps; i++)
        {
            // k runs evenly from 0 to 1, so the first pressed frame is at the start point and the
            // last at the end point; with 3 steps k is 0, 0.5 and 1. With one step k stays 0 and
            // the division is skipped.
            float k = steps == 1 ? 0 : i / (float)(steps - 1);
            // The last flag is false here and true in Click, matching the summary that this touch
            // lands on the world rather than on the UI.
            Input.SetPointer(new Vector2(x1 + (x2 - x1) * k, y1 + (y2 - y1) * k), true, false);
            Engine.Step();
        }
        // The lift takes one more frame at the end point, so a drag with n pressed frames takes n
        // + 1 frames in all.
        Input.SetPointer(new Vector2(x2, y2), false, false);
        Engine.Step();
    }

    /// <summary>Presses a button on screen; its OnClick calls run as the touch lifts. False if none is on screen.</summary>
    public static bool Click(string name)
    {
        // Only active registrations count; when several under the name are active, the first one
        // registered is pressed.
        var onScreen = buttons.TryGetValue(name, out var list) ? list.Where(b => b.button.activeInHierarchy).ToList() : null;
        if (onScreen == null || onScreen.Count == 0)
        {
            Console.WriteLine("no button '" + name + "' on screen");
            return false;
        }
        // The button is not located on screen: the touch goes to the screen centre only to make a
        // pointer down and up, and the button's handlers are called directly.
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.SetPointer(centre, true, true);
        Engine.Step();
        // The handlers run after the pointer is lifted but before the frame steps, so their
        // effects show in the same frame as the lift; GetInvocationList yields them in the order
        // they were passed to Button.
        Input.SetPointer(centre, false, true);
        foreach (var onClick in onScreen[0].onClick.GetInvocationList()) ((Action)onClick)();
        Engine.Step();
        return true;
    }

    public static bool Type(string field, string text)
    {
        // Takes the first InputField in Engine.Objects with that name, whether or not it is
        // active, then sets its text without stepping a frame.
        var input = Engine.Objects.Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null && f.name == field);
        if (input == null) { Console.WriteLine("no field '" + field + "' on screen"); return false; }
        input.text = text;
        return true;
    }

    /// <summary>Holds the phone so that gravity points this way, for a frame.</summary>
    public static void Tilt(float x, float y, float z) { Input.gyro.gravity = new Vector3(x, y, z); Engine.Step(); }

    /// <summary>Turns the phone (the AR camera) to these angles, in degrees, for a frame.</summary>
    public static void Look(float yaw, float pitch)
    {
        // Sets the world rotation, with pitch about x, yaw about y and no roll.
        Camera.main.transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        Engine.Step();
    }

    /// <summary>Runs one command line; false for quit.</summary>
    public static bool Run(string line)
    {
        // Splits on spaces and drops empty entries, so extra spaces between words are ignored.
        var w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        // Parses with the invariant culture, so decimals use a dot whatever the machine's locale.
        Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        try
        {
            switch (w[0])
            {
                case "tap": Tap(f(1), f(2)); break;
                case "drag": Drag(f(1), f(2), f(3), f(4), f(5)); break;
                case "click": Click(w[1]); break;
                // The text is every word after the field name, rejoined with single spaces, so
                // runs of spaces collapse.
                case "type": Type(w[1], string.Join(" ", w.Skip(2))); break;
                case "tilt": Tilt(f(1), f(2), f(3)); break;
                case "look": Look(f(1), f(2)); break;
                case "wait": Wait(f(1)); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command '" + w[0] + "'"); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("cannot read '" + line.Trim() + "'");
        }
        // Only quit returns false, so unknown or unreadable lines keep the loop in Program
        // running.
        return true;
    }

    /// <summary>Prints the scene, the coins, each panel on screen with its texts and buttons, and what can be tapped.</summary>
    public static void Show()
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "--- {0} at {1:F1} s, coins {2}", SceneManager.activeScene, Time.time, PlayerPrefsKey.GetGameCoins()));
        // A panel nested in another panel gets a line of its own, since OwnPanel gives each object
        // its nearest panel.
        foreach (var panel in panels.Where(p => p.activeInHierarchy))
        {
            // Lists non-empty texts on active objects, then images that are not full as a rounded
            // percent: an image with fillAmount 0.254 prints as "ProgressBar 25%".
            var texts = panel.GetComponentsInOwnPanel<Text>().Where(t => t.text.Length > 0 && t.gameObject.activeInHierarchy).Select(t => t.name + " \"" + t.text + "\"")
                .Concat(panel.GetComponentsInOwnPanel<Image>().Where(i => i.fillAmount < 1).Select(i => i.name + " " + Math.Round(i.fillAmount * 100) + "%"));
            // A button name is listed once if any active registration under it has this panel as
            // its nearest panel.
            var pressable = buttons.Where(b => b.Value.Any(e => e.button.activeInHierarchy && OwnPanel(e.button) == panel)).Select(b => b.Key);
            Console.WriteLine(panel.name + ": " + string.Join(", ", texts) + (pressable.Any() ? " | buttons: " + string.Join(", ", pressable) : ""));
        }
        // These are buttons outside every panel, such as Reset, which ARScene places directly on
        // the canvas.
        var loose = buttons.Where(b => b.Value.Any(e => e.button.activeInHierarchy && OwnPanel(e.button) == null)).Select(b => b.Key);
        if (loose.Any()) Console.WriteLine("buttons: " + string.Join(", ", loose));
        // The pet line appears only once a PlayerManager exists and holds a player with a
        // PetDressControl in it.
        var pet = PlayerManager.Instance != null && PlayerManager.Instance.Player != null ? PlayerManager.Instance.Player.GetComponentInChildren<PetDressControl>() : null;
        if (pet != null) Console.WriteLine("pet " + pet.name + ": HatPos " + Worn(pet.HatPos) + ", GlassPos " + Worn(pet.GlassPos));
        var cam = Camera.main;
        if (cam == null) return;
        foreach (var box in Engine.Objects.SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled))
        {
            var p = cam.WorldToScreenPoint(box.transform.TransformPoint(box.center));
            // z > 0 keeps only points in front of the camera; x and y are screen pixels that can
            // be given to tap as they are.
            if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "object {0} at {1:F0} {2:F0}", box.name, p.x, p.y));
        }
    }

    static string Worn(Transform anchor)
    {
        // Returns the names of the anchor's direct children, separated by spaces, or "-" when it
        // has none.
        var worn = Enumerable.Range(0, anchor.childCount).Select(i => anchor.GetChild(i).name);
        return worn.Any() ? string.Join(" ", worn) : "-";
    }

    static GameObject OwnPanel(GameObject go)
    {
        // The walk starts at the object itself, so a panel is its own panel, and the nearest panel
        // above the object wins.
        for (var t = go.transform; t != null; t = t.parent) if (panels.Contains(t.gameObject)) return t.gameObject;
        return null;
    }

    static IEnumerable<T> GetComponentsInOwnPanel<T>(this GameObject panel)
    {
        // Scans every engine object on each call; objects inside a nested panel belong to the
        // inner panel, not to this one.
        return Engine.Objects.Where(g => OwnPanel(g) == panel).SelectMany(g => g.GetComponents<T>());
    }

    // Building blocks for the scenes and prefabs.

    public static GameObject Node(string name, Transform parent, bool active = true, Vector3 position = default(Vector3))
    {
        var go = new GameObject(name);
        // Parenting keeps local coordinates, so position is relative to the parent; with a null
        // parent it is a world position.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        // Activity is set last, after the parent and position.
        go.SetActive(active);
        return go;
    }

    public static T Node<T>(string name, Transform parent, bool active = true, Vector3 position = default(Vector3)) where T : Component, new()
    {
        return Node(name, parent, active, position).AddComponent<T>();
    }

    public static GameObject Panel(string name, Transform parent, bool active = false)
    {
        var go = Node(name, parent, active);
        // Recording the panel lets Show print it and lets OwnPanel group objects under it; panels
        // start inactive unless asked otherwise.
        panels.Add(go);
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Node<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null)
    {
        var image = Node<Image>(name, parent);
        image.sprite = sprite;
        return image;
    }

    /// <summary>A button whose OnClick makes these calls, in order.</summary>
    public static GameObject Button(string name, Transform parent, params Action[] onClick)
    {
        return Button(Node(name, parent), onClick);
    }

    public static GameObject Button(GameObject button, params Action[] onClick)
    {
        // Creates the list for a name on first use; later buttons with the same name are appended
        // to it.
        if (!buttons.TryGetValue(button.name, out var list)) buttons[button.name] = list = new List<(GameObject, Action)>();
        // Combines the calls into one delegate in the order given, which Click unpacks and runs in
        // that same order.
        list.Add((button, (Action)Delegate.Combine(onClick)));
        return button;
    }

    public static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size, string layer)
    {
        var box = Node<BoxCollider>(name, parent, true, position);
        box.size = size;
        box.gameObject.layer = LayerMask.NameToLayer(layer);
        return box;
    }

    public static AudioClip Clip(string name) { return new AudioClip(name); }
    public static Sprite Sprite(string name) { return new Sprite(name); }
}
