// The start: plays the Unity host's part and no more. It builds each scene's objects wired as the
// Unity scenes hold them, runs frames, turns typed commands into touches and keys, and prints what a
// player would see change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game
{
    /// <summary>Each object's shown state, place and text as last printed.</summary>
    static readonly Dictionary<GameObject, (bool shown, Vector3 at, string text)> seen = new();
    /// <summary>
    /// Volume as last printed, so Report prints the volume only when AudioListener.volume has moved
    /// away from it.
    /// </summary>
    static float volume;
    /// <summary>
    /// Read by MainMenu each time the menu scene is built, so the choice holds across every return
    /// to the menu.
    /// </summary>
    static bool forAds;

    /// <summary>Commands, one a line on standard input; the argument MainMenuForAds5 picks that menu.</summary>
    public static void Main(string[] args)
    {
        Start(args.Contains("MainMenuForAds5"));
        // Stops at end of input or once Application.Quit has set Engine.quit; the quitting command
        // still gets its Report.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
            Run(line);
    }

    /// <summary>Starts at the main menu (build index 0); Level N is build index N.</summary>
    public static void Start(bool menuForAds = false)
    {
        forAds = menuForAds;
        Engine.quit = false;
        // Taking the baseline before the first load means startup prints no volume line unless a
        // script changes the volume.
        volume = AudioListener.volume;
        // Build index 0 is "Main Menu" and indexes 1 to 36 are "Level 1" to "Level 36", one for
        // each of the 36 level slots that MainMenu makes.
        Engine.scenes = Enumerable.Range(0, 37).Select(i => i == 0 ? "Main Menu" : "Level " + i).ToArray();
        Engine.build = name =>
        {
            if (name == "Main Menu") MainMenu(); else Level();
            // Engine.Load clears its objects before calling build, so refilling seen here leaves
            // only the new scene and keeps Report from printing every new object as a change.
            seen.Clear();
            foreach (var o in Engine.objects) seen[o] = State(o);
        };
        Engine.Load(0);
        // Load sends OnEnable after build has filled seen, so this prints whatever the scripts
        // changed in OnEnable.
        Report();
    }

    /// <summary>tap NAME, wait SECONDS, key KEYNAME, pause or resume; then what changed.</summary>
    public static void Run(string command)
    {
        // Splitting into at most two parts keeps names with spaces whole: "tap Level 3" targets
        // "Level 3".
        var words = command.Split(' ', 2);
        var arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                // Find matches only objects active in the hierarchy, so a hidden button answers
                // "nothing named".
                var target = GameObject.Find(arg);
                if (target == null) Console.WriteLine($"nothing named {arg} on screen");
                else Engine.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
                break;
            case "wait":
                // The frame count is seconds divided by the fixed step, rounded: at 1/32 a second,
                // "wait 0.25" runs 8 frames and "wait 0.01" runs none. The invariant culture makes
                // "0.5" parse the same in every locale.
                for (var n = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / Time.deltaTime); n > 0 && !Engine.quit; n--)
                    Engine.Frame();
                break;
            // Enum.Parse throws for a name that is not a KeyCode.
            case "key": Engine.KeyUp(Enum.Parse<KeyCode>(arg)); break;
            // Sends OnApplicationPause(true) for "pause" and OnApplicationPause(false) for
            // "resume".
            case "pause": case "resume": Engine.Pause(words[0] == "pause"); break;
            default: Console.WriteLine("unknown command: " + command); break;
        }
        // Runs after unknown commands too, so changes from earlier frames are never skipped.
        Report();
    }

    /// <summary>
    /// Uses activeSelf and localPosition, so hiding or moving a parent prints only the parent and
    /// not its children. The text is null when there is no TextMesh.
    /// </summary>
    static (bool shown, Vector3 at, string text) State(GameObject o) => (o.activeSelf, o.transform.localPosition, o.GetComponent<TextMesh>()?.text);

    static void Report()
    {
        foreach (var o in Engine.objects)
        {
            var now = State(o);
            // An object first seen here is recorded without printing anything.
            if (seen.TryGetValue(o, out var was))
            {
                if (was.shown != now.shown) Console.WriteLine((now.shown ? "shown: " : "hidden: ") + o.name);
                if (was.at != now.at) Console.WriteLine($"{o.name} at {now.at}");
                if (was.text != now.text) Console.WriteLine($"{o.name}: {now.text}");
            }
            seen[o] = now;
        }
        // The assignment inside the print both shows the new volume and makes it the next
        // baseline.
        if (volume != AudioListener.volume) Console.WriteLine("volume: " + (volume = AudioListener.volume));
    }

    static GameObject Make(string name, float x, float y, float z, Transform parent = null, bool shown = true)
    {
        var o = new GameObject(name);
        // At this point the object has only its Transform, so SetActive sends no OnEnable or
        // OnDisable to any script.
        o.SetActive(shown);
        o.transform.parent = parent;
        o.transform.localPosition = new Vector3(x, y, z);
        return o;
    }

    /// <summary>A button: a collider with a quarter-second animation.</summary>
    static Collider Button(string name, float x, float y, float z, Transform parent = null)
    {
        var o = Make(name, x, y, z, parent);
        o.AddComponent<Animation>().clip = new AnimationClip { length = 0.25f };
        return o.AddComponent<Collider>();
    }

    static (Collider, Animation) WithAnimation(Collider button) => (button, button.gameObject.GetComponent<Animation>());

    /// <summary>
    /// The camera stands at reference point k to see screen k, whose objects stand 5 units in front
    /// of it, 12 units from the next screen. 4 is home (buttons 0-3 to screens 0-3, 8 exit, 9 rate,
    /// 10-11 links), screens 0-2 hold the level slots of modes 1-3 and their back buttons 4-6, screen
    /// 3 the settings and back button 7. The ads menu, loading sign and fade go with the camera.
    /// </summary>
    static void MainMenu()
    {
        // z 48 is reference point 4, so the camera starts on the home screen.
        var cam = Make("Main Camera", 0, 0, 48);
        var camera = cam.AddComponent<Camera>();
        var sound = cam.AddComponent<AudioSource>();
        var refs = Enumerable.Range(0, 5).Select(k => Make("Ref " + k, 0, 0, 12 * k).transform).ToArray();
        var menuObjects = new Collider[48];
        var logos = new GameObject[48];
        for (var j = 0; j < 12; j++)
            menuObjects[j] = Button("Button " + j, 2 * j, 4, j < 4 || j > 7 ? 53 : 12 * (j - 4) + 5);
        for (var i = 12; i < 48; i++)
        {
            // There are twelve slots a screen: i = 25 (Level 14) gives x = 13 % 12 * 2 = 2 and z =
            // 1 * 12 + 5 = 17, on screen 1.
            float x = (i - 12) % 12 * 2, z = (i - 12) / 12 * 12 + 5;
            menuObjects[i] = Button("Level " + (i - 11), x, 0, z);
            for (var k = 0; k < 5; k++)
                Make(k < 4 ? $"Level {i - 11} stars {k}" : $"Level {i - 11} lock", 0, 0, 0, menuObjects[i].transform, k == 4);
            // Each logo sits one unit below its slot and starts hidden.
            logos[i] = Make("Ad logo " + (i - 11), x, -1, z, shown: false);
        }
        // As children of the camera, these keep their offset when the camera moves between
        // screens.
        var adsMenu = Make("Ads menu", 0, -6, 2, cam.transform, false);
        var fade = Make("Fade", 0, 6, 1, cam.transform, false);
        fade.AddComponent<Renderer>();
        fade.AddComponent<Fadein>();
        Make("Ads", 0, 0, 0).AddComponent<AdController>();

        var menuObject = Make("Menu", 0, 0, 0);
        // dynamic lets the same assignments serve either menu class; a member missing on the
        // chosen class throws at run time.
        dynamic menu = forAds ? menuObject.AddComponent<MainMenuForAds5>() : menuObject.AddComponent<MainMenu5>();
        menu.AllMenuObjects = menuObjects;
        menu.AllObjPosRef = refs;
        menu.ButtonSound = sound;
        menu.LoadLevelSign = Make("Loading", 0, 7, 1, cam.transform, false);
        menu.MainCam = camera;
        menu.MainCamT = cam.transform;
        menu.FadeInObject = fade;
        // z 41 is screen 3, the settings screen.
        menu.SettingMenuColliders = Enumerable.Range(0, 5).Select(k => Button("Setting " + k, 2 * k, -2, 41)).ToArray();
        menu.SettingMenuTickMarks = Enumerable.Range(0, 5).Select(k => Make("Tick " + k, 2 * k, -3, 41, shown: false)).ToArray();
        // Only the unlocking menu gets the ads menu and its logos.
        if (menu is MainMenu5 unlocking)
        {
            var show = adsMenu.AddComponent<ShowAdsMenu5>();
            show.MainCam = camera;
            show.MainMenuScript = unlocking;
            show.ThisMenu = adsMenu;
            show.WatchButtColl = Button("Watch", -1, 0, 0, adsMenu.transform);
            show.CloseButtColl = Button("Close", 1, 0, 0, adsMenu.transform);
            unlocking.ShowAdsMenu = adsMenu;
            unlocking.AdsLogos = logos;
            unlocking.ShowAdsMenuScript = show;
            unlocking.ThisMenuScript = unlocking;
        }
    }

    /// <summary>Every level has the same layout: all its buttons within the camera's reach.</summary>
    static void Level()
    {
        var cam = Make("Camera", 0, 0, -5);
        var camera = cam.AddComponent<Camera>();
        var audio = cam.AddComponent<AudioSource>();
        var pauseMenu = Make("Pause menu", 0, 0, 0, shown: false);
        var settingsMenu = Make("Settings menu", 0, 0, 0, shown: false);

        var button = Make("Pause button", 6, 4, 0);
        var pauseButton = button.AddComponent<PauseMenuButton5>();
        pauseButton.PauseMenu = pauseMenu;
        // The collider sits on the pause button's own object.
        pauseButton.ThisCollider = button.AddComponent<Collider>();
        pauseButton.controlscam = camera;
        pauseButton.PlayerCarScript = Make("Car", 0, -4, 0).AddComponent<PlayerCar5>();
        pauseButton.Timer = Make("Timer", -4, 4, 0).AddComponent<TextMesh>();

        var pause = pauseMenu.AddComponent<PauseMenu5>();
        pauseMenu.AddComponent<Ads>();
        pause.controlscam = camera;
        pause.PauseMenuButtScript = pauseButton;
        pause.ThisMenu = pauseMenu;
        pause.AudioSound = audio;
        pause.ButtonSoundClip = new AudioClip();
        pause.MenuSoundClip = new AudioClip();
        pause.SettingsMenu = settingsMenu;
        (pause.CloseButtColl, pause.CloseButtAnimation) = WithAnimation(Button("Close", 0, 0, 0, pauseMenu.transform));
        (pause.SettingsMenuButtColl, pause.SettingsMenuButtAnimation) = WithAnimation(Button("Settings", 2, 0, 0, pauseMenu.transform));
        (pause.HomeButtColl, pause.HomeButtAnimation) = WithAnimation(Button("Home", 4, 0, 0, pauseMenu.transform));
        (pause.RestartLevButtColl, pause.RestartLevButtAnimation) = WithAnimation(Button("Restart", 6, 0, 0, pauseMenu.transform));

        var settings = settingsMenu.AddComponent<SettingMenu5>();
        settings.ThisMenu = settingsMenu;
        settings.PauseMenu = pauseMenu;
        // Six colliders are made; index 5 is Back, whose animation is taken below.
        settings.AllColliders = new[] { "Steer 0", "Steer 1", "Steer 2", "Steer 3", "Sound", "Back" }
            .Select((name, k) => Button(name, 2 * k, -2, 0, settingsMenu.transform)).ToArray();
        // Five tick marks, one each for the four steer buttons and Sound.
        settings.AllTickMarks = Enumerable.Range(0, 5).Select(k => Make("Tick " + k, 2 * k, -3, 0, settingsMenu.transform, false)).ToArray();
        settings.CloseButtAnimation = settings.AllColliders[5].gameObject.GetComponent<Animation>();
        settings.ButtonSound = audio;
        settings.ControlsCam = camera;
        Make("Ads", 0, 0, 0).AddComponent<AdController>();
    }
}
