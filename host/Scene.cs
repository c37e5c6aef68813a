/*
 * Builds one fixed scene of the game's scripts and UI objects on the engine, turns each typed
 * command into a call on those scripts followed by engine frames, and reports the result as one
 * status line. Load must run first: it resets the engine, fills the static fields that Run and
 * Status read, and steps one frame so that every active script has had Start. Run and Status reach
 * the scripts through UIController.instance, gameController.instance and FirebaseManager.instance.
 * Status finds panels, timer and hearts again by the names Load gave them, so renaming an object
 * in Load changes what Status can find.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: the scene as the inspector wires it, the player's commands and the
/// status line of what the screen shows. host/ and the tests share it.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Seconds per frame for every Step; "wait 1" runs 1 / 0.02 = 50 frames.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// The help text for an unknown command; it is kept in step with the cases of Run by hand.
    /// </summary>
    public const string Commands = "classic, timer, wait SECONDS, slice [NAME], miss, pause, resume, home, restart, again, sound, vibrate, ok, update";

    /// <summary>
    /// Passed to ClassicGameplayBtnClick as the image of the clicked button.
    /// </summary>
    static Image classicImage;
    /// <summary>
    /// The collider that "miss" passes as the trigger a fruit entered.
    /// </summary>
    static Collider2D dieTrigger;
    /// <summary>
    /// Objects already sent to the die trigger, so that each "miss" picks a different one; Load
    /// makes a new set.
    /// </summary>
    static HashSet<GameObject> missed;

    /// <summary>Builds the scene and runs its first frame, so that every Start has run.</summary>
    public static UIController Load()
    {
        // Comes first because it records this thread as the main thread, which SetActive in Make
        // checks. Run must therefore be called on the same thread as Load.
        Engine.LoadScene();
        missed = new HashSet<GameObject>();
        GameObject canvas = Make("Canvas", null);
        UIController ui = canvas.AddComponent<UIController>();
        ui.HomePanel = Make("HomePanel", canvas);
        classicImage = Make("ClassicButton", ui.HomePanel).AddComponent<Image>();
        // Created inactive, so the timer and hearts under it are not active in the hierarchy until
        // the panel is shown.
        ui.Gameplaypanel = Make("Gameplaypanel", canvas, false);
        GameObject parent = Make("ParentGameObject", ui.Gameplaypanel);
        Make("PauseButton", parent).AddComponent<Button>();
        ui.GameplayPanel_TimerValuetext = Make("Timer", parent).AddComponent<Text>();
        GameObject hearts = Make("HeartGameObject", parent);
        // Status counts how many of these three stay active.
        for (int i = 0; i < 3; i++)
        {
            Make("Heart", hearts);
        }
        ui.Gameplay_ScoreValueText = Make("Score", ui.Gameplaypanel).AddComponent<Text>();
        ui.GamePlayPanel_HighScoreText = Make("Best", ui.Gameplaypanel).AddComponent<Text>();
        Make("Bar", ui.Gameplaypanel).AddComponent<HealthBar>().TotalHp = 100;
        ui.pausePanel = Make("pausePanel", canvas, false);
        // The same object fills both fields; Status reads Gameoverpanel.
        ui.gameoverPanel = ui.Gameoverpanel = Make("Gameoverpanel", canvas, false);
        ui.restartPanel = Make("restartPanel", canvas, false);
        ui.RestartPanel_ScoreValueText = Make("Score", ui.restartPanel).AddComponent<Text>();
        ui.updatePanel = Make("updatePanel", canvas, false);
        GameObject box = Make("parent", ui.updatePanel);
        Make("TextObj", box).AddComponent<Text>();
        GameObject grid = Make("GridGameObject", box);
        // All three start hidden, so Status lists only the buttons that the update panel turns on.
        foreach (string button in new[] { "OkButton", "UpdateButton", "ForceUpdateButton" })
        {
            Make(button, grid, false);
        }
        ui.soundButton = Switch("soundButton", canvas);
        ui.vibrateButton = Switch("vibrateButton", canvas);
        ui.BackGroundAudioButton = Make("BackGroundAudioButton", canvas);
        ui.GameplayAudioButton = Make("GameplayAudioButton", canvas);
        // Slicing works only while the Blade is active, and slicing passes this collider to the
        // target.
        ui.Blade = Make("Blade", null, false);
        ui.Blade.tag = "Blade";
        ui.Blade.AddComponent<Collider2D>();
        GameObject die = Make("Die", null);
        die.tag = "die";
        dieTrigger = die.AddComponent<Collider2D>();

        // Prefabs sit under an inactive holder, so only their copies run.
        GameObject prefabs = Make("Prefabs", null, false);
        GameObject sliced = Make("Sliced", prefabs);
        GameObject splash = Make("Splash", prefabs);
        splash.AddComponent<Renderer>();
        splash.AddComponent<Splash>();
        GameObject fruit = Make("Fruit", prefabs);
        fruit.AddComponent<Rigidbody2D>();
        // The holder is inactive, so Awake does not run here. These fields are set before any copy
        // is made, and Instantiate carries them over to each copy.
        Fruit fruitScript = fruit.AddComponent<Fruit>();
        fruitScript.fruitSlicedPrefab = sliced;
        fruitScript.splashReference = splash;
        fruitScript.psEffect = Make("Particles", prefabs).AddComponent<ParticleSystem>();
        GameObject bombPrefab = Make("Bomb", prefabs);
        bombPrefab.AddComponent<Rigidbody2D>();
        bombPrefab.AddComponent<bomb>();
        GameObject plain = Make("Plain", prefabs);
        plain.AddComponent<Rigidbody2D>();
        plain.AddComponent<Fruit_Script>().fruitSlicedPrefab = sliced;

        ui.Fruitspawner = Make("Fruitspawner", null, false);
        FruitSpawner spawner = ui.Fruitspawner.AddComponent<FruitSpawner>();
        // Spawned objects come from these three prefabs: fruit, bomb, plain.
        spawner.fruitPrefab = new[] { fruit, bombPrefab, plain };
        // Three points at x = -2, 0 and 2, each at y = -6; ToArray forces the lazy Select, so they
        // are made now, under the spawner.
        spawner.spawnPoints = new[] { -2f, 0f, 2f }.Select(x =>
        {
            Transform point = Make("SpawnPoint", ui.Fruitspawner).transform;
            point.position = new Vector3(x, -6, 0);
            return point;
        }).ToArray();
        // The object is active, so Awake runs inside AddComponent before Mode is set; Start at the
        // Step below sees Classic.
        Make("gameController", null).AddComponent<gameController>().Mode = GamePlayMode.Classic;
        // As with gameController, Awake has already run by the time the sources and clips are
        // assigned.
        AudioContrroller audio = Make("AudioContrroller", null).AddComponent<AudioContrroller>();
        audio.BackGroundAudioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.GameplayAudioSource = audio.gameObject.AddComponent<AudioSource>();
        // PlayOneShot prints a clip by its name.
        audio.audioClip = new[] { "game over", "slice", "click" }.Select(n => new AudioClip { name = n }).ToArray();
        Make("FirebaseManager", null).AddComponent<FirebaseManager>();
        Engine.Step(FrameTime);
        return ui;
    }

    /// <summary>
    /// A null parent makes a root object. An inactive object's children count as inactive in the
    /// hierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.SetActive(active);
        made.transform.parent = parent?.transform;
        return made;
    }

    // A toggle whose child 0 is the "on" icon and child 1 the "off" icon.
    static GameObject Switch(string name, GameObject parent)
    {
        GameObject made = Make(name, parent);
        made.AddComponent<Toggle>();
        Make("On", made);
        // Only "On" starts active, so Icon reports "on" at first.
        Make("Off", made, false);
        return made;
    }

    /// <summary>Does what the player typed, in one frame (or the frames of a wait), and tells what shows.</summary>
    public static string Run(string line)
    {
        UIController ui = UIController.instance;
        // Splits into at most two parts, the command and the rest: "slice  Bomb " gives "slice"
        // and "Bomb". An empty line gives no words, so the switch takes the default.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        string name = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            // A number that does not parse falls to the help text. The frame count is rounded:
            // 0.01 / 0.02 = 0.5 rounds to 0, so no frame runs, and a negative count runs none
            // either. A wait steps no extra frame.
            case "wait" when float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
                {
                    Engine.Step(FrameTime);
                }
                return Status();
            case "classic": ui.ClassicGameplayBtnClick(classicImage); break;
            case "timer": ui.TimerGameplayBtnClick(); break;
            case "slice":
                // The blade touches only while it is shown.
                GameObject target = Spawned().FirstOrDefault(o => o.name.Contains(name, StringComparison.OrdinalIgnoreCase));
                if (ui.Blade.activeSelf && target != null)
                {
                    target.SendMessage("OnTriggerEnter2D", ui.Blade.GetComponent<Collider2D>());
                }
                break;
            case "miss":
                GameObject falling = Spawned().FirstOrDefault(o => !missed.Contains(o));
                if (falling != null)
                {
                    // Added before the message is sent, so that the next "miss" moves on even if
                    // this object survives.
                    missed.Add(falling);
                    falling.SendMessage("OnTriggerEnter2D", dieTrigger);
                }
                break;
            case "pause": ui.pauseClick(); break;
            case "resume": ui.PlayBtnClick(); break;
            case "home": ui.HomeBtnClick(); break;
            case "restart": ui.returnClick(); break;
            case "again": ui.GameoverPanel_restartButton(); break;
            case "sound":
                // The toggle is flipped before its handler runs, so the handler sees the new
                // state.
                ui.soundButton.GetComponent<Toggle>().isOn ^= true;
                ui.toggleSound();
                break;
            case "vibrate":
                ui.vibrateButton.GetComponent<Toggle>().isOn ^= true;
                ui.toggleVibrate();
                break;
            case "ok": FirebaseManager.instance.OkButtonClick(); break;
            case "update": FirebaseManager.instance.UpdateButtonClick(); break;
            // An unknown command runs no frame.
            default: return "commands: " + Commands;
        }
        // One frame after the call lets a new script start, lets coroutines advance and carries
        // out pending destroys.
        Engine.Step(FrameTime);
        return Status();
    }

    /// <summary>The live fruit and bombs that the spawner made, oldest first.</summary>
    public static IEnumerable<GameObject> Spawned()
    {
        // FindObjectsOfType keeps only objects active in the hierarchy, so the prefabs under their
        // inactive holder are left out. Order follows creation.
        return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(s => s is Fruit || s is bomb || s is Fruit_Script).Select(s => s.gameObject);
    }

    /// <summary>Shown panels, mode, score and best, hearts, timer, spawned objects, sound and vibration.</summary>
    public static string Status()
    {
        UIController ui = UIController.instance;
        GameObject[] panels = { ui.HomePanel, ui.Gameplaypanel, ui.pausePanel, ui.Gameoverpanel, ui.restartPanel, ui.updatePanel };
        string shown = string.Join(" ", panels.Where(p => p.activeSelf).Select(p => p.name));
        // While the update panel shows, its message is added in quotes, followed by the names of
        // its visible buttons.
        if (ui.updatePanel.activeSelf)
        {
            Transform box = ui.updatePanel.transform.Find("parent");
            shown += " \"" + box.Find("TextObj").GetComponent<Text>().text + "\" " + string.Join(" ", Shown(box.Find("GridGameObject")));
        }
        Transform parent = ui.Gameplaypanel.transform.Find("ParentGameObject");
        Transform timer = parent.Find("Timer");
        // The timer reads "hidden" whenever it or the gameplay panel above it is inactive.
        return shown + " | mode " + gameController.instance.Mode
            + " | score " + ui.Gameplay_ScoreValueText.text + " best " + ui.GamePlayPanel_HighScoreText.text
            + " | hearts " + Shown(parent.Find("HeartGameObject")).Count()
            + " | timer " + (timer.gameObject.activeInHierarchy ? timer.GetComponent<Text>().text : "hidden")
            + " | spawned " + string.Join(" ", Spawned().Select(o => o.name))
            + " | sound " + Icon(ui.soundButton) + (ui.BackGroundAudioButton.activeSelf ? " with audio buttons" : "")
            + " | vibration " + Icon(ui.vibrateButton);
    }

    /// <summary>
    /// Names of the direct children that are active in the hierarchy, in child order.
    /// </summary>
    static IEnumerable<string> Shown(Transform holder)
    {
        return Enumerable.Range(0, holder.childCount).Select(holder.GetChild).Where(c => c.gameObject.activeInHierarchy).Select(c => c.gameObject.name);
    }

    static string Icon(GameObject toggle)
    {
        // Judged by whether the "On" icon shows, not by the toggle's isOn.
        return toggle.transform.GetChild(0).gameObject.activeSelf ? "on" : "off";
    }
}
