/*
 * Tests the rules behind the jobs by calling the scene's components straight after a 0.1 s start.
 * Game plays one GameScoreManager game: a reset, a clear of count cubes and, for a status below 6,
 * an end with that status. Top reads key1 to key5 from PlayerPrefs. Each check of shown labels
 * waits one frame first, so they show the new values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, through the scene's own components before a game starts.</summary>
public class RuleTests
{
    readonly Play p = new Play().Do("wait 0.1");
    static T Board<T>() where T : Component => GameObject.Find("Board").GetComponent<T>();

    void Game(GameScoreManager s, int count, int status)
    {
        s.GameReset();
        s.GameDelete(count);
        if (status < 6) s.GameEnd(status);
    }

    static int[] Top(string key) => Enumerable.Range(1, 5).Select(i => PlayerPrefs.GetInt(key + i)).ToArray();

    [Fact]
    public void TheTopFiveRankByScoreThenOutcomeAndEachOutcomeKeepsItsBest()
    {
        var s = Board<GameScoreManager>();
        Game(s, 10, 2);
        Game(s, 10, 0);
        Game(s, 12, 3);
        Game(s, 9, 6);
        Game(s, 11, 1);
        Game(s, 8, 4);
        Game(s, 2, 4);
        // Each game scores count squared. Of the two 100s, the status 0 game ranks above the
        // status 2 game made before it. Each GameRecord keeps the best score for its outcome:
        // status 4 keeps 64 over 4, status 5 stays 0, and the game that skipped GameEnd is kept
        // under status 6 with 81.
        Assert.Equal(new[] { 144, 121, 100, 100, 81 }, Top("TopRecord"));
        Assert.Equal(new[] { 3, 1, 0, 2, 6 }, Top("TopStatus"));
        Assert.Equal(new[] { 100, 121, 100, 144, 64, 0, 81 }, Enumerable.Range(0, 7).Select(i => PlayerPrefs.GetInt("GameRecord" + i)));
        p.Do("wait 0.02");
        Assert.True(p.Shows("label 530,310 90x25 残３ [Title]"));
        Assert.True(p.Shows("label 530,385 90x25 残２ [Title]"));
    }

    [Fact]
    public void CompleteGamesMakeAStreakThatOtherOutcomesBreak()
    {
        var s = Board<GameScoreManager>();
        Game(s, 10, 0);
        Game(s, 5, 0);
        Assert.Equal((2, 2, 125, 125), (PlayerPrefs.GetInt("ContClear"), PlayerPrefs.GetInt("ContMax"), PlayerPrefs.GetInt("ContScore"), PlayerPrefs.GetInt("ContRecord")));
        Game(s, 3, 1);
        Game(s, 4, 0);
        s.GameReset();
        s.GameTurn();
        s.GameEnd(0);
        // Two complete games give 2 and 100 + 25 = 125. The status 1 game breaks the streak, the
        // 16-point game starts a new one, and an ended game with only a turn leaves it at 1 and
        // 16.
        Assert.Equal((1, 2, 16, 125), (PlayerPrefs.GetInt("ContClear"), PlayerPrefs.GetInt("ContMax"), PlayerPrefs.GetInt("ContScore"), PlayerPrefs.GetInt("ContRecord")));
        p.Do("wait 0.02");
        Assert.True(p.Shows("label 20,395 90x25 総合成績"));
        Assert.Equal("2", p.Value(20, 70));
    }

    [Fact]
    public void TheBadgeNeedsFiveCompleteGamesOfAThousand()
    {
        var s = Board<GameScoreManager>();
        // Four complete games of 1024 and a status 1 game of 400 earn no badge. A further complete
        // game of 1089 earns it.
        for (int i = 0; i < 4; i++) Game(s, 32, 0);
        Game(s, 20, 1);
        Assert.Equal(0, PlayerPrefs.GetInt("Cert1"));
        Game(s, 33, 0);
        Assert.Equal(1, PlayerPrefs.GetInt("Cert1"));
        p.Do("wait 0.02");
        Assert.True(p.Shows("image 590,445 24x24 [Badge]"));
    }

    /// <summary>
    /// Every cell starts at -1, and colour c goes to index y × 10 + x, so (5, 5, 1) sets cell 55.
    /// </summary>
    static int[] Cubes(params (int x, int y, int c)[] cubes)
    {
        var b = Enumerable.Repeat(-1, 100).ToArray();
        foreach (var (x, y, c) in cubes) b[y * 10 + x] = c;
        return b;
    }

    [Fact]
    public void TheDeadEndHintShowsOnlyWhenNoRunOfTurnsMakesAGroup()
    {
        var d = Board<DeadendTester>();
        // In the second and third boards no two cubes of one colour touch, yet no hint shows, so a
        // group that turns can make also counts.
        bool Hint(int[] data) { d.SetData(data); p.Do("wait 0.02"); return p.Shows("多分手詰まり"); }
        Assert.False(Hint(Cubes((0, 0, 0), (1, 0, 0), (5, 5, 1))));
        Assert.False(Hint(Cubes((0, 0, 0), (0, 1, 1), (1, 0, 1))));
        Assert.False(Hint(Cubes((9, 0, 0), (9, 1, 1), (8, 0, 1))));
        Assert.True(Hint(Cubes((0, 0, 0), (1, 0, 1))));
        Assert.True(Hint(Cubes((0, 0, 2), (0, 1, 3), (0, 2, 2))));
        Assert.False(Hint(null));
    }

    [Fact]
    public void TheVolumeFollowsTheLogCurveAndLinearToPositionInvertsIt()
    {
        var v = Board<AudioVolumeManager>();
        Assert.Equal(0.391f, AudioListener.volume, 3);
        // The start volume is 0.391. Positions 0, 500 and 1000 give 0, 0.0905 and 1, and
        // LinearToPosition maps each back. A volume of 0.5 gives position 852, and 1500 is held at
        // 1000.
        foreach (var (position, volume) in new[] { (0, 0f), (500, 0.0905f), (1000, 1f) })
        {
            v.SetVolumePosition(position);
            Assert.Equal(volume, AudioListener.volume, 3);
            Assert.Equal(position, v.LinearToPosition(AudioListener.volume));
        }
        Assert.Equal(852, v.LinearToPosition(0.5f));
        v.SetVolumePosition(1500);
        Assert.Equal(1000, v.RefVolumePosition());
    }

    [Fact]
    public void TheCameraIsBoxedToFourByThreeAndAPartialRectStaysInsideTheBox()
    {
        var m = Camera.main.GetComponent<ScreenManagerCamera>();
        void Is(Rect r, float x, float y, float w, float h) => Assert.Equal(new[] { x, y, w, h }, new[] { r.x, r.y, r.width, r.height }.Select(f => (float)System.Math.Round(f, 3)));
        // An aspect of 1.25 gives a width of 1 / 1.25 = 0.8 starting at 0.1. A partial rect stays
        // inside itself: at 1.25, half the width becomes 0.5 / 1.25 = 0.4, still starting at 0.5.
        m.ChangeAspect(1.25f);
        Is(Camera.main.rect, 0.1f, 0, 0.8f, 1);
        m.ChangeAspect(0.8f);
        Is(Camera.main.rect, 0, 0.1f, 1, 0.8f);
        m.ChangeRect(new Rect(0.5f, 0, 0.5f, 1));
        Is(Camera.main.rect, 0.5f, 0.1f, 0.5f, 0.8f);
        m.ChangeAspect(1.25f);
        Is(Camera.main.rect, 0.5f, 0, 0.4f, 1);
        m.ChangeAspect(1);
        Is(Camera.main.rect, 0.5f, 0, 0.5f, 1);
    }

    [Fact]
    public void WithoutTheBadgeTheFiveColoursComeEquallyAndTheFaceShowsTheColour()
    {
        var cube = (CubeAction)UnityEngine.Object.FindObjectsOfType(typeof(CubeAction))[0];
        var face = cube.transform.Find("CubeColorPlane").GetComponent<UnitPlaneUtil>();
        CubeAction.SetupAction(0);
        var counts = new int[5];
        // Each of the five colours should get about 1000 of the 5000 placements, with 900 to 1100
        // allowed. The face's UV x is 0.125 per colour, so colour 3 sits at 0.375.
        for (int i = 0; i < 5000; i++)
        {
            cube.PlaceCube(Vector3.zero);
            counts[cube.RefColor()]++;
            Assert.Equal(0.125f * cube.RefColor(), face.itsUvRect.x, 3);
        }
        Assert.All(counts, c => Assert.InRange(c, 900, 1100));
    }
}
