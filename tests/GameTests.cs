/*
 * Plays the game through Program.Begin and Program.Do and reads each reply's state text with
 * Value, Number and Shown. Deeper states are reached by chaining helpers: Gameplay loads the
 * scene, Pulled powers the room and pulls the lever, and Warped waits for Osci. Until repeats a
 * command until a check on its reply holds. Since the engine state is static, each test starts
 * with Begin and the tests never run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The engine's state is static, so one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job played on typed commands through the example's own scenes and frame loop.</summary>
public class GameTests
{
    static string Do(string command) => Program.Do(command);

    /// <summary>What follows "label=" in the state, or the rest of the line that starts "label:".</summary>
    static string Value(string state, string label) => Regex.Match(state, $@"(?m)(?<!\S){label}=(\S+)|^{label}: ?(.*)$").Groups.Values.Skip(1).First(g => g.Success).Value;

    static float Number(string state, string label) => float.Parse(Value(state, label), CultureInfo.InvariantCulture);

    static bool Shown(string state, string name) => Value(state, "active").Split(' ').Contains(name);

    /// <summary>Repeats the command until its state passes the check, and returns every state on the way.</summary>
    static List<string> Until(string command, Func<string, bool> check)
    {
        // The command runs at least once and at most 2000 times before the test fails; the
        // returned list ends with the state that passed.
        var states = new List<string>();
        while (states.Count == 0 || !check(states[^1]))
        {
            Assert.True(states.Count < 2000, command + " never brought the awaited state");
            states.Add(Do(command));
        }
        return states;
    }

    static void Gameplay()
    {
        Program.Begin();
        // The press only records the scene; the 3 frames of "wait 0.1" load Gameplay at the end of
        // the first frame and start its behaviours in the next.
        Do("press Start");
        Do("wait 0.1");
    }

    static string Pulled()
    {
        Gameplay();
        // The click powers the room, and the lever is dragged only after 2.1 s, the time
        // PowerSwitchLightsTheRoomAndFreesTheLever waits for the light to reach 4.
        Do("click MainFrame");
        Do("wait 2.1");
        return Do("drag Warper 1 0.5");
    }

    static List<string> Warped()
    {
        Pulled();
        return Until("wait 0.5", s => Shown(s, "Osci"));
    }

    [Fact]
    public void MenuCameraWidensFromFifty()
    {
        Program.Begin();
        // Just after 1 s the field of view lies in 50 to 50.5; two more seconds must add exactly
        // 1, compared to 2 decimals.
        var first = Number(Do("wait 1"), "fov");
        Assert.InRange(first, 50f, 50.5f);
        Assert.Equal(first + 1, Number(Do("wait 2"), "fov"), 2);
    }

    [Fact]
    public void TitleFadesInHoldsAndFadesOut()
    {
        Program.Begin();
        // The times add up: about half at 2.5 s, full at 5.1 s and still at 17.1 s, half again at
        // 21.1 s and 0 at 25.1 s.
        Assert.InRange(Number(Do("wait 2.5"), "alpha"), 0.4f, 0.6f);
        Assert.Equal(1, Number(Do("wait 2.6"), "alpha"));
        Assert.Equal(1, Number(Do("wait 12"), "alpha"));
        Assert.InRange(Number(Do("wait 4"), "alpha"), 0.4f, 0.6f);
        Assert.Equal(0, Number(Do("wait 4"), "alpha"));
    }

    [Fact]
    public void StartLoadsGameplay()
    {
        Program.Begin();
        Do("press Start");
        Assert.Equal("Gameplay", Value(Do("wait 0.1"), "scene"));
    }

    [Fact]
    public void QuitQuits()
    {
        Program.Begin();
        Assert.EndsWith("\nquit\n", Do("press Quit"));
    }

    [Fact]
    public void PowerSwitchLightsTheRoomAndFreesTheLever()
    {
        Gameplay();
        Do("click MainFrame");
        var flash = Do("wait 0.6");
        Assert.Equal(1, Number(flash, "backlight"));
        Assert.Contains("powerS@", flash);
        Assert.Equal(0, Number(flash, "light"));
        Assert.Equal(4, Number(Do("wait 1.5"), "light"));
        // Once the room is lit, the lever must leave its starting -0.500; after power off, a drag
        // must leave it where it was.
        var dragged = Value(Do("drag Warper -1 0.1"), "lever");
        Assert.NotEqual("-0.500", dragged);

        var off = Do("click MainFrame");
        Assert.Equal(0, Number(off, "light"));
        Assert.Equal(0, Number(off, "backlight"));
        Assert.Equal(dragged, Value(Do("drag Warper 1 0.2"), "lever"));
    }

    [Fact]
    public void LeverStartsTheWarpOnlyWhenFree()
    {
        Gameplay();
        // Before power is on, the lever stays at its starting -0.500.
        Assert.Equal("-0.500", Value(Do("drag Warper 1 0.5"), "lever"));
        Do("click MainFrame");
        Do("wait 2.1");
        var pulled = Do("drag Warper 1 0.5");
        Assert.Equal("True", Value(pulled, "warp"));
        Assert.True(Shown(pulled, "Sparker"));
        Assert.Contains("sparkS@", pulled);
        var lever = Value(pulled, "lever");
        Assert.Equal(lever, Value(Do("drag Warper -1 0.5"), "lever"));
        Until("wait 0.5", s => Value(s, "warp") == "False");
        Assert.Equal(lever, Value(Do("drag Warper -1 0.5"), "lever"));
    }

    [Fact]
    public void ForwardWarpRollsTheYearsTo2044ThenShowsOsci()
    {
        var states = Warped();
        Assert.Contains(states, s => Shown(s, "WarpFX") && Shown(s, "Future"));
        // The current calendar year is put first, so the years must climb from it without falling
        // and without passing 2044, and must end at 2044.
        var years = states.Select(s => int.Parse(Value(s, "year"))).Prepend(DateTime.Now.Year).ToList();
        Assert.Equal(2044, years[^1]);
        Assert.All(years.Zip(years.Skip(1)), pair => Assert.InRange(pair.Second, pair.First, 2044));
    }

    [Fact]
    public void OsciScalesInChimesAndTalksThroughToTheShop()
    {
        var lines = new[]
        {
            ("Talk", "Welcome to the year 2044"), ("Talk", "My name is OSCILLO."), ("LookDown", "... ... ..."),
            ("TalkSerious", "Looks like your device couldn't handle the warpforce."), ("Talk", "Good thing that we are in the future."),
            ("Talk", "You can get the new parts from the FUTURESHOP."), ("Wink", "Let me show you."),
        };
        Warped();
        // The osci line is material, scale and text; the scale is checked as it stands when the
        // first line appears.
        var states = Until("wait 0.1", s => Value(s, "osci").Contains("Welcome"));
        Assert.Contains(states, s => s.Contains("MsgSound@1.00"));
        Assert.InRange(float.Parse(Value(states[^1], "osci").Split(' ')[1], CultureInfo.InvariantCulture), 0.08f, 0.098f);
        Do("click Osci");
        states.Add(Do("wait 0.6"));
        Assert.EndsWith(lines[1].Item2, Value(states[^1], "osci"));
        states.AddRange(Until("wait 0.1", s => Shown(s, "FShop")));

        // Split(' ', 3) keeps the message whole as the third part, and states without a message
        // are dropped.
        var osci = states.Select(s => Value(s, "osci").Split(' ', 3)).Where(o => o.Length == 3 && o[2] != "").ToList();
        // A text is kept only when it differs from the one before, so a line shown over several
        // frames counts once.
        var said = osci.Select(o => o[2]).Where((text, i) => i == 0 || text != osci[i - 1][2]).ToArray();
        Assert.Equal(lines.Select(l => l.Item2), said);
        Assert.All(lines, l => Assert.Contains(osci, o => o[0] == l.Item1 && o[2] == l.Item2));
    }

    [Fact]
    public void MarketOpensOnFShopAndExitCloses()
    {
        Warped();
        Until("wait 1", s => Shown(s, "FShop"));
        Assert.True(Shown(Do("click FShop"), "MarketScreen"));
        Assert.False(Shown(Do("press Exit"), "MarketScreen"));
    }

    [Fact]
    public void ReturnRollsTheYearsBackAndFreesTheLever()
    {
        Warped();
        Do("press Reset");
        // After Reset, a downward drag starts the return warp.
        Assert.Equal("True", Value(Do("drag Warper -1 1"), "warp"));
        Until("wait 0.1", s => Shown(s, "BackFX"));
        var back = Until("wait 0.1", s => !Shown(s, "BackFX"))[^1];
        Assert.Equal(DateTime.Now.Year.ToString(), Value(back, "year"));
        Assert.False(Shown(back, "Future"));
        Assert.Equal("False", Value(back, "warp"));
        var again = Do("drag Warper 1 1");
        Assert.Equal("True", Value(again, "warp"));
        // A second forward pull still starts a warp but plays no spark sound.
        Assert.DoesNotContain("sparkS@", again);
    }

    [Fact]
    public void TypedInputThatFitsNothingChangesNothing()
    {
        Gameplay();
        Assert.Equal("> jump\nunknown command; try: wait S, click NAME, drag NAME DY S, press BUTTON\n", Do("jump"));
        Assert.Equal("> click Nobody\nno Nobody to click in Gameplay\n", Do("click Nobody"));
        // FShop exists but is hidden, and it gets the same refusal as an object that does not
        // exist.
        Assert.Equal("> click FShop\nno FShop to click in Gameplay\n", Do("click FShop"));
        Assert.Equal("> press Exit\nno button Exit to press in Gameplay\n", Do("press Exit"));
    }
}
