// The console player: does what Unity's player would (the scenes and prefabs, built in code, and the device
// input, read from stdin) so the game's own scripts run. Usage: see README.md, "Playing from the console".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StartScene;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's scenes and prefabs in code and turns each stdin line into input or object
/// actions for Host. After each input or object command it advances one frame so the game's scripts
/// see the change.
/// </summary>
public static class Program
{
    /// <summary>
    /// The switch key is the verb plus the token count, so a known verb with the wrong number of
    /// arguments also prints this text.
    /// </summary>
    const string Usage = "commands: click NAME | hover NAME | down X Y | move X Y | up X Y | middle | hit A B"
        + " | put NAME X Y | event NAME METHOD | wait SECONDS | show NAME | quit";
    /// <summary>
    /// Used both as the wall renderer's colour and as its obstacle colour in MakeLevel.
    /// </summary>
    static readonly Color Blue = new Color(0.043137256f, 0.6f, 0.78039217f, 1);
    /// <summary>
    /// Set in Register from the FixedPointSprite prefab and handed to FixSprite in BuildGame, so
    /// Register has to run before the game scene is built.
    /// </summary>
    static GameObject pin;
    /// <summary>
    /// Static initializers create these before Main runs; SetObstacle gives the same two sprites to
    /// every obstacle of every level.
    /// </summary>
    static Sprite square = Blank("square"), circle = Blank("circle");

