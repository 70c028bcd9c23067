// The start: does the engine's part and no more. It builds the two scenes in code, loads "Loading"
// first and plays from typed commands, printing what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    public static void Main()
    {
        // The scene builders are stored by name before the first Engine.Load asks for "Loading".
        Register();
        Engine.Load("Loading");
        string line;
        // Quit is tested before each read, so no further line is read once a command sets it;
        // ReadLine's null at end of input also ends play.
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Do(line));
        }
    }

    public static void Register()
    {
        // C# evaluates the object whose loadText is set before the right side, so Find runs after
        // the Loading object exists and LoadText becomes its child.
        Engine.Scenes["Loading"] = () => Make("Loading").AddComponent<Loading>().loadText = Make("LoadText", GameObject.Find("Loading"));
        Engine.Scenes["Main"] = BuildMain;
    }

    // The circle's centre is at the origin; pins stop 1.5 below it with their heads 1 further out,
    // so heads of radius 0.05 touch only when two pins land within about 2 degrees.
    static void BuildMain()
    {
        // Camera.main in Status finds the camera by this tag.
        Make("Main Camera", null, 0, "MainCamera").AddComponent<Camera>().backgroundColor = Color.white;
        var circle = Make("CircleMain");
        circle.AddComponent<SpriteRenderer>();
        circle.AddComponent<Rotate>();
        Make("SpawnPoint", null, -6);
        Make("StartPoint", null, -4);
        var score = Canvas("Canvas", true).AddComponent<Text>();
        score.text = "0";
        // Buttons sit directly under a canvas because Do presses only a button whose parent's
        // Canvas is enabled; RestartBtn and SkipBtn start under hidden canvases.
        Make("RestartBtn", Canvas("CanvasRE", false)).AddComponent<Animation>().gameObject.AddComponent<Button>();
        Canvas("levelUpCanvas", true).AddComponent<Text>();
        Make("SkipBtn", Canvas("skipCanvas", false)).AddComponent<Animation>().gameObject.AddComponent<Button>();

        var pin = Make("Pin", null, 0, "Pin");
        pin.AddComponent<SpriteRenderer>().color = Color.black;
        pin.AddComponent<Pin>();
        // Make sets the position before the parent, and the parent setter keeps world position, so
        // the head ends 1 below the pin, which sits at the origin.
        var head = Make("PinHead", pin, -1, "PinHead");
        head.AddComponent<SpriteRenderer>().color = Color.black;
        head.AddComponent<CircleCollider2D>().radius = 0.05f;
        head.AddComponent<PinHead>();
        var dialog = Canvas("QuitDialog", true);
        Make("Quit", dialog).AddComponent<Button>();
        Make("Cancel", dialog).AddComponent<Button>();

        var manager = Make("GameManager").AddComponent<GameManager>();
        // The pin, fade cube and dialog are built as scene objects and then passed through
        // Engine.Remove, whose results the manager keeps.
        manager.PinPrefab = Engine.Remove(pin);
        manager.scoreText = score;
        manager.fadeCube = Engine.Remove(Make("FadeCube"));
        manager.dialog = Engine.Remove(dialog);
    }

    /// <summary>
    /// y is a world height, not an offset from the parent, because the position is set while the
    /// object has no parent yet.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float y = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(0, y, 0);
        go.transform.parent = parent?.transform;
        return go;
    }

    static GameObject Canvas(string name, bool shown)
    {
        var canvas = Make(name);
        canvas.AddComponent<Canvas>().enabled = shown;
        return canvas;
    }

    // Runs one command, each frame 1/60 s long, and returns what the screen shows after it.
    public static string Do(string command)
    {
        var words = command.Split(' ', 2);
        // For a one-word command, words.Last() is that word, so the lookup uses it as a name.
        var button = GameObject.Find(words.Last())?.GetComponent<Button>();
        switch (words[0])
        {
            case "wait":
                // The frame count is S times 60, rounded: "wait 0.45" runs 27 frames; the
                // invariant culture reads the dot the same in any locale.
                for (var i = Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i > 0; i--)
                {
                    Engine.Frame(1 / 60f);
                }
                return Status();
            case "click":
                Engine.Press(KeyCode.Mouse0);
                break;
            case "esc":
                Engine.Press(KeyCode.Escape);
                break;
            // The == true comparison turns a null button into false, so the command falls to the
            // next case.
            case "press" when button?.transform.parent.gameObject.GetComponent<Canvas>().enabled == true:
                button.onClick.Invoke();
                break;
            case "press":
                return words.Last() + " isn't shown";
            default:
                return "commands: wait S, click, esc, press NAME";
        }
        // Click, esc and an accepted press each run one frame, so Status shows their effect.
        Engine.Frame(1 / 60f);
        return Status();
    }

    static string Status()
    {
        var line = $"scene {Engine.Scene}, level {Global.level}";
        var circle = GameObject.Find("CircleMain");
        if (circle == null)
        {
            // Without CircleMain, as in Loading, only the scene, the level and whether LoadText is
            // active are reported.
            return line + (GameObject.Find("LoadText") == null ? "" : ", loading text shown");
        }
        var shown = new[] { "CanvasRE", "levelUpCanvas", "skipCanvas", "QuitDialog" }.Where(n => GameObject.Find(n)?.GetComponent<Canvas>().enabled == true);
        // Only pins whose parent is the circle are counted.
        var pins = GameObject.FindGameObjectsWithTag("Pin").Count(p => p.transform.parent == circle.transform);
        return $"{line}, score {GameObject.Find("Canvas").GetComponent<Text>().text}, shown [{string.Join(" ", shown)}], pins on circle {pins}, circle {Hex(circle.GetComponent<SpriteRenderer>().color)}, camera {Hex(Camera.main.backgroundColor)}";
    }

    /// <summary>
    /// Each channel is scaled to 0–255, rounded and written as two upper-case hex digits, and alpha
    /// is dropped: 0.5 gives 127.5, which rounds to even 128, "80".
    /// </summary>
    static string Hex(Color c) => "#" + string.Concat(new[] { c.r, c.g, c.b }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
}
