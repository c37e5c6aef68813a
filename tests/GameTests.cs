/*
 * Drives the game through Scene's text commands (classic, timer, wait N, slice, miss, pause and so
 * on) and checks the one-line status that Scene.Run and Scene.Status return, along with everything
 * printed to the console. The constructor deletes the stored prefs file, zeroes the static score
 * fields and redirects Console.Out into log; Dispose restores the console and clears
 * FIREBASE_SERVER. Play loads a scene, starts a mode and cuts the spawner down to one prefab.
 * Parallel runs are off for the assembly because every test shares those statics, the console, the
 * prefs file and the environment variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh, with nothing stored, through host/'s scene and commands.</summary>
public partial class GameTests : IDisposable
{
    /// <summary>
    /// These are indexes into the spawner's prefab array as the scene sets it up; Play keeps only
    /// the chosen one.
    /// </summary>
    const int FruitPrefab = 0, BombPrefab = 1, PlainPrefab = 2;
    /// <summary>
    /// The real console writer is captured at construction, before SetOut replaces it, so that
    /// Dispose can put it back.
    /// </summary>
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Only Play sets this; tests that call Scene.Load directly leave it null.
    /// </summary>
    UIController ui;

    public GameTests()
    {
        File.Delete(PlayerPrefs.path);
        // The static score fields outlive a single test, so deleting the prefs file alone would
        // not reset them.
        UIController.score = UIController.highscore = 0;
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // Clearing the variable stops a later test that never calls Serve from loading an earlier
        // test's project file.
        Environment.SetEnvironmentVariable("FIREBASE_SERVER", null);
    }

    string Printed()
    {
        // The log is read under the console lock because the fetch thread may be printing at the
        // same moment.
        lock (Console.Out)
        {
            return log.ToString();
        }
    }

    // Starts a round in which only one of the spawner's prefabs is thrown, so no test waits on chance.
    void Play(string mode, int prefab)
    {
        ui = Scene.Load();
        Scene.Run(mode);
        // Play("classic", BombPrefab), for example, leaves a one-element array holding only the
        // bomb, so every throw is a bomb.
        FruitSpawner.instance.fruitPrefab = new[] { FruitSpawner.instance.fruitPrefab[prefab] };
    }

    [Fact]
    public void StartShowsHomeAndTheStoredBest()
    {
        // The last round set the best, so the stored score equals it.
        PlayerPrefs.SetInt("score", 7);
        PlayerPrefs.SetInt("highscore", 7);
        Scene.Load();
        Assert.StartsWith("HomePanel | mode Classic | score 0 best 7 | hearts 0 | timer hidden", Scene.Status());
        Assert.EndsWith("sound on with audio buttons | vibration on", Scene.Status());
    }

    [Fact]
    public void ClassicSpawnsAtSpawnPointsAndRemovesEachAfterFiveSeconds()
    {
        Scene.Load();
        Assert.StartsWith("Gameplaypanel | mode Classic | score 0 best 0 | hearts 3 | timer hidden", Scene.Run("classic"));
        int frames = 1;
        // The loop runs one 0.02-second wait per pass, and frames ends one higher than the number
        // of waits, so frames * FrameTime slightly overestimates the time to the first spawn.
        for (; !Scene.Spawned().Any(); frames++)
        {
            Scene.Run("wait 0.02");
        }
        Assert.InRange(frames * Scene.FrameTime, 0.1f, 1.04f);
        GameObject first = Scene.Spawned().First();
        Assert.Contains(first.transform.position.x, new[] { -2f, 0f, 2f });
        Assert.Equal(-6, first.transform.position.y);
        Scene.Run("wait 4.9");
        // first still exists after 4.9 s and is gone 0.2 s later, so its lifetime falls between
        // about 4.9 and 5.1 s.
        Assert.InRange(Scene.Spawned().Count(), 5, 50);
        Assert.True(first != null);
        Scene.Run("wait 0.2");
        Assert.True(first == null);
    }

    [Fact]
    public void TimerCountsDownFromTwentyAndEndsBelowZero()
    {
        Scene.Load();
        Assert.Contains("mode Timer | score 0 best 0 | hearts 0 | timer 20 |", Scene.Run("timer"));
        // The countdown goes 20, then 10 after 10 s; after 19.9 s the round is still on, and after
        // 20.1 s, once the timer has passed zero, it is over.
        Assert.Contains("| timer 10 |", Scene.Run("wait 10"));
        Assert.DoesNotContain("Gameoverpanel", Scene.Run("wait 9.9"));
        Assert.Contains("Gameoverpanel", Scene.Run("wait 0.2"));
    }

    [Fact]
    public void SlicingAFruitScoresAndLeavesASplashParticlesAndASlicedCopy()
    {
        Play("classic", FruitPrefab);
        // A 1.1-second wait covers the first spawn, which the spawning test expects within 1.04 s.
        Scene.Run("wait 1.1");
        Assert.Contains("score 1 best 1", Scene.Run("slice"));
        Assert.Equal(1, PlayerPrefs.GetInt("score", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("highscore", 0));
        Assert.Contains("PlayOneShot slice", Printed());
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
        Assert.NotNull(GameObject.Find("Particles(Clone)"));
        Assert.NotNull(GameObject.Find("Sliced(Clone)"));
        Scene.Run("wait 3");
        Assert.Null(GameObject.Find("Sliced(Clone)"));
        // The combo count goes on after the sliced fruit is gone.
        Assert.Matches("\\d+after", Printed());
    }

    [Fact]
    public void EachMissInClassicCostsAHeartAndTheThirdEndsTheRound()
    {
        Play("classic", FruitPrefab);
        Scene.Run("wait 3.2");
        Assert.Contains("hearts 2", Scene.Run("miss"));
        Assert.Contains("hearts 1", Scene.Run("miss"));
        Assert.False(ui._isGameover);
        // The three misses take the hearts from 3 to 2, 1 and 0; the round ends only on the third,
        // with Gameoverpanel shown over Gameplaypanel.
        Assert.StartsWith("Gameplaypanel Gameoverpanel | mode Classic | score 0 best 0 | hearts 0", Scene.Run("miss"));
    }

    [Fact]
    public void AMissInTimerCostsNothing()
    {
        Play("timer", FruitPrefab);
        Scene.Run("wait 1.1");
        Scene.Run("miss");
        // Timer mode shows hearts 0 in the status, yet Life stays at 3 after a miss.
        Assert.Equal(3, ui.Life);
        Assert.False(ui._isGameover);
    }

    [Fact]
    public void SlicingABombVibratesAndEndsTheRound()
    {
        Play("classic", BombPrefab);
        Scene.Run("wait 1.1");
        Scene.Run("slice");
        Assert.Contains("Vibrate", Printed());
        Assert.True(ui._isGameover);
    }

    [Fact]
    public void GameOverStopsTheRoundAndShowsTheRestartPanelTwoSecondsLater()
    {
        Play("classic", BombPrefab);
        Scene.Run("wait 3.2");
        GameObject[] live = Scene.Spawned().ToArray();
        Assert.StartsWith("Gameplaypanel Gameoverpanel |", Scene.Run("slice"));
        Assert.All(live, o => Assert.True(o == null));
        Assert.Contains("PlayOneShot game over", Printed());
        Assert.False(ui.Blade.activeSelf || ui.Fruitspawner.activeSelf);
        Assert.False(ui.Gameplaypanel.transform.Find("ParentGameObject/PauseButton").GetComponent<UnityEngine.UI.Button>().interactable);
        // A bomb that was due when the round ended still spawns, and removes itself at once.
        Assert.StartsWith("Gameplaypanel Gameoverpanel | mode Classic | score 0 best 0 | hearts 3 | timer hidden | spawned  |", Scene.Run("wait 1.9"));
        // The restart panel replaces the game-over panel between 1.9 and 2.1 s after the slice.
        Assert.StartsWith("restartPanel | mode Classic | score 0 best 0 | hearts 0 | timer hidden | spawned  |", Scene.Run("wait 0.2"));
    }

    [Fact]
    public void PauseFreezesTheCountdownAndSpawningAndResumeGoesOn()
    {
        Play("timer", FruitPrefab);
        Assert.StartsWith("Gameplaypanel pausePanel |", Scene.Run("pause"));
        Scene.Run("wait 1.1");
        // The counts are taken after the first paused wait, so a second of pause must leave both
        // values exactly unchanged.
        int spawned = Scene.Spawned().Count();
        float timeLeft = ui.timeLeft;
        Scene.Run("wait 1");
        Assert.Equal(spawned, Scene.Spawned().Count());
        Assert.Equal(timeLeft, ui.timeLeft);
        Assert.StartsWith("Gameplaypanel |", Scene.Run("resume"));
        Scene.Run("wait 1.1");
        Assert.True(Scene.Spawned().Count() > spawned);
        Assert.True(ui.timeLeft < timeLeft);
    }

    [Fact]
    public void HomeShowsTheHomePanelAndClearsTheFruit()
    {
        Play("classic", FruitPrefab);
        Scene.Run("wait 1.1");
        GameObject[] live = Scene.Spawned().ToArray();
        Assert.StartsWith("HomePanel |", Scene.Run("home"));
        Assert.All(live, o => Assert.True(o == null));
    }

    [Fact]
    public void RestartStartsAFreshRoundInTheSameMode()
    {
        Play("timer", FruitPrefab);
        Scene.Run("wait 1.1");
        Scene.Run("pause");
        // Right after restart, pausePanel still appears in the status; 0.2 s later a fresh
        // 20-second round is on.
        Assert.Contains("pausePanel", Scene.Run("restart"));
        Assert.StartsWith("Gameplaypanel | mode Timer | score 0 best 0 | hearts 0 | timer 20 |", Scene.Run("wait 0.2"));
        // The 20-second round plus the two-second delay before the restart panel adds up to 22 s,
        // just inside the 22.1-second wait.
        Assert.StartsWith("restartPanel |", Scene.Run("wait 22.1"));
        Assert.StartsWith("Gameplaypanel | mode Timer | score 0 best 0 | hearts 0 | timer 20 |", Scene.Run("again"));
    }

    [Fact]
    public void MutedSoundPlaysNoClipAndHidesTheAudioButtons()
    {
        Play("classic", FruitPrefab);
        Scene.Run("wait 1.1");
        Assert.Contains("| sound off | vibration on", Scene.Run("sound"));
        // Only the log written after this point is searched, so clips from earlier in the round
        // are not counted.
        int before = Printed().Length;
        Assert.Contains("score 1", Scene.Run("slice"));
        Assert.DoesNotContain("PlayOneShot", Printed().Substring(before));
        Assert.Contains("| sound on with audio buttons |", Scene.Run("sound"));
    }

    [Fact]
    public void VibrationOffKeepsTheBombStill()
    {
        Play("classic", BombPrefab);
        Scene.Run("wait 1.1");
        Assert.EndsWith("| vibration off", Scene.Run("vibrate"));
        Scene.Run("slice");
        Assert.True(ui._isGameover);
        Assert.DoesNotContain("Vibrate", Printed());
    }

    [Fact]
    public void TheSplashFadesAfterFourSecondsAndGoes()
    {
        Play("classic", FruitPrefab);
        Scene.Run("wait 1.1");
        Scene.Run("slice");
        Renderer splash = GameObject.Find("Splash(Clone)").GetComponent<Renderer>();
        float alpha = splash.material.color.a;
        // The alpha is unchanged at 3.9 s and 0.1 lower at 4.1 s, compared to four decimal places,
        // and the splash is gone by 6.1 s.
        Assert.InRange(alpha, 0.3f, 0.5f);
        Scene.Run("wait 3.9");
        Assert.Equal(alpha, splash.material.color.a);
        Scene.Run("wait 0.2");
        Assert.Equal(alpha - 0.1f, splash.material.color.a, 4);
        Scene.Run("wait 2");
        Assert.Null(GameObject.Find("Splash(Clone)"));
    }

    [Fact]
    public void APlainFruitSplitsWithoutScoring()
    {
        Play("classic", PlainPrefab);
        Scene.Run("wait 1.1");
        GameObject plain = Scene.Spawned().First();
        Assert.Contains("score 0", Scene.Run("slice"));
        // The plain object is destroyed when sliced even though the score stays 0.
        Assert.True(plain == null);
        Assert.NotNull(GameObject.Find("Sliced(Clone)"));
        Scene.Run("wait 3");
        Assert.Null(GameObject.Find("Sliced(Clone)"));
    }

    [Fact]
    public void TheHealthBarLosesFiveHpAFrame()
    {
        Scene.Load();
        Scene.Run("classic");
        Scene.Run("wait 0.2");
        // The scale is compared to four decimal places because repeated float subtraction leaves
        // rounding error.
        Assert.Equal(0.45f, GameObject.Find("Bar").transform.localScale.x, 4);
    }
}
