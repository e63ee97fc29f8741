/*
 * Test helpers: a fresh world with the start's scene and its own save folder, frames stepped in
 * game time, and the taps a player makes.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    public const float Frame = 1f / 60f;

    /// <summary>A new world over the given save folder (a new one if null), started and run for a moment.</summary>
    public static GameMgr Start(string dataPath = null)
    {
        Host.Reset();
        Application.persistentDataPath = dataPath ?? NewDataPath();
        UnityEngine.Random.InitState(7);
        GameMgr game = Program.BuildScene();
        Run(0.2f);
        return game;
    }

    public static string NewDataPath()
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Frame)
            Host.Step(Frame);
    }

    /// <summary>Steps frames until the condition holds; fails after the given game time.</summary>
    public static void Until(Func<bool> condition, float seconds = 10f, string what = "condition")
    {
        for (float t = 0; !condition(); t += Frame)
        {
            Assert.True(t < seconds, "timed out waiting for " + what);
            Host.Step(Frame);
        }
    }

    /// <summary>Steps frames, in real time, until an answer from the network arrives.</summary>
    public static void UntilAnswered(Func<bool> answered, string what)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!answered())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out waiting for " + what);
            Host.Step(Frame);
            System.Threading.Thread.Sleep(5);
        }
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public static GameDb Db { get { return TechMgr.Datastore.GameDb; } }

    /// <summary>From the home screen to the rival mode screen, past the first-time alert if it shows.</summary>
    public static RivalModeScene Play()
    {
        HomeScene home = Find<HomeScene>();
        home.OnLetsFightBtnClick_CheckSurvey();
        if (home.GameAlertGroup.activeSelf)
            home.OnCustomAlertClick();
        RivalModeScene scene = Find<RivalModeScene>();
        Until(() => scene.m_canvas.activeSelf, 3, "the rival mode screen");
        return scene;
    }

    /// <summary>
    /// Enters the match at the given rival, past the tutorial and the first-time alert, and taps
    /// OK on the rule alert; the first serve is on its way.
    /// </summary>
    public static RivalModeScene EnterMatch(int rival = 0)
    {
        Db.isTutorialPass = true;
        Db.HomeScene_FirstTimeAlertShow = true;
        Db.OutterStageOrder = rival;
        RivalModeScene scene = Play();
        if (rival == 0 || rival == 5)
        {
            Until(() => Find<RivalModeRule>() != null, 5, "the rule alert");
            Find<RivalModeRule>().OnOKBtnClick();
        }
        Until(() => scene.HitLeftBtnImage.enabled, 5, "the hit buttons");
        return scene;
    }

    /// <summary>Waits for the ball to come in, then moves to the given side (or the right one) and swings.</summary>
    public static void Return(Core core, string side = null)
    {
        Until(() => core.IsAbleToHitBack, 10, "the hit window");
        Swing(core, side ?? core.ManAHitPos);
    }

    public static void Swing(Core core, string side)
    {
        RivalModeScene scene = Find<RivalModeScene>();
        if (side == "A1")
            scene.GoLeft();
        else
            scene.GoRight();
        Until(() => !core.IsInSwingColddown, 2, "the swing");
    }

    /// <summary>Returns every ball until the rival misses and the score grows.</summary>
    public static void WinBall(RivalModeScene scene)
    {
        int score = scene.PlayerScore;
        while (true)
        {
            Until(() => scene.PlayerScore > score || scene.BTCore.IsAbleToHitBack, 15, "the hit window");
            if (scene.PlayerScore > score)
                return;
            Swing(scene.BTCore, scene.BTCore.ManAHitPos);
        }
    }

    /// <summary>Lets the ball pass without a swing until the rival scores, and lets the miss show.</summary>
    public static void LoseBall(RivalModeScene scene)
    {
        int score = scene.EnemyScore;
        Until(() => scene.EnemyScore > score, 15, "a lost ball");
        Run(1f);
    }

    /// <summary>Loses three balls in a row, tapping to serve again between them.</summary>
    public static void LoseGame(RivalModeScene scene)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i > 0)
                scene.OnTouchPanelClick();
            LoseBall(scene);
        }
    }
}
