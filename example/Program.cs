// Does the engine's part for the scripts in src/: builds the Menu and Gameplay scenes in code, as
// their scene files would hold them, runs frames of 1/30 s and takes one typed command a line
// (README lists them). The tests drive it through Begin and Do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static System.FormattableString;

public static class Program
{
    /// <summary>
    /// Each Step moves Time.time on by this much, and Run turns seconds into a frame count with it:
    /// "wait 0.1" is Math.Round(3.0) = 3 frames, and "wait 2.1" is 63 frames.
    /// </summary>
    const float FrameTime = 1f / 30;
    /// <summary>
    /// Clips named here get a length of 0.2 s and every other clip gets 2 s; an AudioSource stays
    /// isPlaying until Time.time passes the play time plus that length.
    /// </summary>
    static readonly string[] ShortClips = { "press", "dragSound", "activSound", "sparkS", "MsgSound" };
    /// <summary>
    /// Objects whose activeSelf the Gameplay state lists on its "active:" line; State calls
    /// Find(n).activeSelf on each, so every name here must be one that BuildGameplay adds.
    /// </summary>
    static readonly string[] Shown = { "Future", "WarpFX", "BackFX", "Sparker", "Osci", "FShop", "MarketScreen" };
    /// <summary>
    /// Begin registers each key with SceneManager, so LoadScene works only for these names and
    /// throws for any other.
    /// </summary>
    static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> { ["Menu"] = BuildMenu, ["Gameplay"] = BuildGameplay };
    /// <summary>
    /// Behaviours whose Start has run; Load clears it, so every behaviour of a newly built scene is
    /// started again.
    /// </summary>
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static int frames;
    /// <summary>
    /// nextScene is set by the LoadScene callbacks that Begin registers, and Step loads it only
    /// after a whole frame has run in the current scene.
    /// </summary>
    static string scene, nextScene;
    static List<GameObject> objects;
    /// <summary>
    /// The object whose activeSelf allows a press, and the action the press runs; for Exit that
    /// object is the hidden MarketScreen, not the Exit object itself.
    /// </summary>
    static Dictionary<string, (GameObject shownBy, Action press)> buttons;

