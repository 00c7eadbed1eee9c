// Test helpers: a fresh scene with its own prefs file and a fixed seed, driven by the host's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    public Play(int seed = 1, bool web = false, bool fresh = true)
    {
        if (fresh) File.Delete(Prefs);
        Start(seed, web);
    }

    public void Start(int seed, bool web = false)
    {
        PlayerPrefs.Load(Prefs);
        Scene.Build(web);
        UnityEngine.Random.seed = seed;
    }

    public Play Do(params string[] commands)
    {
        foreach (var c in commands) Assert.Equal("", Program.Run(c));
        return this;
    }

    public string[] Show() => Program.Show().Split('\n');

    /// <summary>The board's ten rows, top first, one char a cell (colour digit or '.').</summary>
    public string[] Board()
    {
        var s = Show();
        int i = Array.FindIndex(s, l => l.Length > 0 && (char.IsDigit(l[0]) || l[0] == '.'));
        return s.Skip(i).Take(10).Select(r => string.Concat(r.PadRight(20).Where((c, k) => k % 2 == 0))).ToArray();
    }

    public char Cell(int x, int y) => Board()[9 - y][x];

    /// <summary>The text of the value label drawn at a layout position (left panel x 20, right 530).</summary>
    public string Value(int x, int y) => Show().Where(l => l.StartsWith($"label {x},{y} ")).Select(l => l.Split(' ')[3]).LastOrDefault();

    public int Score => int.Parse(Value(530, 30));

    public bool Shows(string text) => Show().Any(l => l.Contains(text));

    /// <summary>A cell with a same-colour neighbour, or null.</summary>
    public (int x, int y)? Pair()
    {
        var b = Board();
        for (int y = 0; y < 10; y++)
            for (int x = 0; x < 10; x++)
            {
                char c = b[9 - y][x];
                if (c == '.') continue;
                if (x < 9 && b[9 - y][x + 1] == c || y < 9 && b[8 - y][x] == c) return (x, y);
            }
        return null;
    }

    public int Cubes => Board().Sum(r => r.Count(char.IsDigit));
}
