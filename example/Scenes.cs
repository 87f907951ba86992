using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

/// <summary>
/// The host's part that Unity's loader does from the scene files: registers the scenes and, when
/// one loads, creates its objects and sets their serialized fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One layout for every level. x is the column, y is 7 on the top row; # wall, P player,
    /// B box, X and x a pair, K button, D door, S safe zone, C spill, T transporter to t.
    /// </summary>
    public static readonly string[] Map =
    {
        "#########  #########",
        "#P.BB..T#  #...P...#",
        "#.......#  #.......#",
        "#.X.K..t#  #.x.....#",
        "#.......#  #.....C.#",
        "#C##D####  #S......#",
        "####S####  #.......#",
        "#########  #########",
    };

    public static void Register()
    {
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("Start", BuildStartPage);
        for (int number = 0; number < Levels.TotalLevels; number++)
        {
            Engine.RegisterScene(Levels.LevelSceneForNumber(number), BuildLevel);
        }
        Engine.RegisterScene("End", BuildEnd);
    }

    private static void BuildMainMenu()
    {
        BuildCommon();
        MainMenuController controller = Make("MainMenuController").AddComponent<MainMenuController>();
        Menu(Make("MainMenu"), ("Start", controller.OnStartClicked), ("Exit", controller.OnExitClicked));
    }

    private static void BuildStartPage()
    {
        BuildCommon();
        StartPageController controller = Make("StartPageController").AddComponent<StartPageController>();
        Menu(Make("StartPage"), ("Next", controller.OnNextClicked));
    }

    private static void BuildEnd()
    {
        BuildCommon();
        EndController controller = Make("EndController").AddComponent<EndController>();
        GameObject explain = Menu(Make("explain"), ("Continue", controller.OnContinueClicked));
        GameObject credits = Menu(Make("credits"), ("Continue", controller.OnCreditsContinueClicked));
        Set(controller, "explain", explain);
        Set(controller, "credits", credits);
    }

    private static void BuildLevel()
    {
        BuildCommon();
        GameObject level = Make("LevelController");
        LevelController controller = level.AddComponent<LevelController>();
        Transform canvas = Make("InGameCanvas", level.transform).transform;
        Menu(Make("WinMenu", canvas), ("Next", controller.OnNextLevelClicked), ("Reset", controller.OnResetLevelClicked), ("Exit", controller.OnExitClicked));
        Menu(Make("DiedMenu", canvas), ("Reset", controller.OnResetLevelClicked), ("Exit", controller.OnExitClicked));
        Menu(Make("PauseMenu", canvas), ("Reset", controller.OnResetLevelClicked), ("Skip", controller.OnSkipLevelClicked), ("Exit", controller.OnExitClicked));

        GameObject overlay = Make("Instructions");
        Menu(overlay, ("OK", overlay.AddComponent<Instructions>().OnComplete));
        overlay.SetActive(false);

        Make("NextTest").AddComponent<NextTest>();
        GameObject lights = Make("Lights");
        lights.tag = "light";
        Make("Light_L", lights.transform).AddComponent<Light>();
        Make("Light_R", lights.transform).AddComponent<Light>();
        LightingSettings lighting = Make("LightingSettings").AddComponent<LightingSettings>();
        Set(lighting, "source", AmbientMode.Flat);
        Set(lighting, "realtimeShadowColor", new Color(0.1f, 0.1f, 0.2f, 1f));
        Set(lighting, "skyColorOrFlatColor", new Color(0.5f, 0.5f, 0.6f, 1f));
        Set(lighting, "equatorColor", new Color(0.4f, 0.4f, 0.4f, 1f));
        Set(lighting, "groundColor", new Color(0.2f, 0.2f, 0.2f, 1f));

        BuildMap();
        Make("DimensionControlManager").AddComponent<DimensionControlManager>();
    }

    /// <summary>Every scene has the AudioManager, its SFX child and an EventSystem.</summary>
    private static void BuildCommon()
    {
        GameObject audio = Make("AudioManager");
        audio.AddComponent<AudioSource>();
        AudioManager manager = audio.AddComponent<AudioManager>();
        Set(manager, "levelMusic", Clip("levelMusic"));
        Set(manager, "menuMusic", Clip("menuMusic"));
        GameObject effects = Make("SFX", audio.transform);
        effects.AddComponent<AudioSource>();
        SFX sfx = effects.AddComponent<SFX>();
        foreach (FieldInfo field in typeof(SFX).GetFields())
        {
            bool list = field.FieldType == typeof(List<AudioClip>);
            field.SetValue(sfx, list ? new List<AudioClip> { Clip(field.Name), Clip(field.Name) } : Clip(field.Name));
        }
        Make("EventSystem").AddComponent<EventSystem>();
    }

    private static void BuildMap()
    {
        var buttons = new List<Button>();
        var doors = new List<Door>();
        var pair = new List<BoxController>();
        GameObject transporter = null;
        Vector3 destination = default;
        for (int row = 0; row < Map.Length; row++)
        {
            for (int x = 0; x < Map[row].Length; x++)
            {
                Vector3 at = new Vector3(x, Map.Length - 1 - row, 0f);
                switch (Map[row][x])
                {
                    case '#':
                        Collide(Make("Wall", null, at));
                        break;
                    case 'P':
                        BuildPlayer(at);
                        break;
                    case 'B':
                        BuildBox(at);
                        break;
                    case 'X':
                    case 'x':
                        pair.Add(BuildBox(at));
                        break;
                    case 'K':
                        GameObject button = Make("Button", null, at);
                        buttons.Add(button.AddComponent<Button>());
                        Collide(button, "button", true);
                        Make("Plate", button.transform).AddComponent<MeshRenderer>();
                        break;
                    case 'D':
                        GameObject door = Make("Door", null, at);
                        doors.Add(door.AddComponent<Door>());
                        Collide(Make("Cube", door.transform));
                        break;
                    case 'S':
                        GameObject safe = Make("SafeZone", null, at);
                        safe.AddComponent<SafeTrigger>();
                        Collide(safe, "safe_trigger", true);
                        Make("Marker", safe.transform).AddComponent<Sin>();
                        break;
                    case 'C':
                        GameObject spill = Make("ChemSpill", null, at);
                        spill.AddComponent<ChemSpill>();
                        Collide(spill, "chem", true);
                        break;
                    case 'T':
                        transporter = Make("Transporter", null, at);
                        transporter.AddComponent<Transporter>();
                        BoxCollider below = Collide(transporter, "Untagged", true);
                        below.size = new Vector3(0.8f, 0.8f, 0.4f);
                        below.center = new Vector3(0f, 0f, 0.3f);
                        break;
                    case 't':
                        destination = at;
                        break;
                }
            }
        }
        Make("Destination", transporter.transform).transform.position = destination;
        Set(pair[0], "pairedBox", pair[1]);
        Set(pair[1], "pairedBox", pair[0]);
        foreach (Door door in doors)
        {
            Set(door, "buttons", new List<Button>(buttons));
        }
    }

    private static void BuildPlayer(Vector3 at)
    {
        GameObject player = Make("Player", null, at);
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.animCurve = Curve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f));
        Set(controller, "fizzleColorTarget", new Color(0.3f, 1f, 0.3f, 1f));
        Collide(player, "player");
        Transform model = player.transform;
        foreach (string name in "SharedPlayer/SubPlayer/Dr Otto/Dr Otto Rigged/Dr Otto".Split('/'))
        {
            model = Make(name, model).transform;
        }
        Paint(model.gameObject);
        model.parent.gameObject.AddComponent<Animator>();
    }

    private static BoxController BuildBox(Vector3 at)
    {
        GameObject box = Make("Box", null, at);
        BoxController controller = box.AddComponent<BoxController>();
        controller.animCurve = Curve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f));
        controller.scaleAnimCurve = Curve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.2f), new Keyframe(1f, 1f));
        controller.scaleDownAnimCurve = Curve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        Collide(box, "box");
        Paint(Make("Cube", box.transform));
        Make("AnimateMe", box.transform);
        return controller;
    }

    /// <summary>A menu: KeypadMenuInput, and a child per item with its callback and text.</summary>
    private static GameObject Menu(GameObject menu, params (string label, UnityAction action)[] items)
    {
        menu.AddComponent<KeypadMenuInput>();
        foreach (var (label, action) in items)
        {
            GameObject item = Make(label, menu.transform);
            UnityEvent callback = new UnityEvent();
            callback.AddListener(action);
            Set(item.AddComponent<SelectableMenuItem>(), "callback", callback);
            item.AddComponent<TextMeshProUGUI>().text = label;
        }
        return menu;
    }

    private static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    private static BoxCollider Collide(GameObject go, string tag = "Untagged", bool trigger = false)
    {
        go.tag = tag;
        BoxCollider collider = go.AddComponent<BoxCollider>();
        collider.isTrigger = trigger;
        if (trigger)
        {
            collider.size = new Vector3(0.8f, 0.8f, 1f);
        }
        return collider;
    }

    private static void Paint(GameObject go)
    {
        Material material = new Material();
        material.SetColor("_Color", Color.white);
        go.AddComponent<MeshRenderer>().material = material;
    }

    private static AnimCurve Curve(params Keyframe[] keys)
    {
        return new AnimCurve { curve = new AnimationCurve(keys) };
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
