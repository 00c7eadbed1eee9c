/*
 * Tests the clown through Play's commands and shown lines. OnTop looks for a ClownFace line ending
 * at (6.17, -1.00). Visit presses 7 every half second until that holds, clicks the turn button at
 * 385 25, then waits in 0.1 s steps, up to 40 s, for the clown to go. The first test reuses one
 * Play, so its three visits run in order within one game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClownTests
{
    static bool OnTop(Play p) => p.Show().Any(l => l.StartsWith("ClownFace") && l.Contains("6.17, -1.00)"));

    /// <summary>Wakes the clown with key 7, turns the board under it, and tells whether it left by jet pack.</summary>
    static bool Visit(Play p)
    {
        for (int i = 0; i < 60 && !OnTop(p); i++) p.Do("press 7", "wait 0.5");
        Assert.True(OnTop(p));
        p.Do("click 385 25");
        bool jet = false;
        for (int i = 0; i < 400 && p.Shows("ClownFace"); i++)
        {
            p.Do("wait 0.1");
            // The jet only counts when both sounds and the emitter show in the same step, and the
            // flag stays set once it is set.
            jet |= p.Shows("playing JetSound JetSound") && p.Shows("playing FireSound FireSound") && p.Shows("emitting JetEmitter");
        }
        Assert.False(p.Shows("ClownFace"));
        Assert.False(p.Shows("JetSound") || p.Shows("FireSound") || p.Shows("emitting"));
        return jet;
    }

    [Fact]
    public void ALaterVisitLeavesByJetPackWithItsSoundsUntilStopJet()
    {
        var p = new Play(6).Do("wait 6");
        Assert.False(Visit(p) || Visit(p));
        Assert.True(Visit(p));
    }

    [Fact]
    public void TheClownSleepsWhileAWindowIsOpen()
    {
        var p = new Play().Do("wait 5", "click 425 455");
        for (int i = 0; i < 30; i++) p.Do("press 7", "wait 0.5");
        Assert.False(p.Shows("ClownFace"));
        p.Do("click 320 455", "wait 1.5");
        for (int i = 0; i < 24 && !OnTop(p); i++) p.Do("press 7", "wait 0.5");
        Assert.True(OnTop(p));
    }

    [Fact]
    public void AStreakShortensTheSleep()
    {
        float Wake(int streak)
        {
            var p = new Play(2);
            PlayerPrefs.SetInt("ContClear", streak);
            for (int i = 0; i < 300 && !p.Shows("ClownFace"); i++) p.Do("wait 0.5");
            return Time.time - 5.5f;
        }
        // Precision 1 compares to one decimal place, so, for example, waking at 20 s against 25 s
        // gives 0.8 and passes.
        Assert.Equal(0.8f, Wake(10) / Wake(0), 1);
    }
}
