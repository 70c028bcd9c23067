/*
 * Each test sets the static game values, registers the two scene builders and loads a scene. It
 * then plays typed commands through Game.Do and checks objects it looks up by name or tag. Play
 * drops the status text that Do returns, so the checks read components directly. Hidden canvases
 * stay active, so Get still finds them, while Get on an inactive object fails on a null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so that the tests run one at a time: the engine and the game keep state in statics.
public class GameTests
{
    static void Open(string scene)
    {
        (Global.level, Global.successPin, Rotate.speed, Engine.Quit) = (1, 10, 90, false);
        Game.Register();
        Engine.Load(scene);
    }

    static void Play(params string[] commands) => Array.ForEach(commands, c => Game.Do(c));
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static GameObject[] Pins => GameObject.FindGameObjectsWithTag("Pin");
    static string Score => Get<Text>("Canvas").text;

    [Fact]
    public void LoadingShowsTextThenLoadsMain()
    {
        Open("Loading");
        var text = Get<Loading>("Loading").loadText;
        // 1.9 s is 114 frames with the text still hidden; 2.4 s more (258 frames in all) shows it
        // while the scene is still Loading, and 0.2 s more reaches Main.
        Play("wait 1.9");
        Assert.False(text.activeSelf);
        Play("wait 2.4");
        Assert.True(text.activeSelf);
        Assert.Equal("Loading", Engine.Scene);
        Play("wait 0.2");
        Assert.Equal("Main", Engine.Scene);
    }

    [Fact]
    public void ClickFiresPinThatSticksAndTurnsWithCircle()
    {
        Open("Main");
        Play("wait 0.5", "click", "click", "wait 0.2");
        var stuck = Pins[0].transform.position;
        Assert.Equal(2, Pins.Length);
        // To three decimal places, the stuck pin lies 1.5 from the circle's centre.
        Assert.Equal(1.5f, Vector3.Distance(stuck, GameObject.Find("CircleMain").transform.position), 3);
        Assert.Equal("1", Score);
        // A quarter turn clockwise in a second.
        Play("wait 1");
        // A clockwise quarter turn takes (x, y) to (y, -x), so a pin stuck at (0, -1.5) would move
        // to (-1.5, 0).
        Assert.Equal(stuck.y, Pins[0].transform.position.x, 2);
        Assert.Equal(-stuck.x, Pins[0].transform.position.y, 2);
    }

    [Fact]
    public void WinningLevelShowsSkipDialogThatRaisesLevel()
    {
        Open("Main");
        Play("wait 0.5");
        for (int i = 0; i < 10; i++)
        {
            Play("click", "wait 0.3");
        }
        Assert.False(Get<Canvas>("skipCanvas").enabled);
        Play("wait 1");
        Assert.True(Get<Canvas>("skipCanvas").enabled);
        var green = Get<SpriteRenderer>("CircleMain").color;
        // Only the order of the channels is checked, so any greenish colour passes.
        Assert.True(green.g > green.r && green.r > green.b);
        Play("press SkipBtn", "wait 0.1");
        Assert.Equal((2, 11, 106), (Global.level, Global.successPin, Rotate.speed));
        Assert.Equal("难度2", Get<Text>("levelUpCanvas").text);
        // From level 5 on the target grows by half a pin.
        (Global.level, Global.successPin) = (5, 1);
        Play("wait 0.5", "click", "wait 1.5", "press SkipBtn");
        Assert.Equal((6, 1.5f, 138), (Global.level, Global.successPin, Rotate.speed));
    }

    [Fact]
    public void EscapeOpensQuitDialog()
    {
        Open("Main");
        Play("wait 0.5", "esc", "click");
        Assert.True(Get<Canvas>("QuitDialog").enabled);
        // A single pin shows that the click made while the dialog was open fired nothing.
        Assert.Single(Pins);
        Play("press Cancel");
        Assert.False(Get<Canvas>("QuitDialog").enabled);
        Play("esc", "press Quit");
        Assert.True(Engine.Quit);
    }

    // The second pin lands a full turn after the first, head on head.
    [Fact]
    public void PinHittingAnotherEndsRound()
    {
        Open("Main");
        // At speed 90, a quarter turn a second, the 4 s wait is exactly 360 degrees.
        Play("wait 0.5", "click", "wait 4", "click", "wait 0.3");
        Assert.Equal("1", Score);
        Assert.Equal(Color.black, Get<SpriteRenderer>("CircleMain").color);
        Assert.All(Pins[1].GetComponentsInChildren<SpriteRenderer>(), r => Assert.Equal(Color.white, r.color));
        Assert.False(Get<Canvas>("CanvasRE").enabled);
        Play("wait 0.4", "click");
        Assert.True(Get<Canvas>("CanvasRE").enabled);
        Assert.Equal(3, Pins.Length);
        Assert.False(Get<Rotate>("CircleMain").enabled);
        // The third pin wins the level, the fourth hits the first within the second after it.
        Global.successPin = 3;
        Play("press RestartBtn", "wait 0.5", "click", "wait 3.5", "click", "wait 0.45", "click", "wait 1.5");
        // The round is won and then lost, so the restart canvas must be up and the skip canvas
        // must stay hidden.
        Assert.True(Get<Canvas>("CanvasRE").enabled);
        Assert.False(Get<Canvas>("skipCanvas").enabled);
    }

    [Fact]
    public void RestartReloadsMainKeepingLevel()
    {
        Open("Main");
        Global.level = 3;
        // The level is set before the round ends, so the text after the reload shows level 3 while
        // the score and pins start over.
        Play("wait 0.5", "click", "wait 4", "click", "wait 1", "press RestartBtn", "wait 0.1");
        Assert.Equal("0", Score);
        Assert.Single(Pins);
        Assert.Equal("难度3", Get<Text>("levelUpCanvas").text);
    }
}