    public static void Main(string[] args)
    {
        // The screen comes from -screen-width N -screen-height N, which the engine stand-in reads itself.
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // Registers the scene and prefab builders before Host.Start asks for the "Start" scene by
        // name.
        Register();
        Host.Start("Start");
        Host.Frame(); // the first frame is on screen before any input
        string line;
        // Reads until end of input, which falls through to Host.Quit; a quit command instead
        // returns from inside the loop after Run has already quit.
        while ((line = Console.ReadLine()) != null)
        {
            // An exception, such as a bad number, is printed, and the loop goes on with the next
            // line.
            try
            {
                if (!Run(line)) return;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
        Host.Quit();
    }

    /// <summary>Runs one command line; false once it was quit.</summary>
    public static bool Run(string line)
    {
        // Empty entries are dropped, so "  click   PlayButton" becomes two tokens, ["click",
        // "PlayButton"].
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and advances no frame.
        if (a.Length == 0) return true;
        // For example, "put Ball 1 2" gives the key "put 4", and "put Ball 1" falls to the default
        // case.
        switch (a[0] + " " + a.Length)
        {
            case "quit 1":
                Host.Quit();
                return false;
            // Returns before the shared Host.Frame at the end, so no extra frame follows the wait.
            case "wait 2":
                Host.Wait(F(a[1]));
                return true;
            // The middle button is held for exactly one frame, then released without a frame after
            // the release.
            case "middle 1":
                Host.SetMouseButton(2, true);
                Host.Frame();
                Host.SetMouseButton(2, false);
                return true;
            // Down and move hold button 0, and up releases it; e.g. "move 10 20" puts the mouse at
            // (10, 20) with the button still pressed, and the frame at the end delivers it.
            case "down 3": case "move 3": case "up 3":
                Host.SetMouse(F(a[1]), F(a[2]));
                Host.SetMouseButton(0, a[0] != "up");
                break;
            case "click 2": case "hover 2": case "show 2": case "put 4": case "event 3": case "hit 3":
                var go = Find(a[1]);
                // Only hit names a second object; every other verb uses the first object twice, so
                // the null check below covers both cases.
                var other = a[0] == "hit" ? Find(a[2]) : go;
                // A missing object has already been reported by Find; the command is skipped and
                // no frame runs.
                if (go == null || other == null) return true;
                if (a[0] == "click") Host.Click(go);
                if (a[0] == "hover") Host.Hover(go);
                if (a[0] == "show") Show(go);
                // Only x and y change; the current z is kept.
                if (a[0] == "put") go.transform.position = new Vector3(F(a[2]), F(a[3]), go.transform.position.z);
                if (a[0] == "event") go.SendMessage(a[2]);
                if (a[0] == "hit") Host.Collide(go, other);
                break;
            default:
                Console.WriteLine(Usage);
                return true;
        }
        // One frame after every mouse or object command, so scripts react before the next line is
        // read.
        Host.Frame();
        return true;
    }

    /// <summary>
    /// Parses with the invariant culture; a malformed number throws, and Main prints the exception.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Prints a message when the lookup gives null, then returns that null to the caller.
    /// </summary>
    static GameObject Find(string name)
    {
        var go = GameObject.Find(name);
        if (go == null) Console.WriteLine("no active object " + name);
        return go;
    }

    /// <summary>The object, then a line a component with its public values and the names of what it references.</summary>
    static void Show(GameObject go)
    {
        // A header line for the object, then one indented line per component.
        Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position
            + " scale=" + go.transform.localScale);
        foreach (var c in go.GetComponents<Component>())
        {
            var parts = new List<string>();
            var t = c.GetType();
            // Only public instance fields whose types Simple accepts are printed, each through V.
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => Simple(f.FieldType)))
                parts.Add(f.Name + "=" + V(f.GetValue(c)));
            foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skips write-only properties, indexers, types Simple rejects, and properties
                // declared on Object or Component themselves, so only each component's own values
                // appear.
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || !Simple(p.PropertyType)
                    || p.DeclaringType == typeof(Object) || p.DeclaringType == typeof(Component)) continue;
                // A getter that throws is left out, so one bad property does not end the listing.
                try { parts.Add(p.Name + "=" + V(p.GetValue(c))); }
                catch (Exception) { }
            }
            Console.WriteLine("  " + t.Name + " " + string.Join(" ", parts));
        }
    }

    /// <summary>
    /// Arrays and List&lt;T&gt; are accepted when their element type is. For example,
    /// List&lt;GameObject&gt; passes, while a Dictionary or a user class does not. UnityEngine
    /// structs such as Vector3 count as simple.
    /// </summary>
    static bool Simple(Type t)
    {
        if (t.IsArray) return Simple(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Simple(t.GetGenericArguments()[0]);
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsValueType && t.Namespace == "UnityEngine";
    }

    static string V(object v)
    {
        // Unity objects print by name. One whose truth test fails prints "null", just as a real
        // null does.
        if (v is Object o) return o ? o.name : "null";
        if (v == null) return "null";
        if (v is string s) return "\"" + s + "\"";
        // Lists recurse element by element; for example, the WinDialog stars print as "[WinStar1,
        // WinStar2, WinStar3]".
        if (v is IList l) return "[" + string.Join(", ", l.Cast<object>().Select(V)) + "]";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    /// <summary>Registers the scenes, the prefabs and the placeholder assets, as the built player holds them.</summary>
    public static void Register()
    {
        // One screenshot sprite per level, 1 to 100, matching the 100 level prefabs below.
        for (int i = 1; i <= 100; i++) Host.AddResource("LevelScreenShots/" + i, Blank(i.ToString()));
        Host.AddResource("hint", Blank("hint"));
        Host.AddResource("hint_video", Blank("hint_video"));
        // AudioManager loads clips as "Audio/" + name, so this resource answers
        // PlayAudioEffect("button", ...).
        Host.AddResource("Audio/button", new AudioClip { name = "button" });
        Host.Prefab("RatingCanvas", RatingCanvas);
        var character = Host.Prefab("Character", () =>
        {
            // Character is added after the constructor's components exist, so its Awake finds the
            // Rigidbody2D it sets to static.
            var go = new GameObject("Character", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Rigidbody2D));
            go.AddComponent<Character>();
            return go;
        });
        var target = Host.Prefab("Target", () =>
            new GameObject("Target", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Target)));
        // Pen and pin prefabs are created inactive; TutorialSetting.show activates the pen when a
        // tutorial runs.
        var pen = Host.Prefab("Pen", () => Off(new GameObject("Pen", typeof(SpriteRenderer), typeof(PenController))));
        pin = Host.Prefab("FixedPointSprite", () => Off(new GameObject("FixedPointSprite", typeof(SpriteRenderer))));
        var dashes = Blank("dashed");
        // Gives the dashed sprite five 0.24 by 0.12 dash outlines. Their centres run from (-1.2,
        // 1.6) at i = 0 to (1.2, -1.6) at i = 4, in steps of (0.6, -0.8).
        dashes.OverridePhysicsShape(Enumerable.Range(0, 5).Select(i => new Vector2(-1.2f + 0.6f * i, 1.6f - 0.8f * i))
            .Select(c => new[] { c + new Vector2(-0.12f, -0.06f), c + new Vector2(0.12f, -0.06f), c + new Vector2(0.12f, 0.06f),
                c + new Vector2(-0.12f, 0.06f) }).ToList());
        for (int i = 1; i <= 100; i++)
        {
            // Copies the loop variable so each builder captures its own level number; the shared
            // loop variable would read 101 by the time a builder runs.
            int n = i;
            Host.Prefab("Levels/Level_" + n, () => MakeLevel(n, character, target, pen, dashes));
        }
        // Scenes are registered by name; "Start" is the one Main starts, and its builder runs
        // then.
        Host.AddScene("Start", BuildStart);
        Host.AddScene("game", BuildGame);
    }

    static Sprite Blank(string name)
    {
        // A 4 by 4 texture with a centred pivot; only its name tells these placeholder sprites
        // apart.
        var s = Sprite.Create(new Texture2D(4, 4, TextureFormat.RGBA32, false), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>A scene object under parent at (x, y) with scale s.</summary>
    static GameObject N(string name, GameObject parent, float x = 0, float y = 0, float sx = 1, float sy = 1)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = new Vector3(sx, sy, 1);
        return go;
    }

    /// <summary>A UI object (RectTransform) under parent with those components.</summary>
    static GameObject U(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name);
        // The RectTransform is added before the listed components, so Image, Text, Button and the
        // rest go onto a UI object.
        go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static Text T(string name, GameObject parent) { return U(name, parent, typeof(Text)).GetComponent<Text>(); }

    /// <summary>A button wired as the scene's OnClick list would be.</summary>
    static GameObject B(string name, GameObject parent, UnityAction onClick)
    {
        var go = U(name, parent, typeof(Image), typeof(Button));
        // A null action leaves onClick with no listener.
        if (onClick != null) go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// Shared by both scenes. The camera's orthographic size 5 puts the bottom of the view 5 units
    /// below its y, and GameController treats the character dropping below that line as a loss.
    /// </summary>
    static void Common()
    {
        var cam = N("MainCamera", null).AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        cam.orthographicSize = 5;
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager));
    }

    static void BuildStart()
    {
        Common();
        var canvas = U("Canvas", null);
        var ui = canvas.AddComponent<UICanvasManager>();
        U("Background", canvas, typeof(Image));
        var start = U("StartPage", canvas);
        B("PlayButton", start, ui.ShowSelectedPage);
        var setting = U("Setting", start, typeof(Animator));
        // The setting fold drives the Animator on its own object.
        var fold = setting.AddComponent<StartPageSetting>();
        fold.btnAnimator = setting.GetComponent<Animator>();
        B("SettingButton", setting, fold.OnSettingBtnClick);
        // Rank and share buttons get no listener here.
        fold.rankBtn = B("RankButton", setting, null);
        fold.shareBtn = B("ShareButton", setting, null);
        fold.voteBtn = B("VoteButton", setting, ui.OnRatingClick);
        var selected = U("SelectedPage", canvas);
        var pages = selected.AddComponent<SelectedPageController>();
        pages.topBarBg = U("TopBar", selected, typeof(Image));
        B("BackButton", pages.topBarBg, ui.ShowStartPage);
        pages.ChaptersGO = U("Chapters", selected);
        B("ChapterButton", pages.ChaptersGO, pages.EnterLevelPanel);
        // Levels starts hidden behind Chapters; ChapterButton and LevelsBackButton switch between
        // the two panels.
        pages.LevelsGO = Off(U("Levels", selected));
        B("LevelButton", pages.LevelsGO, ui.EnterGameScene);
        B("LevelsBackButton", pages.LevelsGO, pages.EnterChapterPanel);
        // The selected page stays hidden until PlayButton calls ShowSelectedPage.
        selected.SetActive(false);
    }

    static GameObject RatingCanvas()
    {
        // The prefab root is returned inactive, with five clickable Star slots and five StarOn
        // images that start off.
        var root = U("RatingCanvas", null, typeof(RatingPanelManager));
        U("Mask", root, typeof(Image));
        var panel = U("Panel", root);
        B("Close", panel, null);
        var ok = B("OK", panel, null);
        T("Title", panel);
        var slots = U("Slots", panel);
        for (int i = 1; i <= 5; i++) U("Star" + i, slots, typeof(Image), typeof(StarClickHandler));
        T("Tip", panel);
        for (int i = 1; i <= 5; i++) Off(U("StarOn" + i, panel, typeof(Image)));
        // StarChanging receives the OK button that belongs to the same panel.
        panel.AddComponent<StarChanging>().OKBtn = ok.GetComponent<Button>();
        return Off(root);
    }

    static void BuildGame()
    {
        // DrawingManager and InkController are made first, in that order, and linked before the
        // rest of the scene exists.
        var drawing = new GameObject("DrawingManager").AddComponent<DrawingManager>();
        var ink = new GameObject("InkController").AddComponent<InkController>();
        ink.drawingManager = drawing;
        Common();
        // GameController's Awake reads the level index, and its Start loads "Levels/Level_" +
        // index, which Register supplies.
        var game = new GameObject("GameController").AddComponent<GameController>();
        game.inkController = ink;
        game.screenShotCapture = game.gameObject.AddComponent<EasyScreenShot>();
        new GameObject("ObstacleManager", typeof(ObstacleManager));
        var adjust = new GameObject("Adjustment").AddComponent<Adjustment>();
        adjust.characterMass = 2;
        adjust.characterScale = 0.8f;
        adjust.targetScale = 0.9f;
        adjust.yellowObstacleMass = 3;
        adjust.yellowAngularDrag = 0.5f;
        // The inactive FixedPointSprite prefab kept from Register.
        new GameObject("FixSprite").AddComponent<FixSprite>().ObstacleFixedPointSprite = pin;

        var canvas = U("Canvas", null);
        var ui = canvas.AddComponent<GameUIController>();
        ui.inkController = ink;
        ui.eitorEdges = new GameObject("EditorEdges");
        var top = U("TopMenu", canvas);
        ui.topMenu = (RectTransform)top.transform;
        ui.levelLable = T("LevelLabel", top);
        B("RestartButton", top, ui.RestartInEditor);
        B("HomeButton", top, ui.demoOnHomeClick);
        var hint = B("HintButton", top, ui.getHintViaVideoAdsInGame);
        ui.HintIconInTopBar = hint.GetComponent<Image>();
        // Both hint sprites are resources added in Register.
        ui.HintIconWithVideo = Resources.Load<Sprite>("hint_video");
        ui.HintIconWithoutVideo = Resources.Load<Sprite>("hint");
        ui.highLightHint = Off(U("HighLightHint", hint, typeof(Image)));
        var inkContent = U("InkContent", canvas);
        ui.inkContent = (RectTransform)inkContent.transform;
        ui.inkBar = U("InkBar", inkContent, typeof(Slider)).GetComponent<Slider>();
        ui.inkNumber = T("InkNumber", inkContent);

        var win = U("WinDialog", canvas);
        ui.winDialog = win.AddComponent<WinDialog>();
        ui.winDialog.levelText = T("WinLevel", win);
        // All three stars start off. WinDialog.show turns on the first N, so show(5, 2) lights
        // WinStar1 and WinStar2.
        ui.winDialog.stars = Enumerable.Range(1, 3).Select(i => Off(U("WinStar" + i, win, typeof(Image)))).ToArray();
        B("NextButton", win, ui.nextLevel);
        var winHint = B("WinHintButton", win, ui.getHintViaVideoAdsInWinDialog);
        var fail = U("FailDialog", canvas);
        ui.failDialog = fail.AddComponent<FailDialog>();
        B("RetryButton", fail, ui.RestartInEditor);
        var failHint = B("FailHintButton", fail, ui.getHintViaVideoAdsInFailDialog);
        B("FailHomeButton", fail, ui.demoOnHomeClick);
        // Each video icon sits under its dialog's hint button.
        ui.adsButtons = new[] { U("WinHintVideoIcon", winHint, typeof(Image)), U("FailHintVideoIcon", failHint, typeof(Image)) };
        // Both dialogs are hidden once built; FailDialog.show reactivates its own object.
        Off(win);
        Off(fail);
        var toast = U("Toast", canvas);
        ui.toast = toast.AddComponent<Toast>();
        ui.toast.infoText = T("ToastText", toast);
        // Hidden until shown; each enable starts Toast's two-second hide.
        Off(toast);
        ui.rateBg = Off(U("RateBg", canvas, typeof(Image)));
        ui.screenShotContainer = U("ScreenShotContainer", canvas, typeof(Image)).GetComponent<Image>();
        ui.screenShotTargetPosition = U("ScreenShotTarget", canvas);
    }

    /// <summary>The one level layout, in the level's own units (the play area is about 4.6 x 7.7 around 0,0).</summary>
    static GameObject MakeLevel(int n, GameObject character, GameObject target, GameObject pen, Sprite dashes)
    {
        // Every level number gets this same layout; only the root's name changes.
        var root = new GameObject("Level_" + n);
        var level = root.AddComponent<Level>();
        root.AddComponent<LevelInEditor>().level = level;
        // The character starts at (-1.2, 2.6) and the target at (1.2, -2.4).
        level.characterPosition = N("CharacterPosition", root, -1.2f, 2.6f).transform;
        level.targetPosition = N("TargetPosition", root, 1.2f, -2.4f).transform;
        level.characterPrefab = character;
        level.targetPrefab = target;
        level.tutorialPen = pen;
        var tutorial = N("Tutorial", root);
        level.tutorialSetting = tutorial.AddComponent<TutorialSetting>();
        // The dashed renderer starts off; TutorialSetting.show turns it on.
        var dashed = Off(N("Dashed", tutorial)).AddComponent<SpriteRenderer>();
        dashed.sprite = dashes;
        level.tutorialSetting.dashedLine = dashed;

        // A static wall at (1.2, -3.2), scaled 1.6 by 0.3, which lies 0.8 below the target.
        var wall = N("Wall", root, 1.2f, -3.2f, 1.6f, 0.3f);
        var sprite = wall.AddComponent<SpriteRenderer>();
        sprite.color = Blue;
        wall.AddComponent<BoxCollider2D>();
        SetObstacle(wall.AddComponent<Obstacle>(), ObstacleType.Black, ObstacleShape.Square, Blue);

        // The green ball has its own Rigidbody2D, unlike the wall.
        var green = N("GreenBall", root, 1.4f, 1.2f, 0.6f, 0.6f);
        var color = new Color(0.3f, 0.8f, 0.3f, 1);
        green.AddComponent<SpriteRenderer>().color = color;
        green.AddComponent<CircleCollider2D>();
        green.AddComponent<Rigidbody2D>();
        SetObstacle(green.AddComponent<GreenObstacle>(), ObstacleType.Green, ObstacleShape.Circle, color);

        var yellow = N("YellowTriangle", root, -1f, -1f, 0.5f, 0.5f);
        // h is sin 60°, about 0.866, so the path below is an equilateral triangle of side 2 before
        // the 0.5 scale: from (-1, -h) to (0, h) is √(1 + 3) = 2.
        float h = (float)Math.Sin(Math.PI / 3);
        yellow.AddComponent<PolygonCollider2D>().SetPath(0, new[] { new Vector2(0, h), new Vector2(-1, -h), new Vector2(1, -h) });
        color = new Color(1, 0.85f, 0.1f, 1);
        // The triangle has no SpriteRenderer, so SetObstacle assigns it no sprite.
        yellow.AddComponent<ColliderToMesh>().color = color;
        var body = yellow.AddComponent<Rigidbody2D>();
        SetObstacle(yellow.AddComponent<YellowObstacle>(), ObstacleType.Yellow, ObstacleShape.Polygon, color);

        // Sits at the same position as the triangle and targets its body, pinning the yellow
        // obstacle at that point.
        var point = N("FixedPoint", root, -1f, -1f, 0.2f, 0.2f);
        point.AddComponent<HingeJoint2D>();
        point.AddComponent<SpriteRenderer>();
        point.AddComponent<ObstacleFixedPoint>().targetRigidbody2D = body;
        return root;
    }

    static void SetObstacle(Obstacle o, ObstacleType type, ObstacleShape shape, Color color)
    {
        o.obstacleType = type;
        o.shape = shape;
        o.obstacleTypeColor = color;
        o.squareSprite = square;
        o.circleSprite = circle;
        var sprite = o.GetComponent<SpriteRenderer>();
        // Circle shapes get the circle sprite and every other shape the square; an obstacle
        // without a SpriteRenderer is skipped.
        if (sprite != null) sprite.sprite = shape == ObstacleShape.Circle ? circle : square;
    }
}
