// The host: builds the scene, runs frames for each typed command and prints the screen on "show".
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        PlayerPrefs.Load("PlayerPrefs.txt");
        Scene.Build(args.Contains("--web"));
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null) Console.Write(Run(line));
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>
    /// Frames stops as soon as a quit is requested, so a long "wait" runs no frames after the game
    /// asks to quit.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n && !Application.quitRequested; i++) Engine.Frame(); }

    // A release runs one more frame, so that the screen shows what the release did.
    static void Mouse(float x, float y, bool held)
    {
        // Commands use a top-left origin, but Input.mousePosition counts y from the bottom. With a
        // height of 480, a y of 100 becomes 380.
        Input.mousePosition = new Vector3(x, Screen.height - y, 0);
        Input.mouseHeld = held;
        Frames(held ? 1 : 2);
    }

    /// <summary>
    /// A click takes three frames: one held, then two released. The engine sees MouseDown on the
    /// first frame and MouseUp on the second.
    /// </summary>
    static void Click(float x, float y) { Mouse(x, y, true); Mouse(x, y, false); }

    /// <summary>Runs one typed command; returns what it prints.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so a blank line gives an empty array, FirstOrDefault gives
        // null, and "case null" does nothing.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers are parsed with the invariant culture, so "0.5" reads the same in any locale. A
        // missing argument throws and is not caught here.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.FirstOrDefault())
        {
            // Seconds are turned into a whole number of frames. With a deltaTime of 0.02, "wait 1"
            // runs 50 frames and "wait 0.03" rounds to 2.
            case "wait": Frames((int)Math.Round(F(1) / Time.deltaTime)); break;
            case "click": Click(F(1), F(2)); break;
            case "down": Mouse(F(1), F(2), true); break;
            // A move keeps the current button state, so a move after "down" drags and a move
            // without it only hovers.
            case "move": Mouse(F(1), F(2), Input.mouseHeld); break;
            // A release happens where the pointer already is; its y is turned back into the
            // top-left form that Mouse expects.
            case "up": Mouse(Input.mousePosition.x, Screen.height - Input.mousePosition.y, false); break;
            case "cube":
                // Board cell (x, y), from 0 to 9, sits at world (x − 4.5, y − 4.5) on the z = −1
                // plane, which is the same mapping Show inverts. For example, "cube 0 9" clicks
                // world (−4.5, 4.5).
                var p = Camera.main.WorldToScreenPoint(new Vector3(F(1) - 4.5f, F(2) - 4.5f, -1));
                Click(p.x, Screen.height - p.y);
                break;
            case "press":
                // Each argument is "name" or "name=value", and a bare name counts as 1. Keys stay
                // held for just one frame and are then cleared.
                foreach (var n in w.Skip(1).Select(a => a.Split('=')))
                    Input.held[n[0]] = n.Length > 1 ? float.Parse(n[1], CultureInfo.InvariantCulture) : 1;
                Frames(1);
                Input.held.Clear();
                break;
            // One frame runs after the resize so that scripts lay out for the new size before the
            // next "show".
            case "screen": Screen.width = (int)F(1); Screen.height = (int)F(2); Frames(1); break;
            case "show": return Show();
            case null: break;
            default: return "unknown command: " + line + "\n";
        }
        return "";
    }

    static string R(Rect r) => $"{r.x:0},{r.y:0} {r.width:0}x{r.height:0}";

    /// <summary>What the screen shows now, ending with an empty line.</summary>
    public static string Show()
    {
        var o = new StringBuilder();
        // When a control has no text, the interpolation leaves two spaces in a row, which the
        // Replace collapses into one.
        foreach (var d in GUI.drawn) o.AppendLine($"{d.kind} {R(d.rect)} {d.text?.Replace("\n", "\\n")} [{d.style}]".Replace("  ", " "));
        // The board as the screen shows it: colour from the face's atlas column, pressed from its row.
        var cells = new string[10, 10];
        // Only colour faces are read; each face's parent is the cube, and the parent's position
        // gives the cell.
        var faces = Object.FindObjectsOfType(typeof(UnitPlaneUtil)).Cast<UnitPlaneUtil>().Where(u => u.name == "CubeColorPlane");
        foreach (var u in faces)
        {
            var p = u.transform.parent.position;
            int x = Mathf.RoundToInt(p.x + 4.5f), y = Mathf.RoundToInt(p.y + 4.5f);
            // This skips cubes that are off the z = −1 plane or outside the board. A parent x of
            // 5.5 rounds to 10 and is dropped.
            if (Math.Abs(p.z + 1) > 0.5f || x < 0 || x > 9 || y < 0 || y > 9) continue;
            // Atlas cells are 0.125 wide and high. A uv rect at (0.25, 0.125) gives column 2 and
            // row 1, which prints as "2*".
            int row = Mathf.RoundToInt(u.itsUvRect.y / 0.125f);
            cells[x, y] = Mathf.RoundToInt(u.itsUvRect.x / 0.125f) + (row % 2 == 1 ? "*" : " ");
        }
        // Rows are printed from y = 9 down, so the text reads like the screen. Empty cells print
        // as ". ", and TrimEnd removes the trailing padding.
        for (int y = 9; y >= 0; y--)
            o.AppendLine(string.Concat(Enumerable.Range(0, 10).Select(x => cells[x, y] ?? ". ")).TrimEnd());
        foreach (Renderer r in Object.FindObjectsOfType(typeof(Renderer)))
        {
            // Faces are left out because the grid above already shows them.
            if (!r.enabled || r.name == "CubeColorPlane") continue;
            var text = r.GetComponent<TextMesh>()?.text;
            o.AppendLine($"{r.name} {r.transform.position} [{r.material?.name}]" + (text == null ? "" : $" \"{text.Replace("\n", "\\n")}\""));
        }
        var cam = Camera.main;
        o.AppendLine($"camera {cam.transform.position} rect {cam.rect.x:0.00},{cam.rect.y:0.00} {cam.rect.width:0.00}x{cam.rect.height:0.00}");
        foreach (AudioSource a in Object.FindObjectsOfType(typeof(AudioSource)))
        {
            if (a.isPlaying) o.AppendLine($"playing {a.name} {a.clip.name}");
            // A one-shot is listed until Time.time reaches shotUntil, even while the source's own
            // clip is not playing.
            if (Time.time < a.shotUntil) o.AppendLine($"playing {a.name} {a.shot.name}");
        }
        foreach (ParticleEmitter e in Object.FindObjectsOfType(typeof(ParticleEmitter)))
            if (e.emit) o.AppendLine($"emitting {e.name}");
        o.AppendLine($"volume {AudioListener.volume:0.000}");
        // The final empty line ends each "show" block.
        return o.AppendLine().ToString();
    }
}
