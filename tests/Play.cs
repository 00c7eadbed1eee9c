// Test helpers: a fresh scene with its own prefs file and a fixed seed, driven by the host's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public readonly string Prefs;

    public Play(int seed = 1, bool web = false, string prefs = null)
    {
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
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

    public bool Shows(string text) => Show().Any(l => l.Contains(text));

    public static bool IsBoardRow(string line) => line.Length > 0 && (char.IsDigit(line[0]) || line[0] == '.');

    /// <summary>The board's ten rows, top first, one char a cell: colour digit, or '.' when empty.</summary>
    public string[] Board()
    {
        var s = Show();
        int i = Array.FindIndex(s, IsBoardRow);
        return s.Skip(i).Take(10).Select(r => string.Concat(r.PadRight(20).Where((c, k) => k % 2 == 0))).ToArray();
    }

    public int Cubes => Board().Sum(r => r.Count(char.IsDigit));

    /// <summary>The text of the label drawn at a screen position (for 640x480, the layout position).</summary>
    public string Value(int x, int y) => Show().Where(l => l.StartsWith($"label {x},{y} ")).Select(l => l.Split(' ')[3]).LastOrDefault();

    public int Score => int.Parse(Value(530, 30));

    /// <summary>Screen pixel (top-left origin) where board cell x,y is drawn, for down and move.</summary>
    public static string At(int x, int y)
    {
        var p = Camera.main.WorldToScreenPoint(new Vector3(x - 4.5f, y - 4.5f, -1));
        return $"{p.x:0} {Screen.height - p.y:0}";
    }

    /// <summary>A cell with a same-colour neighbour, or a lone one.</summary>
    public (int x, int y)? Find(bool paired)
    {
        var b = Board();
        char C(int x, int y) => x < 0 || x > 9 || y < 0 || y > 9 ? '.' : b[9 - y][x];
        for (int y = 0; y < 10; y++)
            for (int x = 0; x < 10; x++)
            {
                char c = C(x, y);
                bool pair = c == C(x + 1, y) || c == C(x - 1, y) || c == C(x, y + 1) || c == C(x, y - 1);
                if (c != '.' && pair == paired) return (x, y);
            }
        return null;
    }

    public Play Clear(int groups)
    {
        for (int i = 0; i < groups; i++) { var c = Find(true).Value; Do($"cube {c.x} {c.y}", "wait 1"); }
        return this;
    }

    /// <summary>Clears groups, turning right when none is left, until the game ends or a dead end shows.</summary>
    public string PlayOut()
    {
        for (int i = 0; i < 200; i++)
        {
            if (Shows("ResultPlane")) return "end";
            if (Shows("多分手詰まり")) return "dead";
            var c = Find(true);
            Do(c == null ? "press TurnRight=1" : $"cube {c.Value.x} {c.Value.y}", c == null ? "wait 3" : "wait 1");
        }
        return "none";
    }

    /// <summary>The board after a quarter turn, its cubes fallen to the bottom.</summary>
    public static string[] Turned(string[] b, bool right)
    {
        var cells = new char[10, 10];
        for (int x = 0; x < 10; x++)
            for (int y = 0; y < 10; y++)
                if (right) cells[y, 9 - x] = b[9 - y][x]; else cells[9 - y, x] = b[9 - y][x];
        var rows = Enumerable.Range(0, 10).Select(_ => new char[10]).ToArray();
        for (int x = 0; x < 10; x++)
        {
            var column = Enumerable.Range(0, 10).Select(y => cells[x, y]).Where(c => c != '.').ToList();
            for (int y = 0; y < 10; y++) rows[9 - y][x] = y < column.Count ? column[y] : '.';
        }
        return rows.Select(r => new string(r)).ToArray();
    }
}
