// The start: plays Unity's part. Builds the scene, then runs the commands read from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for a text-driven session: Build assembles the scene, and Do turns one
/// command line into input or a method call. Each command then advances the frame loop so the
/// scripts react to it.
/// </summary>
public static class Host
{
    /// <summary>
    /// Every object Make creates, keyed by name, so commands can address it. Build clears it, and a
    /// repeated name replaces the earlier entry.
    /// </summary>
    public static Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Touch point where every swipe begins; a swipe's two numbers are added to it.
    /// </summary>
    static readonly Vector2 centre = new Vector2(540, 960);

    public static void Main()
    {
        Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A failing command prints the innermost exception's message, and the loop goes on
            // with the next line.
            try { Do(line); }
            catch (Exception e) { Console.WriteLine(e.GetBaseException().Message); }
        }
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name) { activeSelf = active };
        if (parent != null) o.transform.SetParent(parent.transform);
        return objects[name] = o;
    }

    /// <summary>
    /// Builds a text field: a white Image at alpha 0.7 (the colour the tests expect at rest), and
    /// an InputField whose textComponent is a Text on the same object.
    /// </summary>
    static InputField Field(string name, GameObject parent)
    {
        var o = Make(name, parent);
        o.AddComponent<Image>().color = new Vector4(1, 1, 1, 0.7f);
        var field = o.AddComponent<InputField>();
        field.textComponent = o.AddComponent<Text>();
        return field;
    }

    public static void Build()
    {
        // Clears the engine's roots and clock as well as objects, so a rebuild leaves no old
        // objects running in the frame loop.
        EngineLoop.Reset();
        objects.Clear();
        var gameManager = Make("GameManager").AddComponent<GameManager>();
        var gesture = Make("GestureManager").AddComponent<GestureManager>();
        gesture.shakeText = Make("ShakeText").AddComponent<Text>();
        gesture.EmergencyStopButton = Make("EmergencyStopButton", null, false);
        gesture.interval = 2;
        Make("SettingButton").AddComponent<LongPressManager>().LongPressTime = 2;

        var tranningPanel = Make("TranningPanel", null, false);
        // Only the first training page starts active, which matches TranningManager's starting
        // index of 0.
        tranningPanel.AddComponent<TranningManager>().tranning = new[] { Make("Tranning1", tranningPanel), Make("Tranning2", tranningPanel, false), Make("Tranning3", tranningPanel, false) };
        tranningPanel.AddComponent<InputController>();
        gameManager.tranningPanel = tranningPanel;

        var instructionPanel = Make("InstructionPanel");
        var instruction = Make("Instruction", instructionPanel);
        var content = Make("Content", instruction);
        Make("Placeholder1", content);
        Make("Placeholder2", content);
        var userList = Make("UserList", instructionPanel);
        var panels = instructionPanel.AddComponent<InstructionPanelManager>();
        panels.panel = new[] { instruction, userList };
        panels.parentObject = content;

        var contacts = Make("Contacts").AddComponent<UserConnectionManager>();
        contacts.nicknameInput = Field("Nickname", userList);
        contacts.mobileInput = Field("Mobile", userList);
        contacts.userIndexParent = Make("UserIndexParent", userList);
        // The row template sits under an inactive Prefabs object, so its scripts get neither Start
        // nor Update.
        var userIndex = Make("UserIndex", Make("Prefabs", null, false));
        var row = userIndex.AddComponent<UserIndexManager>();
        row.nickNameText = Make("NickNameText", userIndex).AddComponent<Text>();
        row.mobileText = Make("MobileText", userIndex).AddComponent<Text>();
        contacts.userIndexPrefeb = userIndex;
        gameManager.userConnectionManager = contacts;

        // Resting reading: gravity along -z with no sideways tilt. The accel commands in the shake
        // tests return to this value.
        Input.acceleration = new Vector3(0, 0, -1);
        // This first frame runs Start on every active script before any command arrives.
        Frame();
    }

    /// <summary>
    /// Advances one 1/60 s frame, then clears the pressed key and the touches so each input lasts
    /// exactly one frame.
    /// </summary>
    static void Frame()
    {
        EngineLoop.Step(1f / 60);
        Input.keyDown = KeyCode.None;
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// The first word picks the action and the rest are its arguments. Every command except wait
    /// ends with one frame, so scripts see the input.
    /// </summary>
    public static void Do(string line)
    {
        var words = line.Split(' ');
        // Parses the i-th word with the invariant culture, so "0.5" means one half whatever the
        // machine's locale.
        float Number(int i) => float.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "type":
                // Everything after the object name becomes the text, so a value may contain
                // spaces.
                objects[words[1]].GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                break;
            case "click":
                // Finds the first MonoBehaviour on the object with a public method of that name;
                // if none has one, First throws.
                var behaviour = objects[words[1]].GetComponents<MonoBehaviour>().First(b => b.GetType().GetMethod(words[2]) != null);
                var method = behaviour.GetType().GetMethod(words[2]);
                // A method with one parameter receives the fourth word, or an empty string when it
                // is absent. Any other method gets no arguments.
                method.Invoke(behaviour, method.GetParameters().Length == 1 ? new object[] { words.Length > 3 ? words[3] : "" } : null);
                break;
            case "active":
                objects[words[1]].SetActive(bool.Parse(words[2]));
                break;
            case "key":
                Input.keyDown = Enum.Parse<KeyCode>(words[1]);
                break;
            case "swipe":
                // A swipe takes two frames: a touch begins at centre, then ends offset by the two
                // numbers. For example, "swipe -100 0" ends at (440, 960).
                Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = centre } };
                Frame();
                Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(centre.x + Number(1), centre.y + Number(2)) } };
                break;
            case "accel":
                Input.acceleration = new Vector3(Number(1), Number(2), Number(3));
                break;
            case "wait":
                // Runs round(seconds × 60) frames: "wait 0.2" gives 12 and "wait 1.1" gives 66. It
                // returns early, so no extra frame is added.
                for (int i = 0; i < Math.Round(Number(1) * 60); i++) Frame();
                return;
            case "show":
                foreach (var root in EngineLoop.roots) Show(root, 0);
                break;
            default:
                // An unknown command is reported, and the closing frame still runs.
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        Frame();
    }

    /// <summary>
    /// Prints the active part of the tree, indented two spaces per level; an inactive object hides
    /// its whole subtree. An InputField's text wins over a Text on the same object, and an Image
    /// appends its colour.
    /// </summary>
    static void Show(Transform t, int depth)
    {
        var o = t.gameObject;
        if (!o.activeSelf) return;
        var field = o.GetComponent<InputField>();
        var text = field != null ? field.text : o.GetComponent<Text>()?.text;
        var image = o.GetComponent<Image>();
        Console.WriteLine(new string(' ', 2 * depth) + o.name + (text != null ? " \"" + text + "\"" : "") + (image != null ? " " + image.color : ""));
        foreach (Transform child in t) Show(child, depth + 1);
    }
}
