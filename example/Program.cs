// The start: does Unity's part and no more. It builds the scenes' objects as blank placeholders (engine scenes are
// not written), wires the project's assets, runs the frames, presses the controls named on its command line and
// prints the screen.  dotnet run --project example -- <command>...   (the README lists the commands)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Absolute path of the src/Assets folder found by Setup; Text reads language files from its
    /// Texts subfolder.
    /// </summary>
    public static string Assets;

    public static void Setup()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "src", "Assets"))) dir = Path.GetDirectoryName(dir);
        Assets = Path.Combine(dir, "src", "Assets");
        Application.dataPath = Assets;
        Application.streamingAssetsPath = Path.Combine(Assets, "StreamingAssets");
        Input.acceleration = new Vector3(0, -0.7071f, -0.7071f);   // the phone held as the game calibrates it
        // Scene loads go to Build, and Resources.Load calls this loader. A path under "Missions/"
        // drops those 9 characters, so "Missions/Strike3" builds mission "Strike3"; any other path
        // loads null.
        Host.SceneBuilder = Build;
        Host.ResourceLoader = path => path.StartsWith("Missions/") ? Missions.Build(path.Substring(9)) : null;
    }

    // the text asset of each language slot: English, Chinese, and English for the Japanese and Korean slots
    static TextAsset[] Texts(string name)
    {
        // One English asset object fills its own slot and the two slots after Chinese, so only
        // .en.txt and .zh.txt files are read.
        TextAsset en = Text(name + ".en.txt");
        return new[] { en, Text(name + ".zh.txt"), en, en };
    }
    /// <summary>
    /// ReadAllText throws if the file is missing, so each name passed to Texts needs both language
    /// files under Texts.
    /// </summary>
    static TextAsset Text(string file) => new TextAsset(File.ReadAllText(Path.Combine(Assets, "Texts", file))) { name = file };

    static void Build(int scene)
    {
        // Only indexes 1 (menu) and 2 (mission) build anything; any other scene stays empty.
        if (scene == 1) BuildMenu();
        else if (scene == 2) BuildMission();
    }

    static void BuildMenu()
    {
        new GameObject("JSInterface").AddComponent<JSInterface>().gameObject.AddComponent<MyIAPManager>();
        var menu = new GameObject("MenuControl").AddComponent<MenuControl>();
        menu.menuText = menu.gameObject.AddComponent<MenuText>();
        // MenuText is a GameText, so Wire fills its static, dynamic and mission text slots before
        // the tips and model names are set.
        Wire(menu.menuText, "MenuDynamic");
        menu.menuText.txtTips = Texts("Tips");
        menu.menuText.txtModels = Texts("Models");
        menu.menuMission = new GameObject("menuMission").AddComponent<MenuMission>();
        // Twenty images cover the longest campaigns of 20 missions; InitMission hides those past
        // the chosen campaign's count.
        menu.menuMission.imageMissions = Enumerable.Range(0, 20).Select(i => Blank<Image>("imageMissions" + i)).ToArray();
        // Fill skips arrays that already have elements, so these images stay and only still-empty
        // fields get blanks.
        Fill(menu.menuMission);
        menu.airplanes = Planes();
        menu.hangerDot = Host.MarkAsset(Blank<Image>("hangerDot"));
        menu.sceneDot = Host.MarkAsset(Blank<Image>("sceneDot"));
        Fill(menu);
        // Blank children give each canvas entries for the press command to index into.
        Children(menu.canvasMain, 4);
        Children(menu.canvasSetting, 35);
        Children(menu.canvasHanger, 136);
        Children(menu.canvasStore, 114);
    }

    static void BuildMission()
    {
        var game = new GameObject("GameControl").AddComponent<GameControl>();
        game.gameText = game.gameObject.AddComponent<GameText>();
        Wire(game.gameText, "GameDynamic");
        game.GameCam = new GameObject("GameCam", typeof(Camera)).AddComponent<CameraControl>();
        game.ui_touchStick = Blank<TouchStick>("ui_touchStick");
        game.ui_touchStick.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
        Fill(game.ui_touchStick);
        game.airplanes = Planes();
        // Three skies, one for each Mission.skyID value (name length mod 3): "Strike3" has 7
        // letters and gets sky 1.
        game.skies = Enumerable.Range(0, 3).Select(i => Sky(i)).ToArray();
        game.mapStrings = Missions.Names();
        // Set before Fill so Fill keeps it; the HUD marker then gets three blank children.
        game.hud_target_pb = Host.MarkAsset(Blank<Transform>("hud_target_pb"));
        Children(game.hud_target_pb, 3);
        game.radar_target_pb = Host.MarkAsset(Blank<Transform>("radar_target_pb"));
        // Must run before the HUD steps below, since Fill is what creates ui_stall.
        Fill(game);
        RectTransform hud = Blank<RectTransform>("HUD");
        Children(hud, 4);
        game.ui_stall.SetParent(hud, false);
        // Index 1 puts ui_stall after the HUD's first blank child and ahead of the other three.
        game.ui_stall.SetSiblingIndex(1);
        Children(game.ui_stall, 1);
    }

    static void Wire(GameText text, string dynamic)
    {
        // Four language slots throughout; the static texts stay null.
        text.txtStatic = new TextAsset[4];
        text.txtDynamic = Texts(dynamic);
        // Each slot gets an empty mission text list rather than null.
        text.missionLangs = Enumerable.Range(0, 4).Select(i => new MissionLangugage { missionTexts = new TextAsset[0] }).ToArray();
    }

    // the 14 plane prefabs: an Airplane with a Rigidbody, an engine AudioSource and colliders
    static Airplane[] Planes() => Enumerable.Range(0, 14).Select(i =>
    {
        // Fourteen planes, one per entry of GameData.planeData, each with two child colliders.
        var plane = new GameObject("Plane" + i).AddComponent<Airplane>();
        plane.gameObject.AddComponent<Rigidbody>();
        plane.EAudio = plane.gameObject.AddComponent<AudioSource>();
        plane.collisions = Enumerable.Range(0, 2).Select(c =>
        {
            var collider = new GameObject("Collider" + c).AddComponent<Collider>();
            collider.transform.SetParent(plane.transform, false);
            return collider;
        }).ToArray();
        plane.GroundOffset = new Vector3(-3, 1.5f, 0);
        return Host.MarkAsset(plane);
    }).ToArray();

    static Sky Sky(int i)
    {
        var sky = new GameObject("Sky" + i).AddComponent<Sky>();
        sky.fogMode = FogMode.Linear;
        // Each sky is darker and foggier: sky 0 gets colour (0.6, 0.7, 0.9) and density 0.0002,
        // sky 2 gets (0.4, 0.5, 0.7) and 0.0006.
        sky.fogColor = new Color(0.6f - 0.1f * i, 0.7f - 0.1f * i, 0.9f - 0.1f * i);
        sky.fogDensity = 0.0002f * (i + 1);
        sky.ambientLight = sky.globalColor = Color.white;
        sky.cubeMap = new Cubemap { name = "cubeMap" + i };
        sky.fogMap = new Texture { name = "fogMap" + i };
        return Host.MarkAsset(sky);
    }

    // a blank UI object named after its field, carrying the parts the code looks up on it
    public static T Blank<T>(string name) where T : Object
    {
        // Every blank carries the same five parts, so a lookup for an image, text, raw image or
        // button on it finds one.
        var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Text), typeof(RawImage), typeof(Button));
        if (typeof(T) == typeof(GameObject)) return (T)(Object)go;
        // A type already present is returned as it is; any other component type, such as
        // TouchStick, is added.
        return (T)(Object)(go.GetComponent(typeof(T)) ?? go.AddComponent(typeof(T)));
    }

    static void Children(Transform parent, int count)
    {
        // Children are named after the parent plus their index, e.g. "HUD-0" to "HUD-3".
        for (int i = 0; i < count; i++) Blank<Transform>(parent.name + "-" + i).SetParent(parent, false);
    }

    /// <summary>
    /// Only GameObject and component types defined in the same assembly as UnityEngine.Object get
    /// blanks.
    /// </summary>
    static bool IsBlank(Type t) => typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly;
    /// <summary>
    /// TextAsset is left out because its only constructor needs the text, so Activator could not
    /// build it.
    /// </summary>
    static bool IsAsset(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && t != typeof(TextAsset);

    // every public field of an engine object type, or an array of one, or of numbers, still empty, gets blanks: 16 to an array
    static void Fill(MonoBehaviour mb)
    {
        foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType, e = t.GetElementType();
            object v = f.GetValue(mb);
            // An empty array of blankable, asset or primitive elements is replaced by one 16 long.
            // Object elements are named after the field plus their index, "field0" to "field15",
            // and numbers stay 0. Array fields must be non-null here, since a null one makes the
            // Length check throw.
            if (t.IsArray && ((Array)v).Length == 0 && (IsBlank(e) || IsAsset(e) || e.IsPrimitive))
            {
                Array a = Array.CreateInstance(e, 16);
                for (int i = 0; i < 16; i++) if (!e.IsPrimitive) a.SetValue(Make(e, f.Name + i), i);
                f.SetValue(mb, a);
            }
            else if (v == null && (IsBlank(t) || IsAsset(t))) f.SetValue(mb, Make(t, f.Name));
            if (f.Name.StartsWith("dialog") && f.GetValue(mb) is Transform dialog) dialog.gameObject.SetActive(false);   // dialogs start hidden
        }
    }

    static Object Make(Type t, string name)
    {
        if (IsAsset(t)) { var o = (Object)Activator.CreateInstance(t); o.name = name; return o; }
        // Types known only at run time reach Blank through reflection.
        return (Object)typeof(Scenes).GetMethod("Blank").MakeGenericMethod(t).Invoke(null, new object[] { name });
    }

    // the screen: active canvases, dialogs and panels of the scene's controller, and the non-empty texts of its Text fields
    public static MonoBehaviour Controller() => (MonoBehaviour)Object.FindObjectOfType(typeof(MenuControl)) ?? (MonoBehaviour)Object.FindObjectOfType(typeof(GameControl));

    public static string Screen()
    {
        MonoBehaviour c = Controller();
        // Without a MenuControl or GameControl the screen reads "(no scene)".
        if (c == null) return "(no scene)";
        var active = new List<string>();
        var texts = new List<string>();
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            object v = f.GetValue(c);
            // Listed when its own object is active, even if a parent is hidden; destroyed
            // components test false, and Text fields are never listed here.
            if (v is Component comp && comp && !(v is Text) && (f.Name.StartsWith("canvas") || f.Name.StartsWith("dialog") || f.Name.StartsWith("panel")) && comp.gameObject.activeSelf)
                active.Add(f.Name);
            // A single Text becomes a one-element list, so both shapes print the same way.
            Text[] list = v as Text[] ?? (v is Text one ? new[] { one } : new Text[0]);
            for (int i = 0; i < list.Length; i++)
                if (list[i] && list[i].text != "") texts.Add(f.Name + (v is Text[] ? "[" + i + "]" : "") + ": " + list[i].text.Replace("\n", " / "));
        }
        return "== scene " + Host.scene + " (" + c.GetType().Name + ")\nactive: " + string.Join(", ", active) + "\n" + string.Join("\n", texts);
    }

    // one command of the command line, as the player would do it; the frame follows
    public static int Run(string[] args, int i)
    {
        MonoBehaviour c = Controller();
        string cmd = args[i];
        // F(k) parses the k-th argument after the command as an invariant-culture float.
        float F(int k) => float.Parse(args[i + k], CultureInfo.InvariantCulture);
        switch (cmd)
        {
            // Main runs one more frame after every command, so "frames 5" runs four here and five
            // in all.
            case "frames": for (int n = 1; n < (int)F(1); n++) Host.Frame(); return i + 2;
            // Sleeps real seconds, e.g. "wait 0.5" is 500 ms; game time moves only with frames.
            case "wait": System.Threading.Thread.Sleep((int)(F(1) * 1000)); return i + 2;
            // The key is pressed and released within the next frame; an unknown name makes
            // Enum.Parse throw.
            case "key": var key = Enum.Parse<KeyCode>(args[i + 1]); Input.keysDown.Add(key); Input.keysUp.Add(key); return i + 2;
            case "touch": Input.touches.Add(new Touch { position = new Vector2(F(1), F(2)) }); return i + 3;
            case "tilt": Input.acceleration = new Vector3(F(1), F(2), F(3)); return i + 4;
            // GUI.Button tests its rectangles against this point.
            case "click": Host.click = new Vector2(F(1), F(2)); return i + 3;
            case "press":   // counted as the Modifier methods counted them at the start; tapped only while it is shown
                // Index n counts the field's RectTransforms, hidden ones included, in the order
                // GetComponentsInChildren returns them.
                Button button = ((Component)c.GetType().GetField(args[i + 1]).GetValue(c)).GetComponentsInChildren<RectTransform>(true)[(int)F(2)].GetComponent<Button>();
                if (button.gameObject.activeInHierarchy) button.onClick.Invoke();
                return i + 3;
            case "slide":
                object field = c.GetType().GetField(args[i + 1]).GetValue(c);
                // A slider or scrollbar takes the value. Anything else is cast to Toggle, which
                // turns on for any non-zero value, and a field of another type throws.
                if (field is Slider s) s.value = F(2);
                else if (field is Scrollbar b) b.value = F(2);
                else ((Toggle)field).isOn = F(2) != 0;
                return i + 3;
        }
        // Any other word names a public controller method; the first overload found is used, and
        // no match makes First throw.
        MethodInfo m = c.GetType().GetMethods().First(x => x.Name == cmd);
        ParameterInfo[] ps = m.GetParameters();
        // Each following argument is converted to its parameter's type, so a two-parameter method
        // consumes two arguments and the next command starts three places on.
        object[] values = ps.Select((p, k) => Convert.ChangeType(args[i + 1 + k], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        m.Invoke(c, values);
        return i + 1 + ps.Length;
    }

    public static void Main(string[] args)
    {
        Setup();
        // The menu scene loads first and gets one frame before the first screen prints.
        SceneManager.LoadScene(1);
        Host.Frame();
        Console.WriteLine(Screen());
        // Stops at the end of the arguments or once Application.Quit has set Host.quit.
        for (int i = 0; i < args.Length && !Host.quit;)
        {
            // Echoes only the command word, not its arguments.
            Console.WriteLine("> " + string.Join(" ", args.Skip(i).Take(1)));
            i = Run(args, i);
            Host.Frame();
            Console.WriteLine(Screen());
        }
    }
}
