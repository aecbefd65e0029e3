// The start of Gear Puzzle, a stand-in for the Unity player: it registers the prefabs, Resources and scenes that
// Unity would load from its files, loads "LoadLevel" and runs the player loop on commands typed one a line:
// wait S, click NAME, type TEXT, key escape, show. Art and sound are blank placeholders: a named Sprite, an AudioClip
// with a name and a length. Nothing else of the game is here: the scripts under src/ do the rest.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Runs Start, then gives each input line to Do until input ends or Player.quit turns true.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
    }

    /// <summary>
    /// Player.scenes survives a reboot, so Register runs only on the first call; its prefabs are
    /// out of Player.objects, so Boot's clear-out leaves them for a later Start.
    /// </summary>
    public static void Start()
    {
        if (Player.scenes.Count == 0)
        {
            Register();
        }
        //a 4:3 screen
        Screen.width = 1024;
        Screen.height = 768;
        Player.Boot("LoadLevel");
    }

    public static void Do(string line)
    {
        // A split count of 2 keeps the rest of the line whole, so "type 1 2" gives the argument "1
        // 2"; a blank line gives the command "".
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "wait":
                // Read in the invariant culture: "wait 1.5" runs Math.Round(1.5 / 0.02) = 75
                // frames; a number that doesn't parse throws FormatException out of Do.
                Player.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(argument);
                break;
            case "type":
                // With no live LevelInput the text is not set, and Click prints that the name is
                // missing.
                Player.Live().FirstOrDefault(obj => obj.name == "LevelInput")?.GetComponent<Text>().text = argument;
                Click("LevelInput");
                break;
            case "key" when argument == "escape":
                // The key is held for one frame: that frame's Update sees it, and Frame clears
                // keysDown at its end. Other keys fall to the default case.
                Player.keysDown.Add(KeyCode.Escape);
                Player.Frame();
                break;
            case "show":
                Show();
                break;
            case "":
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    //a mouse press and release: a UI button runs its handler, anything else gets OnMouseDown then OnMouseUpAsButton
    static void Click(string name)
    {
        // Only active objects are searched; when names repeat, the first in Player.objects wins.
        GameObject obj = Player.Live().FirstOrDefault(item => item.name == name);
        if (obj == null)
        {
            Console.WriteLine(string.Format("No active object named '{0}' in the scene", name));
        }
        else if (obj.GetComponent<UIEvent>() is UIEvent uiEvent)
        {
            uiEvent.target.SendMessage(uiEvent.method);
        }
        else
        {
            obj.SendMessage("OnMouseDown");
            obj.SendMessage("OnMouseUpAsButton");
        }
    }

    //the renderer's stand-in: each active object with what would be drawn or heard
    static void Show()
    {
        foreach (GameObject obj in Player.Live())
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0} {1} z={2:0}", obj.name, obj.transform.position, obj.transform.eulerAngles.z);
            line += obj.GetComponent<Text>() is Text text ? " text=\"" + text.text + "\"" : "";
            line += obj.GetComponent<Image>() is Image image ? " alpha=" + image.color.a.ToString("0.00", CultureInfo.InvariantCulture) : "";
            line += obj.GetComponent<SpriteRenderer>() is SpriteRenderer renderer ? " sprite=" + renderer.sprite?.name : "";
            line += obj.GetComponent<Camera>() is Camera camera ? " size=" + camera.orthographicSize.ToString("0.00", CultureInfo.InvariantCulture) : "";
            // GetComponent yields the first AudioSource, so an object with two, like AudioManager,
            // reports only its first.
            line += obj.GetComponent<AudioSource>() is AudioSource source && source.isPlaying ? " playing=" + source.clip.name : "";
            Console.WriteLine(line);
        }
    }

    static void Register()
    {
        // The UI and AudioManager trees are built, then made prefabs; the LoadLevel builder
        // captures these roots, so each load of that scene hands it the same prefab objects.
        GameObject ui = Obj("UI", 0, 0);
        Sound(ui, "Click", 0.2f);
        LevelChange levelChange = ui.AddComponent<LevelChange>();
        levelChange.BGImage = Obj("BG", 0, 0, ui).AddComponent<Image>();
        levelChange.showLevelText = Obj("LevelText", 0, 0, ui).AddComponent<Text>();
        levelChange.gameNameObj = Obj("GameTitle", 0, 3, ui);
        levelChange.gameNameObj.AddComponent<Text>().text = "Gear Puzzle";
        // BtnNext and BtnRestart share one point; these buttons send to the ui root, and a copy
        // made by Object.Instantiate targets the copied root instead.
        levelChange.btnNextObj = Button("BtnNext", 7, -4, ui, ui, "GoNextLevel");
        levelChange.btnBackObj = Button("BtnBack", -7, -4, ui, ui, "GoBackLevel");
        levelChange.btnRestartObj = Button("BtnRestart", 7, -4, ui, ui, "RestartLevel");
        // LevelInput is a button and a text field at once: the Text added after its UIEvent is
        // what the type command fills.
        levelChange.inputLevelText = Button("LevelInput", 0, -4, ui, ui, "LevelTextChange").AddComponent<Text>();
        Button("BtnReset", -7, 4, ui, null, "BtnClickTest").AddComponent<NewBehaviourScript>();
        Player.Prefab(ui);

        GameObject audioManager = Obj("AudioManager", 0, 0);
        BGMManager bgmManager = audioManager.AddComponent<BGMManager>();
        bgmManager.longBGMSource = audioManager.AddComponent<AudioSource>();
        bgmManager.randomBGMSource = audioManager.AddComponent<AudioSource>();
        Player.Prefab(audioManager);

        for (int i = 0; i < 2; i++)
        {
            BGMRandom bgmRandom = Obj("BGMObj" + i, 0, 0).AddComponent<BGMRandom>();
            bgmRandom.BGMLongSound = new AudioClip("BGMLong" + i, 300);
            bgmRandom.BGMRandomSoundArr = new[] { new AudioClip("BGMRandom" + i + "a", 3), new AudioClip("BGMRandom" + i + "b", 5) };
            // Player.Prefab returns the root it takes out of the world, so resources maps BGMObj0
            // and BGMObj1 to prefabs with a 300-second clip and clips of 3 and 5 seconds.
            Player.resources["BGMObj" + i] = Player.Prefab(bgmRandom.gameObject);
        }

        // Player.Load runs a builder after destroying every object not kept by DontDestroyOnLoad.
        Player.scenes["LoadLevel"] = () =>
        {
            LoadLevel loadLevel = Obj("LoadLevel", 0, 0).AddComponent<LoadLevel>();
            loadLevel.UIObj = ui;
            loadLevel.audioManagerObj = audioManager;
        };
        for (int i = 1; i <= GameInfo.levelMaxValue; i++)
        {
            // Levels past GameInfo.levelMaxValue get no entry, so LoadScene prints its error for
            // them.
            Player.scenes["Level_" + i] = Level;
        }
        Player.scenes["Thanks"] = () =>
        {
            LevelManager levelManager = MainCamera();
            levelManager.allLightObj = new GameObject[0];
            levelManager.thanksScoreText = Obj("BestTime", 0, 1).AddComponent<Text>();
            levelManager.thanksTotalTimeText = Obj("TotalTime", 0, -1).AddComponent<Text>();
        };
    }

    //one layout for all levels, with every kind of piece
    static void Level()
    {
        GameObject light = Obj("Light1", 3, 0);
        MainCamera().allLightObj = new[] { light };
        WinOrFailSoundManager winOrFailSound = Obj("WinOrFailSound", 0, 0, tag: "WinOrFailSound").AddComponent<WinOrFailSoundManager>();
        winOrFailSound.gameObject.AddComponent<AudioSource>();
        winOrFailSound.winOrFailClipArr = new[] { new AudioClip("Fail", 2), new AudioClip("Win", 2) };
        Sound(Obj("RackMoveSound", 0, 0, tag: "RackMoveSound"), "RackMove", 30).gameObject.AddComponent<RackMoveSound>();

        //win path: PowerGear1 turns FreeGear1, which slides Rack1; the rack turns FreeGear2 and carries MoveKey1 to TargetPoint1
        Gear("PowerGear1", -5.4f, 0.9f, GearType.power, false);
        // The two gears are 1.1 apart, under the radii 0.6 + 0.6, so they overlap from the first
        // frame.
        Gear("FreeGear1", -5.4f, 2, GearType.free, false);
        // Rack1's trigger box spans x -7.5 to -1.5 and y 2.5 to 2.9; FreeGear1's centre is 0.5
        // below it, inside its 0.6 radius.
        GameObject rack1 = Rack("Rack1", -4.5f, 2.7f, 6, null).gameObject;
        // Placed at world x -1.8 under Rack1 at -4.5, MoveKey1 stores local x 2.7 and moves with
        // the rack.
        Circle(Obj("MoveKey1", -1.8f, 2.7f, rack1, "MoveKey"), 0.2f);
        // FreeGear2's centre is 0.7 right of and 0.5 above Rack1's trigger box, about 0.86 away,
        // so the rack must slide about 0.37 right to reach it.
        Gear("FreeGear2", -0.8f, 3.4f, GearType.free, false);
        // The target is 1.5 right of MoveKey1; with radii of 0.2 the two overlap once the key has
        // moved more than 1.1.
        GameObject targetPoint = Obj("TargetPoint1", -0.3f, 2.7f);
        Circle(targetPoint, 0.2f);
        Sound(targetPoint, "KeySnap", 0.5f);
        targetPoint.AddComponent<TargetPointOffset>();

        //the light: its switch closed, its line moves to the midpoint and turns the light mid on
        GameObject lightMid = Obj("LightMid1", 6, 0);
        Box(lightMid, 0.6f, 0.6f, true);
        Sound(lightMid, "LightOn", 1);
        LightMidManager lightMidManager = lightMid.AddComponent<LightMidManager>();
        // The chain gives the renderer and lightClosed the same LightClosed sprite.
        lightMidManager.lightClosed = lightMid.AddComponent<SpriteRenderer>().sprite = new Sprite("LightClosed");
        lightMidManager.lightOpend = new Sprite("LightOpened");
        GameObject lightLine = Obj("LightLine1", 3, 0, tag: "LightLine");
        // The line's box spans x 1.5 to 4.5 and LightMid1's 5.7 to 6.3, so they meet only after
        // the line moves 1.2.
        Box(lightLine, 3, 0.2f, true);
        lightLine.AddComponent<LightLineMove>().targetTran = lightMid.transform;
        // While inactive, the line is outside Live, so it gets no Start, Update or physics until
        // it is activated.
        lightLine.SetActive(false);
        LightManager lightManager = light.AddComponent<LightManager>();
        // The light watches TargetPoint1, the end of the win path, not the MoveSwitch object.
        lightManager.allMoveSwitchObj = new[] { targetPoint };
        lightManager.allLightLine = new[] { lightLine };

        //fail path: PowerGear2 slides the mid-type Rack2 past MoveSwitch into RackFixed
        Gear("PowerGear2", -6, -3, GearType.power, true);
        GameObject rackMid = Obj("RackMid", -6, -2.3f);
        rackMid.AddComponent<RackMidManager>();
        RackManager rack2 = Rack("Rack2", -6, -2.3f, 3, rackMid);
        rack2.isMidType = true;
        rack2.midTypeMoveTran = rackMid.transform;
        GameObject moveSwitch = Obj("MoveSwitch", -4.1f, -2.3f);
        // Rack2's boxes end at x -4.5 and the switch begins at -4.3, so the rack reaches it after
        // sliding more than 0.2.
        Box(moveSwitch, 0.4f, 0.4f, false);
        Sound(moveSwitch, "MoveSwitch", 0.5f);
        moveSwitch.AddComponent<MoveSwitchManager>();
        // RackFixed spans x -3 to 0, 1.5 past Rack2; both boxes are solid, so their meeting sends
        // OnCollisionEnter2D.
        Box(Obj("RackFixed", -1.5f, -2.3f, tag: "Rack"), 3, 0.2f, false);
    }

    static LevelManager MainCamera()
    {
        GameObject camera = Obj("Main Camera", 0, 0, tag: "MainCamera");
        camera.AddComponent<Camera>();
        return camera.AddComponent<LevelManager>();
    }

    static GameObject Obj(string name, float x, float y, GameObject parent = null, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent?.transform;
        // The parent is set first, so x and y are world coordinates: the position setter subtracts
        // the parent's position.
        obj.transform.position = new Vector3(x, y, 0);
        return obj;
    }

    //a UI button or field, wired to send the method to the target (itself when none)
    static GameObject Button(string name, float x, float y, GameObject parent, GameObject target, string method)
    {
        GameObject obj = Obj(name, x, y, parent);
        UIEvent uiEvent = obj.AddComponent<UIEvent>();
        uiEvent.target = target ?? obj;
        uiEvent.method = method;
        return obj;
    }

    static AudioSource Sound(GameObject obj, string clipName, float length)
    {
        AudioSource source = obj.AddComponent<AudioSource>();
        source.clip = new AudioClip(clipName, length);
        return source;
    }

    static void Box(GameObject obj, float width, float height, bool isTrigger)
    {
        BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
    }

    static void Circle(GameObject obj, float radius)
    {
        CircleCollider2D circle = obj.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = true;
    }

    static void Gear(string name, float x, float y, GearType gearType, bool clockWise)
    {
        GameObject obj = Obj(name, x, y, tag: "Gear");
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite("GearSmall");
        Circle(obj, 0.6f);
        obj.AddComponent<AudioSource>();
        GearManager gear = obj.AddComponent<GearManager>();
        gear.gearType = gearType;
        gear.gearSize = GearSize.small;
        gear.powerGearClockWiseFlag = clockWise;
        gear.audioClipArr = new[] { new AudioClip("GearPress", 0.2f), new AudioClip("GearRelease", 0.3f) };
    }

    //a trigger to feel gears and a solid collider to hit racks
    static RackManager Rack(string name, float x, float y, float width, GameObject parent)
    {
        GameObject obj = Obj(name, x, y, parent, "Rack");
        Box(obj, width, 0.4f, true);
        // Both boxes sit on one object, so a pair touching the rack can fire trigger messages
        // through the first and collision messages through the second; GetComponent<BoxCollider2D>
        // yields the trigger box.
        Box(obj, width, 0.2f, false);
        RackManager rack = obj.AddComponent<RackManager>();
        rack.initDir = RackMoveDir.horizontal;
        return rack;
    }
}

/// <summary>
/// A UI button's or field's event as a scene wires it: the method sent to the target object.
/// </summary>
public class UIEvent : MonoBehaviour
{
    /// <summary>
    /// Sent by name through SendMessage, so every behaviour on target that declares the method runs
    /// it, private ones included.
    /// </summary>
    public GameObject target;
    public string method;
}
