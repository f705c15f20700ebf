// The host's part of the Unity player: builds the StartMenu and ActiveGame scenes in code, where Unity
// would load scene files (blank sprites for art), and plays frames of src/ from typed commands,
// printing what a player would see and hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Every Player.Step advances game time by this much, so "wait 1" plays 20 frames and "wait
    /// 0.5" plays 10.
    /// </summary>
    public const float FrameTime = 0.05f;
    /// <summary>
    /// Layer numbers are turned into masks by shifting, so the boat layer is mask 256 and the touch
    /// layer is mask 512.
    /// </summary>
    public const int BoatLayer = 8, TouchLayer = 9;
    const string Usage = "commands: touch X Y | drag X Y | release | wait SECONDS | key R | key Escape"
        + " | click sound|speed|settings|replay|menu|restart   (X Y: screen points, 0 0 bottom left to 800 500)\n";
    /// <summary>
    /// Filled by Click and emptied by MainCamera each time a scene is built, so a "click" command
    /// only reaches buttons of the scene now loaded; keys are the names given to Click.
    /// </summary>
    static readonly Dictionary<string, (Button button, Action handler)> clicks = new Dictionary<string, (Button, Action)>();
    /// <summary>
    /// Read by reflection in Show, which casts the value to ICollection to count the boat's path
    /// points; a null value counts as 0.
    /// </summary>
    static readonly FieldInfo pathPoints = typeof(BoatController).GetField("markPointsQ", BindingFlags.Instance | BindingFlags.NonPublic);
    /// <summary>
    /// The finger's last screen point; it carries over between commands, so a drag starts where the
    /// last touch or drag ended.
    /// </summary>
    static Vector2 finger;
    static bool down;

    static Host()
    {
        Player.AddLevel("StartMenu", StartMenu);
        Player.AddLevel("ActiveGame", ActiveGame);
    }

    public static void Main(string[] args)
    {
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0)
            UnityEngine.Random.seed = int.Parse(args[seed + 1]);
        Console.Write(Start());
        // Plays each input line in turn until input ends, writing after each line what it
        // produced.
        for (string line; (line = Console.ReadLine()) != null;)
            Console.Write(Play(line));
    }

    /// <summary>Launches the player on level 0, as a phone starts the game.</summary>
    public static string Start()
    {
        // Fixes number formatting, so Show always writes decimals with a point, as in "ring 0.50".
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Time.timeScale = 1;
        down = false;
        // Show reports every AudioSource in this list, so it is emptied here to drop sounds from
        // an earlier run.
        AudioSource.played.Clear();
        Player.Load(0);
        // One frame is played before the first report, so the loaded scene has run once before it
        // is shown.
        Player.Step(FrameTime);
        return Show();
    }

    /// <summary>Plays one typed command and returns what the player then sees and hears.</summary>
    public static string Play(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = w.Length > 0 ? w[0] : "";
        var n = new List<float>();
        foreach (string s in w.Skip(1))
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                n.Add(v);
        // True only when every word after the command parses as a number: "touch 10 x" gives one
        // number for two words, so the command falls through to the usage text.
        bool numbers = n.Count == w.Length - 1;
        if (command == "touch" && numbers && n.Count == 2)
        {
            finger = new Vector2(n[0], n[1]);
            down = true;
            Frame(TouchPhase.Began);
        }
        else if (command == "drag" && numbers && n.Count == 2)
        {
            Vector2 from = finger;
            float dx = n[0] - from.x, dy = n[1] - from.y;
            // A drag is split into frames that move the finger at most 40 points each: from 0 0 to
            // 100 0 the length is 100, 100 / 40 = 2.5, rounded up to 3 frames of about 33 points;
            // a drag to the same point still plays one frame.
            int steps = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(dx * dx + dy * dy) / 40));
            for (int k = 1; k <= steps; k++)
            {
                finger = new Vector2(from.x + dx * k / steps, from.y + dy * k / steps);
                // With no finger down the point moves with no touch, since Frame then reports no
                // touch at all.
                Frame(down ? TouchPhase.Moved : null);
            }
        }
        else if (command == "release" && w.Length == 1)
        {
            down = false;
            Frame(TouchPhase.Ended);
        }
        else if (command == "wait" && numbers && n.Count == 1 && n[0] >= 0)
            for (int k = Math.Max(1, (int)Math.Round(n[0] / FrameTime)); k > 0; k--)
                Frame();
        else if (command == "key" && w.Length == 2 && Enum.TryParse(w[1], out KeyCode key) && Enum.IsDefined(key))
        {
            Input.keys.Add(key);
            Frame();
        }
        else if (command == "click" && w.Length == 2 && clicks.TryGetValue(w[1], out var click))
        {
            // A locked button ignores the click, but a frame is still played and shown.
            if (click.button.interactable)
                click.handler();
            Frame();
        }
        else
            return Usage;
        return Show();
    }

    /// <summary>Plays a frame; with no phase, a finger that is down stays where it is.</summary>
    static void Frame(TouchPhase? phase = null)
    {
        // With no phase given, a finger that is down becomes Stationary; otherwise no touch is
        // reported.
        phase ??= down ? TouchPhase.Stationary : null;
        Input.touchCount = phase == null ? 0 : 1;
        // When no finger is down, the touch still holds the Ended phase, but touchCount is 0.
        Input.touch = new Touch { position = finger, phase = phase ?? TouchPhase.Ended };
        // The mouse point and fire button mirror the finger, so scripts that read the mouse see
        // the same input as those that read touches.
        Input.mousePosition = finger;
        Input.fire1 = down;
        // A change in Player.loads after the step shows that the frame loaded a level.
        int loads = Player.loads;
        Player.Step(FrameTime);
        // Keys are cleared after the step, so a "key" command holds its key for exactly one frame.
        Input.keys.Clear();
        if (Player.loads != loads)
        {
            // A level loaded at the end of the frame starts in the next one, as the screen then shows it.
            Input.touchCount = 0;
            // The new scene's first frame is played with no finger down, so it never sees the old
            // scene's touch.
            Player.Step(FrameTime);
        }
    }

    static string Show()
    {
        // The first line gives the level name and time scale, then the score when the scene has
        // one, as in "ActiveGame time 1 score 3".
        var o = new StringBuilder(Application.loadedLevelName + " time " + Time.timeScale);
        GameObject score = Player.scene.Find(g => g.name == "score"), message = Player.scene.Find(g => g.name == "message");
        o.Append(score == null ? "\n" : " score " + score.GetComponent<Text>().text + "\n");
        Camera cam = Camera.main;
        // Turns a world point into screen points rounded to whole numbers: with the camera at 0
        // 100 0, world x 0, z 0 gives "400 250", and world x 88 gives screen x 800.
        string At(Vector3 p)
        {
            Vector3 screen = cam.WorldToScreenPoint(p);
            return Math.Round(screen.x) + " " + Math.Round(screen.y);
        }
        foreach (GameObject g in Player.scene)
        {
            // The checks run in this order and each object is reported under the first one it
            // matches.
            if (g.GetComponent<BoatController>() is BoatController b)
            {
                LineRenderer line = g.GetComponent<LineRenderer>();
                Color c = b.renderer.material.color;
                // A tag such as "greenBoat" is printed as "green"; "crashed" is printed when the
                // boat's material colour has no green and no blue.
                o.Append("boat " + g.tag.Replace("Boat", "") + " at " + At(g.transform.position) + " path " + (((ICollection)pathPoints.GetValue(b))?.Count ?? 0)
                    + " line " + line.positions.Length + (line.positions.Length > 0 ? " to " + At(line.positions.Last()) : "")
                    + " ring " + g.transform.Find("ring").GetComponent<Renderer>().material.color.a.ToString("0.00")
                    + (g.GetComponent<Animator>().GetBool("isLanding") ? " landing" : "") + (c.g == 0 && c.b == 0 ? " crashed" : "") + "\n");
            }
            else if (g.GetComponent<LandDirection>() != null)
                o.Append("pier " + g.tag.Replace("Pier", "") + " at " + At(g.transform.position)
                    + (g.transform.parent.GetChild(3).GetComponent<Animator>().GetBool("isFlashing") ? " flashing" : "") + "\n");
            else if (g.GetComponent<Button>() is Button button)
                o.Append("button " + g.name + " \"" + button.image.sprite.name + "\"" + (button.image.enabled ? " shown" : " hidden")
                    + (button.interactable ? " interactable" : " locked") + "\n");
            else if (g.GetComponent<ButtonsController>() != null)
                o.Append("sprite " + g.name + " \"" + g.GetComponent<SpriteRenderer>().sprite.name + "\""
                    + (g.GetComponent<SpriteRenderer>().enabled ? " shown" : " hidden") + " at " + At(g.transform.position) + "\n");
            else if (g.name == "panel" && g.GetComponent<Image>().enabled)
                o.Append("panel \"" + g.GetComponent<Image>().sprite.name + "\": " + message.GetComponent<Text>().text + "\n");
        }
        foreach (AudioSource a in AudioSource.played)
            o.Append("sound " + a.tag + "\n");
        // Each sound is reported once, by the first Show after it was played.
        AudioSource.played.Clear();
        return o.ToString();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        // The parent is set before the local position, so x, y and z are measured from the parent.
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static BoxCollider Box(GameObject g, float width, float depth)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        // Every box is 2 units tall on y, the axis the camera looks down; width runs along x and
        // depth along z.
        box.size = new Vector3(width, 2, depth);
        return box;
    }

    static SpriteRenderer Art(GameObject g, string sprite)
    {
        SpriteRenderer r = g.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(sprite);
        return r;
    }

    /// <summary>The main camera, 100 units over the sea, showing x from -88 to 88 and z from -55 to 55.</summary>
    static void MainCamera(int touchMask)
    {
        clicks.Clear();
        GameObject g = Make("Main Camera", null, 0, 100, 0, "MainCamera");
        // With 800 by 500 screen points the aspect is 1.6, so half the view is 55 units along z
        // and 88 along x.
        g.AddComponent<Camera>().orthographicSize = 55;
        g.AddComponent<TouchInput>().tochInputMask = touchMask;
    }

    static void StartMenu()
    {
        MainCamera(1 << TouchLayer);
        // The start button sits at the middle of the screen, and its 40 by 16 box covers screen x
        // from about 309 to 491 and screen y from about 214 to 286, so "touch 400 250" hits it.
        GameObject start = Make("start", null, 0, 5, 0, "StartButton", TouchLayer);
        Art(start, "start");
        Box(start, 40, 16);
        start.AddComponent<ButtonsController>().loadingState = new Sprite("loading");
    }

    static void ActiveGame()
    {
        // Here the camera's touches reach boats as well as the touchable sprites and islands.
        MainCamera((1 << BoatLayer) | (1 << TouchLayer));
        GameObject gc = Make("GameController", tag: "GameController");
        gc.AddComponent<AudioSource>();
        ActiveGameController c = gc.AddComponent<ActiveGameController>();
        c.GreenBoat = Boat("GreenBoat", "greenBoat");
        c.RedBoat = Boat("RedBoat", "redBoat");
        c.WhiteBoat = Boat("WhiteBoat", "whiteBoat");
        c.defBoat = c.WhiteBoat;
        // Each land takes its red, white and green pier offsets in that order, measured from the
        // island's centre.
        c.land = new[] {
            Land("land 0", 0, 0, (-22, 0), (22, 0), (0, -16)),
            Land("land 1", -45, 15, (0, -16), (22, 0), (-22, 0)),
            Land("land 2", 45, -15, (-22, 0), (0, 16), (22, 0)) };
        // The five sprites are given in this order: three speed sprites, then "sound off" and
        // "sound on".
        c.btnSprites = new[] { "speed 1", "speed 1.5", "speed 2", "sound off", "sound on" }.Select(s => new Sprite(s)).ToArray();
        c.goSpRu = new Sprite("panel ru");
        c.replayBtnSpRu = new Sprite("replay ru");
        c.backToMenuBtnRu = new Sprite("menu ru");
        c.startWait = 2;
        c.boatsAtOnce = 3;
        c.spawnInWaveWait = 1.5f;
        c.waveWait = 5;
        // These spawn values lie inside the border boxes, whose inner edges are at x ±82 and z
        // ±49.
        c.spawnValueX = 80;
        c.spawnValueY = 45;
        c.layerMask = 1 << BoatLayer;
        c.newScoreText = Make("score").AddComponent<Text>();
        c.goMsg = Make("message").AddComponent<Text>();
        c.goPanel = Ui("panel", "panel").gameObject;
        c.soundBtn = Click("sound", "sound on", c.soundOnHandler);
        c.speedBtn = Click("speed", "speed 1", c.changeSpeedHandler);
        c.settingsBtn = Click("settings", "settings", c.pauseHandler);
        c.replayBtn = Click("replay", "replay", c.RestartGame);
        c.goToMainMenuBtn = Click("menu", "menu", c.goToManiMenu);
        Click("restart", "restart", c.RestartGame).gameObject.AddComponent<ButtonUnableScript>();
        foreach (var (name, tag, x) in new[] { ("pause", "PauseButton", 80f), ("restart sprite", "RestartButton", 66f) })
        {
            // The pause sprite at x 80, z 48 shows at screen point 764 468, and the restart sprite
            // at x 66 shows at 700 468.
            GameObject g = Make(name, null, x, 5, 48, tag, TouchLayer);
            Art(g, name);
            Box(g, 10, 10);
            g.AddComponent<ButtonsController>().activeGameComtroller = c;
        }
        // Four boxes 12 units thick lie along the edges of the view: the one at x 88 spans x from
        // 82 to 94.
        foreach (var (x, z, width, depth) in new[] { (-88f, 0f, 12f, 130f), (88f, 0f, 12f, 130f), (0f, 55f, 200f, 12f), (0f, -55f, 200f, 12f) })
            Box(Make("border", null, x, 0, z), width, depth).gameObject.AddComponent<BorderLine>();
    }

    static Image Ui(string name, string sprite)
    {
        Image image = Make(name).AddComponent<Image>();
        image.sprite = new Sprite(sprite);
        return image;
    }

    /// <summary>A UI button whose click reaches its handler, as the scene's wiring does.</summary>
    static Button Click(string name, string sprite, Action handler)
    {
        Image image = Ui(name, sprite);
        Button button = image.gameObject.AddComponent<Button>();
        button.image = image;
        // A second button with the same name replaces the first in the clicks table.
        clicks[name] = (button, handler);
        return button;
    }

    /// <summary>A boat prefab: the root, tagged Boat, marks where it came in; its child "Boat" sails.</summary>
    static GameObject Boat(string name, string tag)
    {
        GameObject root = Make(name, tag: "Boat");
        Box(root, 6, 6);
        // Only the child sails on the boat layer and carries a colour tag such as "greenBoat"; the
        // root gets the plain "Boat" tag.
        GameObject boat = Make("Boat", root.transform, tag: tag, layer: BoatLayer);
        Art(boat, name);
        BoatController b = boat.AddComponent<BoatController>();
        b.moveSpeed = 10;
        b.turnSpeed = 3;
        b.ChainDist = 2;
        b.lineWidth = 0.5f;
        boat.AddComponent<LineRenderer>();
        boat.AddComponent<Animator>();
        boat.AddComponent<AudioSource>();
        Box(boat, 6, 6);
        Art(Make("ring", boat.transform), "ring").gameObject.AddComponent<AppearRingController>();
        return Player.Asset(root);
    }

    /// <summary>A land prefab: an island that catches touches, and a red, a white and a green pier at
    /// the given offsets, each with its landing line, landing point, sprite and flash mark.</summary>
    static GameObject Land(string name, float x, float z, params (float x, float z)[] piers)
    {
        // The island is lifted to y 1 and its piers are set at local y -1, so the piers lie at
        // world y 0.
        GameObject land = Make(name, null, x, 1, z, layer: TouchLayer);
        Box(land, 30, 20);
        Art(land, "land");
        land.AddComponent<TouchBoatArea>();
        // These colours match the order of the pier offsets passed in, so the first offset is
        // always the red pier.
        string[] colours = { "red", "white", "green" };
        for (int i = 0; i < 3; i++)
        {
            GameObject pier = Make(colours[i] + " pier", land.transform, piers[i].x, -1, piers[i].z);
            // Tags come out as "redPier", "whitePier" and "greenPier", which Show prints as the
            // colour alone.
            GameObject line = Make("landing line", pier.transform, tag: colours[i] + "Pier");
            line.AddComponent<LandDirection>();
            line.AddComponent<AudioSource>();
            Box(line, 6, 6);
            // The landing point lies a quarter of the pier's offset back toward the island's
            // centre: a pier at -22, 0 gets its point at local 5.5, 0, that is, 16.5 units from
            // the centre.
            Make("landing point", pier.transform, -piers[i].x / 4, 0, -piers[i].z / 4);
            Art(Make("pier sprite", pier.transform), colours[i] + " pier");
            // The flash mark is the pier's fourth child, index 3, which is where Show looks for
            // it.
            Art(Make("flash mark", pier.transform), "flash").gameObject.AddComponent<Animator>();
        }
        return Player.Asset(land);
    }
}
