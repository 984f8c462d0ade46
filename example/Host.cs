/*
 * Drives the game from text commands and prints what it shows. Start resets the engine, points
 * persistent data at a folder, sets whether the stubbed sign-in and network services are reachable
 * and what name sign-in reports, registers scenes, and then starts the engine. Each later Run line
 * is split into a verb and its arguments, then sent to the engine clock, simulated input, a
 * button's click listeners, SendMessage, or one of two printers that write to the TextWriter given
 * to the constructor. Objects are picked by name plus an optional "#n" for the n-th match, and a
 * name with no match prints a line instead of stopping the run.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cinemachine;
using Fusion;
using LootLocker.Requests;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

// The host's commands: it runs frames, feeds input and clicks, and prints what the game shows.
public class Host
{
    /// <summary>
    /// Map prints pixels that equal this colour as '.'.
    /// </summary>
    static readonly Color Background = new Color(240f / 255f, 227f / 255f, 185f / 255f);
    readonly TextWriter output;

    public Host(TextWriter output) => this.output = output;

    /// <summary>
    /// Engine.Start comes last, so scenes start with the data folder, reachability and name already
    /// set.
    /// </summary>
    public static void Start(bool offline, string name, string data)
    {
        Engine.Reset();
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        // Offline makes both the stubbed guest sign-in and a Shared Fusion session fail.
        LootLockerSDKManager.Reachable = NetworkRunner.Reachable = !offline;
        LootLockerSDKManager.PlayerName = name ?? "";
        Scenes.Register();
        Engine.Start();
    }

    public void Run(string line)
    {
        // Splitting only once keeps the rest whole. For "press Player/AimMouse 3 4", the verb is
        // "press" and rest is "Player/AimMouse 3 4".
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1].Trim() : "";
        var args = rest.Split(' ');
        switch (words[0])
        {
            case "wait": Engine.Run(Number(rest)); break;
            // With no numbers the value is (1, 0), with one it is (x, 0), with two it is (x, y).
            // For example, "press Player/Scroll 120" gives (120, 0).
            case "press": InputAction.Press(args[0], new Vector2(args.Length > 1 ? Number(args[1]) : 1, args.Length > 2 ? Number(args[2]) : 0)); break;
            case "release": InputAction.Release(rest); break;
            case "click": Click(rest); break;
            // At most three parts are split, so the third part keeps any spaces and an argument
            // object's name may contain them. The target's name may not.
            case "send": Send(rest.Split(' ', 3)); break;
            case "show": Show(rest); break;
            case "map": Map(rest); break;
            case "quit": Engine.QuitRequested = true; break;
            case "": break;
            default: output.WriteLine($"unknown command '{words[0]}'"); break;
        }
    }

    /// <summary>
    /// The invariant culture makes "0.6" parse the same under every locale. Text that is not a
    /// number throws.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Splits at the last '#'. "ItemSlot(Clone)#5" gives ("ItemSlot(Clone)", 5), and a name without
    /// '#' gives index 0. A non-number after '#' throws.
    /// </summary>
    static (string name, int index) Pick(string s)
    {
        int hash = s.LastIndexOf('#');
        return hash < 0 ? (s, 0) : (s.Substring(0, hash), int.Parse(s.Substring(hash + 1)));
    }

    /// <summary>
    /// Yields the CanvasGroups on the transform itself and on each of its ancestors, nearest first.
    /// </summary>
    static IEnumerable<CanvasGroup> Groups(Transform t) => Ancestors(t).Select(a => a.GetComponent<CanvasGroup>()).Where(g => g != null);

    GameObject Find(string s)
    {
        var (name, index) = Pick(s);
        // The index counts matches in FindObjectsOfType order. Too few matches give null.
        var found = Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ElementAtOrDefault(index)?.gameObject;
        if (found == null) output.WriteLine($"no object '{s}'");
        return found;
    }

    void Click(string s)
    {
        var (name, index) = Pick(s);
        // Only buttons that are interactable and sit under no non-interactable CanvasGroup are
        // counted, so "#n" indexes among those alone. Invoke calls the listeners directly.
        var button = Object.FindObjectsOfType<Button>().Where(b => b.name == name && b.interactable && Groups(b.transform).All(g => g.interactable)).ElementAtOrDefault(index);
        if (button == null) output.WriteLine($"no button '{s}' to click");
        else button.onClick.Invoke();
    }

    /// <summary>
    /// The arguments are a target name, a message name and an optional argument. The argument is
    /// tried as a float, then a bool, then an object name whose Collider2D is passed. If none of
    /// these gives a value, nothing is sent.
    /// </summary>
    void Send(string[] args)
    {
        var target = Find(args[0]);
        if (target == null || args.Length < 2) return;
        object arg = null;
        if (args.Length > 2)
        {
            if (float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) arg = f;
            else if (bool.TryParse(args[2], out var b)) arg = b;
            else arg = Find(args[2])?.GetComponent<Collider2D>();
            if (arg == null) return;
        }
        target.SendMessage(args[1], arg);
    }

    void Show(string filter)
    {
        output.WriteLine("scenes: " + string.Join(", ", Engine.Scenes));
        // Components under a CanvasGroup with alpha below 0.5 count as hidden. The filter keeps
        // components whose own name or an ancestor's name equals it, and an empty filter keeps
        // all.
        foreach (var c in Object.FindObjectsOfType<Component>())
        {
            if (filter != "" && !Ancestors(c.transform).Any(t => t.name == filter)) continue;
            if (Groups(c.transform).Any(g => g.alpha < 0.5f)) continue;
            var what = Describe(c);
            if (what != null) output.WriteLine($"{c.name}: {what}");
        }
    }

    static IEnumerable<Transform> Ancestors(Transform t)
    {
        for (; t != null; t = t.parent) yield return t;
    }

    /// <summary>
    /// The first matching case wins, and anything unmatched gives null, which Show skips. Sliders
    /// print at most one decimal, so full health prints "slider 200/200".
    /// </summary>
    static string Describe(Component c) => c switch
    {
        TextMeshProUGUI t when t.enabled && t.text != "" => $"\"{t.text}\"",
        SpriteRenderer s when s.enabled && s.sprite != null => $"sprite {s.sprite.name} at {(Vector2)s.transform.position}",
        Image i when i.sprite != null => $"image {i.sprite.name}",
        RawImage r when r.texture is Texture2D tex => $"texture {tex.width}x{tex.height}",
        Slider s => $"slider {s.value:0.#}/{s.maxValue:0.#}",
        CanvasGroup g => "panel",
        Button b => b.interactable ? "button" : "button (disabled)",
        Animator a when a.state != null => $"animation {a.state}",
        Tilemap m when m.size.x > 0 => $"tilemap {m.size.x}x{m.size.y}" + (m.GetComponent<TilemapRenderer>()?.enabled == false ? " (hidden)" : ""),
        CinemachineVirtualCamera v => $"zoom {v.m_Lens.OrthographicSize:0.##}",
        LineRenderer l => $"line of {l.positionCount} points",
        _ => null,
    };

    /// <summary>
    /// With no name, this draws BaseTilemap.Instance. A RawImage's texture is printed top row
    /// first. A tilemap is printed with a one-cell border on every side, each cell shown as its
    /// tile name's first letter or '.', so a 14x7 map gives 9 lines of 16 characters.
    /// </summary>
    void Map(string s)
    {
        var go = s != "" ? Find(s) : BaseTilemap.Instance != null ? BaseTilemap.Instance.gameObject : null;
        if (go == null) return;
        if (go.GetComponent<RawImage>()?.texture is Texture2D tex)
            for (int y = tex.height - 1; y >= 0; y--)
                output.WriteLine(new string(Enumerable.Range(0, tex.width).Select(x => tex.GetPixel(x, y)).Select(p => p == Color.black ? '#' : p == Background ? '.' : 'o').ToArray()));
        else if (go.GetComponent<Tilemap>() is Tilemap m)
            for (int y = m.origin.y + m.size.y; y >= m.origin.y - 1; y--)
                output.WriteLine(new string(Enumerable.Range(m.origin.x - 1, m.size.x + 2).Select(x => m.GetTile(new Vector3Int(x, y, 0))?.name[0] ?? '.').ToArray()));
    }
}
