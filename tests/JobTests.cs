/*
 * Plays whole jobs of the game through Play. Commands such as wait, click, press, cube, down,
 * move, up and screen go in, and assertions read the shown lines back through Show, Shows, Value,
 * Board, Score and Cubes. Most tests wait 5 s for a full board before acting. Faces gathers the
 * CubeColorPlane planes on the negative-z side, and Pressed counts the '*' marks in the rows that
 * Play.IsBoardRow accepts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the design, played through the host's commands.</summary>
public class JobTests
{
    static UnitPlaneUtil[] Faces() => UnityEngine.Object.FindObjectsOfType(typeof(UnitPlaneUtil)).Cast<UnitPlaneUtil>()
        .Where(u => u.name == "CubeColorPlane" && u.transform.position.z < 0).ToArray();

    static int Pressed(Play p) => p.Show().Where(Play.IsBoardRow).Sum(l => l.Count(c => c == '*'));

    [Fact]
    public void StartFillsTheBoardAndRestartRecordsAFailure()
    {
        var p = new Play().Do("wait 1");
        Assert.Equal(0, p.Cubes);
        Assert.Contains(p.Show(), l => l.StartsWith("Title") && l.EndsWith("\"キューブ崩し\""));
        p.Do("wait 4");
        Assert.True(p.Shows("camera (0.00, 0.00, -15.00)"));
        Assert.Equal(100, p.Cubes);
        // The five values at x 45 and y 182, 207, 232, 257 and 282 add up to the 100 cubes, and
        // the value at y 312 shows that total.
        Assert.Equal(100, Enumerable.Range(0, 5).Sum(i => int.Parse(p.Value(45, 182 + i * 25))));
        Assert.Equal("100", p.Value(45, 312));
        Assert.Equal(0, p.Score);
        // Clear(1) scores one group. The restart at 285 455 then shows that game's score at 530
        // 245 and refills the board, with the score back at 0.
        int score = p.Clear(1).Score;
        p.Do("click 285 455", "wait 5");
        Assert.Equal(score.ToString(), p.Value(530, 245));
        Assert.Equal(100, p.Cubes);
        Assert.Equal(0, p.Score);
    }

    [Fact]
    public void APressShowsTheGroupAndAClickClearsIt()
    {
        var p = new Play().Do("wait 5");
        var lone = p.Find(false).Value;
        var board = p.Board();
        p.Do($"cube {lone.x} {lone.y}", "wait 1");
        Assert.Equal(board, p.Board());
        Assert.Equal(0, p.Score);

        var (x, y) = p.Find(true).Value;
        // Holding down on a grouped cube marks its group with '*'. Moving off and releasing
        // removes the marks without clearing anything.
        p.Do("down " + Play.At(x, y));
        int n = Pressed(p);
        Assert.True(n >= 2);
        p.Do("move 5 5", "up");
        Assert.Equal(0, Pressed(p));
        p.Do($"cube {x} {y}");
        Assert.True(p.Shows("Spark"));
        p.Do("wait 1");
        Assert.False(p.Shows("Spark"));
        // A group of n scores n squared, so a group of 3 gives 9 and leaves 97 cubes.
        Assert.Equal(n * n, p.Score);
        Assert.Equal(100 - n, p.Cubes);
        Assert.Equal((100 - n).ToString(), p.Value(45, 312));
        var b = p.Board();
        // Each column is read from b[9] to b[0]. The pattern allows colour digits 0 to 4 and then
        // only dots, so in that order no empty cell comes before a cube.
        for (int c = 0; c < 10; c++)
            Assert.Matches("^[0-4]*\\.*$", string.Concat(Enumerable.Range(0, 10).Select(r => b[9 - r][c])));
    }

    [Fact]
    public void ButtonsAxisAndDragTurnTheBoardAndTheCubesFallDown()
    {
        var p = new Play().Do("wait 5").Clear(3);
        int score = p.Score;
        // The buttons at 385 and 255, the TurnRight axis at +1 and -1, and an upward drag each
        // turn the board once. The bool is the direction that Play.Turned expects, and each turn
        // costs one point.
        foreach (var (turn, right) in new[] { ("click 385 25", true), ("click 255 25", false), ("press TurnRight=1", true), ("press TurnRight=-1", false), ("drag", true) })
        {
            var b = p.Board();
            if (turn == "drag") p.Do("down 100 240", "move 100 200", "move 100 100", "up"); else p.Do(turn);
            p.Do("wait 3");
            Assert.Equal(Play.Turned(b, right), p.Board());
            Assert.Equal(--score, p.Score);
        }
        // Each face's parent ends on a half unit in x. For example, -3.5 % 1 is -0.5, whose
        // absolute value is 0.5.
        Assert.All(Faces(), f => Assert.Equal(0.5f, Math.Abs(f.transform.parent.position.x % 1), 3));
        var still = p.Board();
        p.Do("press Void TurnRight=1", "wait 3");
        Assert.Equal(still, p.Board());
        Assert.Equal(score, p.Score);
    }

    [Fact]
    public void AGameToItsEndShowsTheResultAndItsRecords()
    {
        var p = new Play(3).Do("wait 5", "click 542 81");
        Assert.False(p.Shows("label 530,245"));
        Assert.Equal("end", p.PlayOut());
        int left = p.Cubes, score = p.Score;
        Assert.True(p.Shows($"ResultPlane{left}(Clone)"));
        // The current score's row sits at y = 95 + 25 × left, so 2 cubes left puts it at 145. The
        // title row writes left as a full-width digit, so 3 gives ３.
        Assert.True(p.Shows($"label 530,{95 + 25 * left} 90x25 {score} [Current]"));
        Assert.True(p.Shows($"label 530,310 90x25 残{(char)('０' + left)} [Title]"));
        Assert.True(p.Shows($"label 530,310 90x25 {score} [Current]"));
        p.Do("wait 3");
        Assert.False(p.Shows("ResultPlane"));
        Assert.False(p.Shows("label 530,245"));
        Assert.Equal(0, PlayerPrefs.GetInt("RecordDetail"));
    }

    [Fact]
    public void ADeadEndShowsTheHint()
    {
        var p = new Play(18).Do("wait 5");
        Assert.Equal("dead", p.PlayOut());
        Assert.Null(p.Find(true));
        Assert.True(p.Shows("label 20,350 90x20 多分手詰まり [Message]"));
        p.Do("click 285 455", "wait 0.5");
        Assert.False(p.Shows("多分手詰まり"));
    }

    [Fact]
    public void SwitchCubeTypeCyclesTheFourDesigns()
    {
        var p = new Play().Do("wait 5");
        for (int i = 1; i <= 4; i++)
        {
            // As i runs from 1 to 4, the type goes 1, 2, 3 and back to 0. Each type moves the
            // faces' UV y by 0.25, the label style is Plain only for type 3, and the colour guide
            // shows only for types 2 and 3.
            int type = i % 4;
            p.Do("press SwitchCubeType", "wait 0.04");
            Assert.All(Faces(), f => Assert.Equal(type * 0.25f, f.itsUvRect.y, 3));
            Assert.True(p.Shows($"label 45,207 40x25 {p.Value(45, 207)} [{(type == 3 ? "Plain" : "Color1")}]"));
            Assert.Equal(type > 1, p.Shows($"texture 35,186 15x115 [ColorGuide{type}]"));
            Assert.Equal(type, PlayerPrefs.GetInt("CubeType"));
        }
        p.Do("press Void", "press Void SwitchCubeType", "wait 0.04");
        Assert.Equal(0, PlayerPrefs.GetInt("CubeType"));
    }

    [Fact]
    public void SettingsMoveTheSelectorThenChangeTheDesignAndSetTheVolume()
    {
        var p = new Play().Do("wait 5", "click 355 455", "click 320 201");
        Assert.True(p.Shows("window 0,0 640x480 設定"));
        Assert.False(p.Shows("右回転"));
        p.Do("wait 0.3");
        Assert.True(p.Shows("texture 235,100 170x42 [CubeSelector]"));
        p.Do("click 320 201");
        // Unity calls OnGUI for the layout event too; only the repaint moves the selector.
        var s = (SettingPlaneAction)UnityEngine.Object.FindObjectsOfType(typeof(SettingPlaneAction)).Single();
        for (int i = 0; i < 15; i++) { Event.current.type = EventType.Layout; s.OnGUI(); p.Do("wait 0.02"); }
        // Splitting "texture 235,138 170x42 [CubeSelector]" on spaces and commas puts the top,
        // 138, at index 2. Mid-move the top must lie between its start at 100 and its end at 180.
        int top = int.Parse(p.Show().Single(l => l.EndsWith("[CubeSelector]")).Split(' ', ',')[2]);
        Assert.InRange(top, 136, 140);
        Assert.All(Faces(), f => Assert.Equal(0, f.itsUvRect.y));
        p.Do("wait 0.5");
        Assert.True(p.Shows("texture 235,180 170x42 [CubeSelector]"));
        Assert.All(Faces(), f => Assert.Equal(0.5f, f.itsUvRect.y, 3));
        p.Do("down 245 360", "move 280 360", "up");
        Assert.True(p.Shows("volume 0.022"));
        p.Do("click 320 455", "wait 1.5");
        Assert.False(p.Shows("設定 [SettingWindow]"));
        Assert.True(p.Shows("右回転"));
        PlayerPrefs.Save();
        Assert.True(new Play(prefs: p.Prefs).Shows("volume 0.022"));
    }

    [Fact]
    public void HelpTurnsItsPagesAndKeepsThePlace()
    {
        var p = new Play().Do("wait 5", "click 425 455", "wait 0.3", "click 210 455");
        Assert.True(p.Shows("window 0,0 640x480 遊び方\\n"));
        Assert.True(p.Shows("label 25,440 61x30 1 / 3"));
        Assert.True(p.Shows("[PrevButtonOff]") && p.Shows("[TopButtonOff]") && p.Shows("[NextButton]"));
        // Clicks at 375, 430, 265 and 210 go to the next, last, previous and first page. "1x30 n /
        // 3" matches the end of the label's 61x30 size followed by its page text.
        foreach (var (x, page) in new[] { (375, 2), (430, 3), (265, 2), (210, 1), (430, 3) })
        {
            p.Do($"click {x} 455");
            Assert.True(p.Shows($"1x30 {page} / 3"));
        }
        Assert.True(p.Shows("[NextButtonOff]") && p.Shows("[LastButtonOff]") && p.Shows("[PrevButton]"));
        p.Do("click 320 455", "wait 1.5");
        Assert.False(p.Shows("[HelpWindow]"));
        p.Do("click 425 455");
        Assert.True(p.Shows("window 0,0 640x480 得点\\n"));
    }

    [Fact]
    public void QuitRecordsTheGameAndEndsOrShowsTheNotice()
    {
        // The test runs with web true and then false. Quitting stores the score as GameRecord6
        // both times, but it asks to quit only when web is false; with web true, a notice window
        // with no buttons shows instead.
        foreach (var web in new[] { true, false })
        {
            var p = new Play(web: web).Do("wait 5").Clear(1);
            int score = p.Score;
            p.Do("click 215 455", "wait 1");
            Assert.Equal(score, PlayerPrefs.GetInt("GameRecord6"));
            Assert.Equal(!web, Application.quitRequested);
            if (web) Assert.True(p.Shows("[NoticeWindow]") && !p.Shows("button"));
        }
    }

    [Fact]
    public void TheClownClimbsOnFallsWhenTheBoardTurnsAndLeaves()
    {
        var p = new Play().Do("wait 6", "press 7", "wait 12.5");
        Assert.Contains(p.Show(), l => l.StartsWith("ClownFace") && l.EndsWith("6.17, -1.00) [ClownFace0]"));
        p.Do("click 385 25");
        for (int i = 0; i < 50 && !p.Shows("ChangeEffect(Clone)"); i++) p.Do("wait 0.1");
        Assert.True(p.Shows("ChangeEffect(Clone)"));
        Assert.True(p.Shows("[ClownFace1]"));
        Assert.Null(GameObject.Find("LinkForClown"));
        for (int i = 0; i < 30 && p.Shows("ClownFace"); i++) p.Do("wait 1");
        Assert.False(p.Shows("ClownFace"));
        Assert.Equal(new Vector3(0, 5.5f, -0.3f), GameObject.Find("Clown").transform.position);
    }

    [Fact]
    public void AResizeBoxesTheCameraAndMovesTheGuiWhereClicksStillLand()
    {
        // At 800 by 480 the camera keeps 4:3, so 640 of the 800 pixels gives a width of 0.8 with
        // 0.1 on each side. The GUI moves right by 80, so the button at 325 shows at 405 and a
        // click at 505 reaches the one at 425.
        var p = new Play().Do("wait 5", "screen 800 480");
        Assert.True(p.Shows("rect 0.10,0.00 0.80x1.00"));
        Assert.True(p.Shows("button 405,10 120x30 右回転"));
        p.Do("click 505 455", "wait 0.3");
        Assert.True(p.Shows("window 80,0 640x480"));
        p.Do("click 400 455", "wait 1.5", "screen 640 600");
        // At 640 by 600, 480 of the 600 pixels gives a height of 0.8 with 0.1 above and below, and
        // the GUI moves down by 60, from 10 to 70.
        Assert.True(p.Shows("rect 0.00,0.10 1.00x0.80"));
        Assert.True(p.Shows("button 325,70 120x30 右回転"));
        p.Clear(1);
        Assert.NotEqual("0", p.Value(530, 90));
    }

    [Fact]
    public void WhileACommandRunsTheGuardTakesClicksAndTheButtonsHide()
    {
        var p = new Play().Do("wait 5").Clear(2);
        var b = p.Board();
        int score = p.Score;
        // While the turn runs, the buttons hide and the guard takes the cube clicks and the drag.
        // The board turns only once, and the score drops by one.
        p.Do("click 385 25", "wait 0.3");
        Assert.False(p.Shows("button"));
        p.Do("cube 4 4", "cube 5 5", "down 100 240", "move 100 200", "move 100 100", "up", "wait 3");
        Assert.Equal(Play.Turned(b, true), p.Board());
        Assert.Equal(score - 1, p.Score);
        Assert.True(p.Shows("button"));
    }

    [Fact]
    public void RecordsDesignAndToggleComeBackOnTheNextStart()
    {
        var p = new Play().Do("wait 5").Clear(1);
        int score = p.Score;
        // Switching the design, hiding the label at 530 245 and restarting store a state that the
        // next Play, built from the saved Prefs, brings back: design 1 at UV y 0.25, with the
        // label hidden until it is clicked.
        p.Do("press SwitchCubeType", "click 542 81", "click 285 455", "wait 1");
        PlayerPrefs.Save();
        var q = new Play(prefs: p.Prefs).Do("wait 5");
        Assert.False(q.Shows("label 530,245"));
        q.Do("click 542 81");
        Assert.Equal(score.ToString(), q.Value(530, 245));
        Assert.Equal(score.ToString(), q.Value(530, 310));
        Assert.All(Faces(), f => Assert.Equal(0.25f, f.itsUvRect.y, 3));
    }
}