    public static void Main()
    {
        Begin();
        Console.Write(State());
        string line;
        // Quit is checked before reading, so after a command that quits the loop ends without
        // taking another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Do(line));
        }
    }

    /// <summary>Starts anew with the Menu scene loaded.</summary>
    public static void Begin()
    {
        // Every piece of shared static state is reset here, because the tests call Begin many
        // times in one process.
        frames = 0;
        Time.time = 0;
        Application.quitRequested = false;
        AudioSource.played.Clear();
        foreach (var name in Scenes.Keys)
        {
            // Each lambda captures its own loop variable, so LoadScene("Gameplay") only records
            // the name, and the loading waits for the end of the frame.
            SceneManager.scenesInBuild[name] = () => nextScene = name;
        }
        Load("Menu");
    }

    /// <summary>Carries out one typed command and returns it echoed, with the state after it.</summary>
    public static string Do(string line)
    {
        var said = "> " + line + "\n";
        try
        {
            // Repeated spaces yield no empty words, so "wait  1" still counts as two words.
            var refused = Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (refused != null)
            {
                // A refused command returns without the state, and the tests compare these replies
                // exactly.
                return said + refused + "\n";
            }
        }
        catch (Exception e)
        {
            // Methods called by reflection throw TargetInvocationException, so the inner message
            // is shown; a bad number such as "wait x" has no inner exception and shows its own.
            // The state still follows the error.
            said += "error: " + (e.InnerException ?? e).Message + "\n";
        }
        return said + State();
    }

    /// <summary>Returns why nothing happens, or null once the command is done.</summary>
    static string Command(string[] words)
    {
        // An empty line gives null, which matches no case; a known verb with the wrong number of
        // words also falls through to the hint.
        switch (words.FirstOrDefault())
        {
            case "wait" when words.Length == 2:
                Run(Number(words[1]), null);
                return null;
            case "click" when words.Length == 2:
            case "drag" when words.Length == 4:
                var target = Find(words[1]);
                // Only the object's own flag is checked; an inactive object is refused as if it
                // were absent.
                if (target == null || !target.activeSelf)
                {
                    return $"no {words[1]} to {words[0]} in {scene}";
                }
                if (words[0] == "click")
                {
                    // OnMouseDown reaches every behaviour on the object, and one frame follows so
                    // that its Update calls see the click.
                    Send(target, "OnMouseDown");
                    Step();
                    return null;
                }
                // The axis holds DY for every frame of the drag and is removed afterwards, so
                // later frames read 0: "drag Warper 1 0.5" is 15 frames, each with OnMouseDrag
                // sent before the Updates and Mouse Y = 1.
                Input.axes["Mouse Y"] = Number(words[2]);
                Run(Number(words[3]), () => Send(target, "OnMouseDrag"));
                Input.axes.Remove("Mouse Y");
                return null;
            case "press" when words.Length == 2:
                if (!buttons.TryGetValue(words[1], out var button) || !button.shownBy.activeSelf)
                {
                    return $"no button {words[1]} to press in {scene}";
                }
                // No frame runs here; a press that calls LoadScene changes the scene only at the
                // next Step, which is why a wait follows "press Start".
                button.press();
                return null;
        }
        return "unknown command; try: wait S, click NAME, drag NAME DY S, press BUTTON";
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale; text that is not a number
    /// throws, and Do reports it.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Run(float seconds, Action beforeUpdates)
    {
        // Zero or negative seconds run no frames, and the loop stops at once when a behaviour asks
        // to quit.
        for (var i = (int)Math.Round(seconds / FrameTime); i > 0 && !Application.quitRequested; i--)
        {
            beforeUpdates?.Invoke();
            Step();
        }
    }

    /// <summary>One frame: Start for each newly active behaviour, Update for each started one that is
    /// active, then a scene that LoadScene asked for.</summary>
    static void Step()
    {
        // Time is computed from the frame count rather than summed, so after n frames it is n/30
        // s.
        Time.time = ++frames * FrameTime;
        Time.deltaTime = FrameTime;
        // The snapshot lets all Starts run before any Update; a behaviour activated during this
        // frame's Updates is skipped and starts on the next frame.
        var behaviours = objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
        foreach (var behaviour in behaviours)
        {
            // HashSet.Add is true only the first time, so Start runs once per scene load, on the
            // first frame the behaviour is active and enabled.
            if (behaviour.isActiveAndEnabled && started.Add(behaviour))
            {
                Call(behaviour, "Start");
            }
        }
        foreach (var behaviour in behaviours)
        {
            if (behaviour.isActiveAndEnabled && started.Contains(behaviour))
            {
                Call(behaviour, "Update");
            }
        }
        if (nextScene != null)
        {
            Load(nextScene);
        }
    }

    static void Send(GameObject target, string message)
    {
        foreach (var behaviour in target.GetComponents<MonoBehaviour>())
        {
            Call(behaviour, message);
        }
    }

    /// <summary>Private methods too, as the engine calls them.</summary>
    static void Call(MonoBehaviour behaviour, string method) =>
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);

    /// <summary>
    /// Returns the first object with that name, or null when none exists.
    /// </summary>
    static GameObject Find(string name) => objects.Find(o => o.name == name);

    static void Load(string name)
    {
        scene = name;
        nextScene = null;
        objects = new List<GameObject>();
        buttons = new Dictionary<string, (GameObject, Action)>();
        started.Clear();
        // The builder must finish before Wire runs, so a field can name an object that is added
        // later in the same builder.
        Scenes[name]();
        foreach (var behaviour in objects.SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            Wire(behaviour);
        }
    }

    /// <summary>Sets each public field left unset: the object of the field's name, or a silent clip or
    /// blank material named after it.</summary>
    static void Wire(MonoBehaviour behaviour)
    {
        // Only fields still null are filled, so a reference set by a builder (Market.OpenMarket)
        // is kept; value-type fields are never null and are skipped, and a GameObject field with
        // no object of its name stays null.
        foreach (var field in behaviour.GetType().GetFields().Where(f => f.GetValue(behaviour) == null))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(behaviour, Find(field.Name));
            }
            else if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(behaviour, new AudioClip { name = field.Name, length = ShortClips.Contains(field.Name) ? 0.2f : 2 });
            }
            else if (field.FieldType == typeof(Material))
            {
                field.SetValue(behaviour, new Material { name = field.Name });
            }
        }
    }

    /// <summary>
    /// A component's [RequireComponent] types are added before it; the object joins the scene that
    /// is loading.
    /// </summary>
    static GameObject Add(string name, params Type[] components)
    {
        var added = new GameObject(name);
        foreach (var type in components)
        {
            added.AddComponent(type);
        }
        objects.Add(added);
        return added;
    }

    static void BuildMenu()
    {
        Add("Main Camera", typeof(Camera), typeof(CameraField));
        Add("Title", typeof(Image), typeof(ImageFader));
        var start = Add("Start", typeof(StartFunction));
        // The button's own object allows the press, and the bound method runs on that object's
        // component.
        buttons["Start"] = (start, start.GetComponent<StartFunction>().TheScene);
        var quit = Add("Quit", typeof(Quit));
        buttons["Quit"] = (quit, quit.GetComponent<Quit>().Quitter);
    }

    static void BuildGameplay()
    {
        Add("Main Camera", typeof(Camera));
        Add("MainFrame", typeof(WarpTable));
        Add("BackLight", typeof(MeshRenderer));
        Add("Window", typeof(MeshRenderer));
        Add("RoomLight", typeof(Light));
        var warper = Add("Warper", typeof(WarperAction), typeof(CapsuleCollider));
        // The lever starts at x = -60 degrees: the half angle is -30, so rotation.x = sin(-30°) =
        // -0.5, which State prints as -0.500.
        warper.transform.Rotate(-60, 0, 0);
        foreach (var name in new[] { "Sparker", "WarpFX", "BackFX", "Future" })
        {
            Add(name);
        }
        for (var digit = 1; digit <= 4; digit++)
        {
            // At -81 degrees State reads digit (−81 + 81) / 18 = 0; y = -9 reads 4.
            Add("Year" + digit).transform.Rotate(0, -81, 0);
        }
        Add("Osci", typeof(Osci), typeof(MeshRenderer));
        Add("Msg", typeof(TextMesh));
        var shop = Add("FShop", typeof(Market));
        var screen = Add("MarketScreen");
        // Set before Wire runs, so Wire keeps it instead of looking up an object named OpenMarket.
        shop.GetComponent<Market>().OpenMarket = screen;
        // Both start hidden, so "click FShop" and "press Exit" are refused until something shows
        // them.
        shop.SetActive(false);
        screen.SetActive(false);
        var exit = Add("Exit", typeof(ShopExit));
        buttons["Exit"] = (screen, exit.GetComponent<ShopExit>().Exitus);
        var reset = Add("Reset");
        buttons["Reset"] = (reset, warper.GetComponent<WarperAction>().Resetter);
    }

    static string State()
    {
        // Camera.main is the most recently constructed camera, the loaded scene's Main Camera.
        var state = Invariant($"scene={scene} t={Time.time:0.00} fov={Camera.main.fieldOfView:0.0}");
        if (scene == "Menu")
        {
            state += Invariant($" alpha={Find("Title").GetComponent<Image>().color.a:0.00}");
        }
        else
        {
            // The wheels start at -81 degrees and one digit is 18 degrees; Year4 is the thousands.
            var year = string.Concat(new[] { 4, 3, 2, 1 }.Select(i => ((int)Math.Round((Find("Year" + i).transform.eulerAngles.y + 81) / 18) % 10 + 10) % 10));
            var osci = Find("Osci");
            // The text is null until something sets it; splitting on any whitespace and rejoining
            // puts a multi-line message on the single osci line.
            var text = Find("Msg").GetComponent<TextMesh>().text ?? "";
            state += Invariant($" backlight={Find("BackLight").GetComponent<Renderer>().material.color.a:0.00} light={Find("RoomLight").GetComponent<Light>().intensity:0.0}")
                + Invariant($" lever={Find("Warper").transform.rotation.x:0.000} warp={Find("MainFrame").GetComponent<WarpTable>().WarpMode} year={year}")
                + "\nactive: " + string.Join(" ", Shown.Where(n => Find(n).activeSelf))
                + Invariant($"\nosci: {osci.GetComponent<Renderer>().material.name} {osci.transform.localScale.x:0.000} ")
                + string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        }
        // Each sound is shown as clip@pitch, and clearing afterwards means each reply lists only
        // the sounds since the previous one.
        state += "\nsounds: " + string.Join(" ", AudioSource.played.Select(p => Invariant($"{p.clip.name}@{p.pitch:0.00}"))) + "\n";
        AudioSource.played.Clear();
        return Application.quitRequested ? state + "quit\n" : state;
    }
}
