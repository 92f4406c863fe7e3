/*
 * Drives the menu and level scenes through scripted input lines and checks the labels, highlight,
 * settings flags, scene changes and HUD that result. Each test starts a scene through Host, feeds
 * input with Host.RunLine, and then inspects Unity objects it finds by type or name.
 * MenuController keeps its state and highlighted choice in static fields, so the constructor
 * resets them through reflection before every test, and some tests set them directly to start at
 * the level list. The Settings flags are static as well, so the tests that depend on them set them
 * first. Sixty frames count as one second of game time, since x60 moves the clock from 1:00 to
 * 0:59.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TorvaLix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The level list's labels in display order; two tests compare them as whole arrays, so any
    /// change in count or order fails both.
    /// </summary>
    static readonly string[] kLevelList = { "Level 1", "Level 2", "Level 3", "Level 4", "Back" };

    public MenuTests()
    {
        // xUnit builds a new instance for each test, so this reset runs before every test; state 0
        // with choice 0 is Init with the first entry highlighted.
        SetMenu(0, 0);
    }

    /// <summary>
    /// The menu's static state and highlight outlive scenes and tests; 0 is Init, 6 the level list.
    /// </summary>
    static void SetMenu(int state, int choice)
    {
        // Both fields are private and static, so lookups need NonPublic with Static, and SetValue
        // takes a null target.
        const BindingFlags kStatic = BindingFlags.Static | BindingFlags.NonPublic;
        FieldInfo field = typeof(MenuController).GetField("state", kStatic);
        // Enum.ToObject gives the value the field's own enum type rather than leaving it a plain
        // int.
        field.SetValue(null, Enum.ToObject(field.FieldType, state));
        typeof(MenuController).GetField("_selectedChoice", kStatic).SetValue(null, choice);
    }

    static void Menu()
    {
        // Five frames pass with no input before any test presses anything.
        Host.Register();
        Host.Start("MenuScene");
        Host.RunLine("x5");
    }

    /// <summary>
    /// Holds the input one frame, then releases it for one.
    /// </summary>
    static void Press(string line)
    {
        Host.RunLine(line);
        // Pressing through this helper puts an empty frame between two presses of the same input,
        // so each one counts separately.
        Host.RunLine("");
    }

    static string[] Labels()
    {
        // Order follows FindObjectsOfType, and the exact-array asserts depend on it matching the
        // display order.
        return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text.Length > 0)
            .Select(t => t.text).ToArray();
    }

    static string Highlighted()
    {
        // The highlight is the one Text whose RGB is pure white, and alpha is ignored; Single
        // throws if none or several are white, so that failure also means the highlight broke.
        return UnityEngine.Object.FindObjectsOfType<Text>().Single(t => t.color.r == 1 && t.color.g == 1 && t.color.b == 1).text;
    }

    static Text Hud(string name)
    {
        // Single throws when the name is missing or appears more than once.
        return UnityEngine.Object.FindObjectsOfType<Text>().Single(t => t.name == name);
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    static float Brightness(int player)
    {
        // Reads the z of the material's _HSVAAdjust vector; the tests expect 0 for the witch under
        // control and -0.5 for the idle one.
        return Play.Player(player).GetComponent<SpriteRenderer>().material.GetVector("_HSVAAdjust").z;
    }

    [Fact]
    public void TitlePromptLeadsToTheModeChoiceWhoseHighlightWrapsBothWays()
    {
        Menu();
        Assert.Equal(new[] { "Press Space" }, Labels());

        Press("p0interact");
        Assert.Equal(new[] { "Co-op Mode", "Single-player Mode" }, Labels());
        Assert.Equal("Co-op Mode", Highlighted());
        // The y axis runs downward, so y=1 moves from Co-op to Single-player.
        Press("p0y=1");
        Assert.Equal("Single-player Mode", Highlighted());
        // Player 1's input also moves the highlight, and stepping down past the last entry wraps
        // back to the first.
        Press("p1y=1");
        Assert.Equal("Co-op Mode", Highlighted());
        // Up from the first entry wraps to the last.
        Press("p0y=-1");
        Assert.Equal("Single-player Mode", Highlighted());
    }

    [Fact]
    public void ModesSetTheFlagsShowTheirControlsAndBackHighlightsTheLastMode()
    {
        // Both flags start true, so the false asserts below show that choosing Single-player
        // clears them.
        Settings.CoopEnabled = Settings.MinigamesEnabled = true;
        Menu();
        Press("p0interact");
        Press("p0y=1");
        // Player 1 confirms the mode, which hides every label and shows the controls image for
        // that mode.
        Press("p1interact");

        Assert.False(Settings.CoopEnabled);
        Assert.False(Settings.MinigamesEnabled);
        Assert.Contains("UI/ControlsSingle", Play.Icons());
        Assert.DoesNotContain("UI/ControlsMulti", Play.Icons());
        Assert.Empty(Labels());

        // Return leaves the controls screen for the level list, with Level 1 highlighted.
        Press("Return");
        Assert.Equal(kLevelList, Labels());
        Assert.Equal("Level 1", Highlighted());
        Press("p0y=-1");
        // Up from Level 1 wraps to Back, the fifth entry.
        Assert.Equal("Back", Highlighted());
        Press("p0interact");
        // Back reopens the mode choice on the mode last chosen, not on the first entry.
        Assert.Equal("Single-player Mode", Highlighted());

        Press("p0y=-1");
        Press("p0interact");
        Assert.True(Settings.CoopEnabled);
        Assert.True(Settings.MinigamesEnabled);
        Assert.Contains("UI/ControlsMulti", Play.Icons());
        Assert.DoesNotContain("UI/ControlsSingle", Play.Icons());
    }

    [Fact]
    public void ChoosingALevelFadesOutForASecondThenLoadsItOnlyOnce()
    {
        Menu();
        // Jumps straight to the level list with Level 1 highlighted instead of navigating there.
        SetMenu(6, 0);
        // The second entry is highlighted; the end of the test expects its scene to be Level1-3.
        Press("p0y=1");
        Host.RunLine("p0interact");
        // Counting one frame per line, the confirm is 30 frames old here, about half of a
        // one-second fade, so alpha sits near 0.5.
        Host.RunLine("x29");
        Image fader = Play.Find<ScreenFader>().GetComponent<Image>();
        Assert.InRange(fader.color.a, 0.4f, 0.6f);
        Press("p0y=1");
        // A second choice during the fade must neither change the target nor start another load.
        Press("p0interact");
        // The confirm is now 56 frames old, short of 60, so the menu is still loaded; ten more
        // frames pass the second.
        Host.RunLine("x22");
        Assert.Equal("MenuScene", Scene());

        Host.RunLine("x10");
        Assert.Equal("Level1-3", Scene());
        // Exactly one GameController means the extra confirm did not stack a second load.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameController>());
    }

    [Fact]
    public void RoundClockCountsDownTicksTheLastTenSecondsThenReturnsToTheLevelList()
    {
        // The menu is set to the level list so that, when the round ends, the menu reopens there,
        // as the last assert checks.
        SetMenu(6, 0);
        Play.Level();
        Image radial = UnityEngine.Object.FindObjectsOfType<Image>().Single(i => i.name == "TimeRadial");
        Text timer = Hud("TimerText");
        Assert.Equal("1:00", Hud("ClockText").text);
        Assert.InRange(radial.fillAmount, 0f, 0.01f);
        Assert.Equal("0", Hud("PotionCounter").text);
        Assert.False(timer.enabled);

        // The HUD counter picks up the count on the frames that follow.
        GameController.Instance.PotionCount = 2;
        Host.RunLine("x60");
        Assert.Equal("0:59", Hud("ClockText").text);
        Assert.Equal("2", Hud("PotionCounter").text);
        // One second of sixty: 1/60 ≈ 0.0167, inside 0.016 to 0.018.
        Assert.InRange(radial.fillAmount, 0.016f, 0.018f);

        // 3000 more frames is 50 seconds, 51 in all, which leaves 0:09; the tick has played twice
        // by then, once for each remaining second from 10 down.
        string ticks = Play.Capture(() => Host.RunLine("x3000"));
        Assert.Equal("0:09", Hud("ClockText").text);
        Assert.True(timer.enabled);
        Assert.Equal("9", timer.text);
        Assert.Equal(2, Regex.Matches(ticks, @"\[audio\] Sfx/timer").Count);

        // Nine more seconds reach 0:00, for ten ticks in all; timeScale drops to 0 and the radial
        // is full.
        ticks += Play.Capture(() => Host.RunLine("x540"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("0:00", Hud("ClockText").text);
        Assert.False(timer.enabled);
        Assert.InRange(radial.fillAmount, 0.99f, 1.01f);
        Assert.Equal(10, Regex.Matches(ticks, @"\[audio\] Sfx/timer").Count);

        Host.RunLine("x100");
        // A hundred frames after the clock stops, the level is still loaded; within 30 more the
        // menu is back.
        Assert.Equal("Level1-1", Scene());
        Host.RunLine("x30");
        Assert.Equal("MenuScene", Scene());
        Assert.Equal(kLevelList, Labels());
    }

    [Fact]
    public void SwitchHandsInputToTheOtherWitchAndGreysTheIdleOne()
    {
        Play.Level(coop: false);
        float x0 = Play.Player(0).transform.position.x, x1 = Play.Player(1).transform.position.x;
        // In single-player the p1 line drives the selected witch, which is witch 0 at first, while
        // witch 1 stays put.
        Host.RunLine("x10 p1x=-1");
        Assert.True(Play.Player(0).transform.position.x < x0 - 30);
        Assert.Equal(x1, Play.Player(1).transform.position.x);
        Assert.Equal(0, Brightness(0));
        Assert.Equal(-0.5f, Brightness(1));

        x0 = Play.Player(0).transform.position.x;
        Press("switch");
        // After the switch, p0 input drives witch 1 and witch 0 stays where it was.
        Host.RunLine("x10 p0x=-1");
        Assert.Equal(1, GameController.Instance.SelectedPlayer);
        Assert.Equal(x0, Play.Player(0).transform.position.x);
        Assert.True(Play.Player(1).transform.position.x < x1 - 30);
        Assert.Equal(-0.5f, Brightness(0));
        Assert.Equal(0, Brightness(1));
    }

    [Fact]
    public void NoSwitchingInCoopOrWhileTheClockIsStopped()
    {
        Host.Register();
        // Host.Start is used here instead of Play.Level, so the tutorial page stays up and the
        // clock is stopped when switch is pressed.
        Settings.CoopEnabled = Settings.MinigamesEnabled = false;
        Host.Start(Scenes.kLevels[0]);
        Host.RunLine("x5");
        Press("switch");
        Assert.Equal(0, GameController.Instance.SelectedPlayer);

        // Co-op with the clock running refuses the switch as well.
        Play.Level(coop: true);
        Press("switch");
        Assert.Equal(0, GameController.Instance.SelectedPlayer);
    }

    [Fact]
    public void TutorialPageHoldsTheClockUntilEitherWitchInteracts()
    {
        Host.Register();
        Host.Start(Scenes.kLevels[0]);
        // Sixty frames behind the tutorial page leave the clock at 1:00 and timeScale at 0.
        Host.RunLine("x60");
        Assert.Equal("1:00", Hud("ClockText").text);
        Assert.Equal(0, Time.timeScale);

        // Player 1's interact is enough to dismiss the page.
        Host.RunLine("p1interact");
        Host.RunLine("x61");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0:59", Hud("ClockText").text);
        Assert.DoesNotContain("UI/TutorialPage", Play.Icons());
    }
}
