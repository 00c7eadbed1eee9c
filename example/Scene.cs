// The host's scene: what the editor's scene and prefabs would hold, built in code. Art and sound are
// blank named placeholders.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// The parent is set before localPosition, so "at" is relative to the parent. For a root, it is
    /// the world position.
    /// </summary>
    static GameObject Make(string name, GameObject parent, Vector3 at, string tag = null)
    {
        var g = new GameObject(name);
        if (tag != null) g.tag = tag;
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = at;
        return g;
    }

    static BoxCollider Box(GameObject g, Vector3 size)
    {
        var b = g.AddComponent<BoxCollider>();
        b.size = size;
        return b;
    }

    static AudioSource Sound(GameObject g, string clip, bool loop = false)
    {
        var a = g.AddComponent<AudioSource>();
        a.clip = new AudioClip(clip, 0.3f);
        a.loop = loop;
        return a;
    }

    /// <summary>
    /// Pass shown as false for renderers that a script must switch on before they appear.
    /// </summary>
    static Renderer Look(GameObject g, string material, bool shown = true)
    {
        var r = g.AddComponent<Renderer>();
        r.material = new Material(material);
        r.enabled = shown;
        return r;
    }

    static GUIStyle S(string name) => new GUIStyle(name);
    static Texture2D T(string name) => new Texture2D(name);

    /// <summary>
    /// The prefab is built inactive so that AddComponent runs no Awake before its fields are set.
    /// Engine.Prefab then takes the tree out of the scene, so setting active to true wakes nothing.
    /// Copies inherit activeSelf as true and are woken when they are instantiated.
    /// </summary>
    static GameObject Prefab(string name, Action<GameObject> build)
    {
        var g = new GameObject(name) { active = false };
        build(g);
        Engine.Prefab(g).active = true;
        return g;
    }

    /// <summary>
    /// Text files are read from the "assets" folder beside the executable. A missing file throws
    /// while the scene is being built.
    /// </summary>
    static TextAsset Asset(string file) =>
        new TextAsset(file, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "assets", file)));

    /// <summary>Builds the scene anew; PlayerPrefs must be loaded first.</summary>
    public static void Build(bool web)
    {
        // Reset clears the objects, routines, input and drawn GUI of any earlier scene, so Build
        // can run again.
        Engine.Reset();
        // This is set before any object is activated, so every Awake and Start sees the right
        // platform.
        Application.isWebPlayer = web;

        // One spectrum prefab is made per colour index, 0 to 4. Each holds three sparks whose
        // lifetimes are 0.2 × i: 0.2, 0.4 and 0.6.
        var spectrum = Enumerable.Range(0, 5).Select(c => Prefab("CubeSpectrum" + c, g =>
        {
            g.AddComponent<CubeSpectrumAction>();
            for (int i = 1; i <= 3; i++)
            {
                var spark = Make("Spark" + c, g, new Vector3(0, 0, -0.6f));
                Look(spark, "Spark" + c);
                spark.AddComponent<PlaneRemover>().itsLifetime = 0.2f * i;
            }
        })).ToArray();

        var cube = Prefab("GameCube", g =>
        {
            // Instantiate copies public arrays shallowly, so each cube gets its own array that
            // points at the same spectrum prefabs.
            g.AddComponent<CubeAction>().itsCubeSpectrum = spectrum;
            g.AddComponent<CubeMotor>().itsFallSpeed = 10;
            Sound(g, "CubeLand");
            var plane = Make("CubeColorPlane", g, new Vector3(0, 0, -0.5f));
            plane.AddComponent<UnitPlaneUtil>();
            plane.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "UnitPlane", uv = new Vector2[4] };
            Look(plane, "CubeAtlas");
            // The collider sits on a tagged child. A mouse pick returns the collider's object, and
            // the engine sends mouse messages only to that object's components, so CubeActionSub
            // receives them, not the root.
            var hit = Make("CubeCollider", g, Vector3.zero, "GameCube");
            Box(hit, Vector3.one);
            hit.AddComponent<CubeActionSub>();
        });

        // There are seven result overlays, numbered 0 to 6 by their materials. All share the
        // OverlayPlane tag and sit at z = −2, in front of the board.
        var results = Enumerable.Range(0, 7).Select(i => Prefab("ResultPlane" + i, g =>
        {
            g.tag = "OverlayPlane";
            g.transform.position = new Vector3(0, 0, -2);
            g.AddComponent<GameResultAction>();
            Look(g, "Result" + i);
        })).ToArray();

        var setting = Prefab("SettingPlane", g =>
        {
            g.tag = "OverlayPlane";
            var s = g.AddComponent<SettingPlaneAction>();
            s.itsSettingStyle = S("SettingWindow");
            s.itsSettingLabelStyle = S("SettingLabel");
            // The four button styles and four textures are indexed alike, by cube type 0 to 3.
            s.itsCubeTypeBtnStyle = Enumerable.Range(0, 4).Select(i => S("CubeTypeButton" + i)).ToArray();
            s.itsExitBtnStyle = S("ExitButton");
            s.itsExitBtnTexture = T("ExitButtonOff");
            s.itsCubeTypeTexture = Enumerable.Range(0, 4).Select(i => T("CubeType" + i)).ToArray();
            s.itsCubeSelectorTexture = T("CubeSelector");
            g.AddComponent<ScreenManagerGui>();
        });

        var help = Prefab("HelpPlane", g =>
        {
            g.tag = "OverlayPlane";
            var h = g.AddComponent<HelpAction>();
            h.itsHelpTexts = new[] { "help1.txt", "help2.txt", "help3.txt" }.Select(Asset).ToArray();
            h.itsHelpStyle = S("HelpWindow");
            h.itsPageLtStyle = S("PageLeft");
            h.itsPageRtStyle = S("PageRight");
            h.itsTopBtnStyle = S("TopButton");
            h.itsPrevBtnStyle = S("PrevButton");
            h.itsExitBtnStyle = S("ExitButton");
            h.itsNextBtnStyle = S("NextButton");
            h.itsLastBtnStyle = S("LastButton");
            h.itsTopBtnTexture = T("TopButtonOff");
            h.itsPrevBtnTexture = T("PrevButtonOff");
            h.itsExitBtnTexture = T("ExitButtonOff");
            h.itsNextBtnTexture = T("NextButtonOff");
            h.itsLastBtnTexture = T("LastButtonOff");
            g.AddComponent<ScreenManagerGui>();
        });

        var notice = Prefab("NoticePlane", g =>
        {
            g.tag = "OverlayPlane";
            g.AddComponent<NoticePlaneAction>().itsNoticeStyle = S("NoticeWindow");
            g.AddComponent<ScreenManagerGui>();
        });

        var effect = Prefab("ChangeEffect", g =>
        {
            Look(g, "ChangeEffect");
            g.AddComponent<PlaneRemover>().itsLifetime = 1;
        });

        // The manager and every other root are built inactive and switched on together at the end.
        // That way no Awake runs before all the fields are set and every object exists.
        var manager = new GameObject("ScreenManager") { active = false };
        manager.AddComponent<ScreenManager>();

        // The MainCamera tag is what Camera.main looks for. At z = −8, the camera is in front of
        // everything else in the scene.
        var camera = Make("Main Camera", null, new Vector3(0, 0, -8), "MainCamera");
        camera.active = false;
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraStartup>();
        camera.AddComponent<ScreenManagerCamera>();

        var title = Make("Title", null, new Vector3(0, 7.5f, -1));
        title.active = false;
        title.AddComponent<TextMesh>();
        Look(title, "TitleFont");
        title.AddComponent<TitleTextSetup>().itsTextAsset = Asset("title.txt");

        var board = new GameObject("Board") { active = false };
        var game = board.AddComponent<GameController>();
        game.itsGameCube = cube;
        game.itsResultPlane = results;
        game.itsSettingPlane = setting;
        game.itsHelpPlane = help;
        game.itsNoticePlane = notice;
        game.itsStartSoundClip = new AudioClip("StartSound", 0.5f);
        game.itsStartSoundVolume = 1;
        game.itsColorGuidePicture = Enumerable.Range(0, 4).Select(i => T("ColorGuide" + i)).ToArray();
        // Indices 0 to 4 are the colour styles, followed by Plain at index 5 and Header at index
        // 6.
        game.itsColorStyle = Enumerable.Range(0, 5).Select(i => S("Color" + i)).Concat(new[] { S("Plain"), S("Header") }).ToArray();
        game.itsButtonStyle = S("Button");
        game.itsButtonRtStyle = S("ButtonRight");
        game.itsButtonLtStyle = S("ButtonLeft");
        var motor = board.AddComponent<BaseMotor>();
        motor.itsRotationSoundClip = new AudioClip("RotationSound", 1);
        motor.itsRotationSoundVolume = 1;
        motor.itsStopSoundClip = new AudioClip("StopSound", 0.3f);
        motor.itsStopSoundVolume = 1;
        var score = board.AddComponent<GameScoreManager>();
        score.itsCertification1Picture = T("Badge");
        score.itsCertification2Picture = T("Badge2");
        score.itsSepalatorPicture = T("Separator");
        score.itsHeaderStyle = S("Header");
        score.itsTitleStyle = S("Title");
        score.itsScoreStyle = S("Score");
        score.itsCurrentStyle = S("Current");
        score.itsToggleStyle = S("Toggle");
        // The board holds the game logic, motor, score, dead-end test, volume and GUI scripts as
        // siblings on one object, so they can reach each other through GetComponent.
        board.AddComponent<DeadendTester>().itsMessageStyle = S("Message");
        var volume = board.AddComponent<AudioVolumeManager>();
        volume.itsPrefsKey = "AudioVolume";
        // This position is used when the "AudioVolume" key is not yet in PlayerPrefs.
        volume.itsDefaultPosition = 800;
        board.AddComponent<ScreenManagerGui>();
        Sound(board, "BoardSound");
        // Cell centres run from −4.5 to 4.5, so the walls stand at ±5.5. Each wall is 12 long,
        // which covers the corners.
        Box(Make("WallLeft", board, new Vector3(-5.5f, 0, -1)), new Vector3(1, 12, 1));
        Box(Make("WallRight", board, new Vector3(5.5f, 0, -1)), new Vector3(1, 12, 1));
        Box(Make("WallTop", board, new Vector3(0, 5.5f, -1)), new Vector3(12, 1, 1));
        Box(Make("WallBottom", board, new Vector3(0, -5.5f, -1)), new Vector3(12, 1, 1));
        var handle = Make("BaseHandle", board, Vector3.zero);
        handle.AddComponent<BaseHandle>();
        // The handle is a thin 20 × 20 slab at z = 0. That is behind the cube colliders, which
        // span z −1.5 to −0.5, so a pick nearer the camera reaches a cube first.
        Box(handle, new Vector3(20, 20, 0.2f));

        var guard = Make("GuardPlane", null, new Vector3(0, 0, -3));
        Box(guard, new Vector3(30, 30, 0.1f));

        // Behind the top wall, so the clown's ray finds the wall when it wakes.
        var clown = Make("Clown", null, new Vector3(0, 5.5f, -0.3f));
        clown.active = false;
        var clownMotor = clown.AddComponent<ClownMotor>();
        clownMotor.itsBaseMotor = motor;
        clownMotor.itsChangeEffect = effect;
        // The clown sleeps for a random time between these two values before it wakes.
        clownMotor.itsMinSleepTime = 60;
        clownMotor.itsMaxSleepTime = 120;
        clown.AddComponent<Rigidbody>().isKinematic = true;
        var face = Make("ClownFace", clown, Vector3.zero);
        var faceAction = face.AddComponent<ClownFaceAction>();
        // The face materials and step intervals are parallel arrays with one entry per face state.
        faceAction.itsFaceMaterials = new[] { new Material("ClownFace0"), new Material("ClownFace1") };
        faceAction.itsStepIntervals = new[] { 0.5f, 0.25f };
        // The face shows a single atlas cell, a quarter wide and half high.
        face.AddComponent<UnitPlaneUtil>().itsUvRect = new Rect(0, 0, 0.25f, 0.5f);
        face.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "UnitPlane", uv = new Vector2[4] };
        // The face starts hidden.
        Look(face, "ClownFace0", false);
        Sound(face, "ClownVoice");
        var jet = Make("ClownJet", clown, new Vector3(0, -0.3f, 0.1f));
        jet.AddComponent<JetController>();
        Make("JetEmitter", jet, Vector3.zero).AddComponent<ParticleEmitter>();
        // The fire and jet sounds loop, and ConcurrentAudio is added only to the jet sound.
        Sound(Make("FireSound", jet, Vector3.zero), "FireSound", true);
        var jetSound = Make("JetSound", jet, Vector3.zero);
        Sound(jetSound, "JetSound", true);
        jetSound.AddComponent<ConcurrentAudio>();

        // Each root's tree is woken in this order: manager, camera, title, board, clown. Each
        // Awake therefore finds the roots before it already awake.
        foreach (var g in new[] { manager, camera, title, board, clown }) g.active = true;
    }
}
