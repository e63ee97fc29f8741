/*
 * The start: builds what the engine's scene and prefab files hold (not rebuilt here) and runs the
 * host's console. BuildScene registers the prefabs that the game loads through Resources and
 * creates the main scene: a GameMgr whose placeholder fields give Scenes, Settings and Audios, and
 * the debug server. Each scene prefab is a root with the scene's component and m_canvas, its
 * missing parts filled with blank placeholders, then wired as only the prefab knows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        BuildScene();
        Host.Run(Console.In, Console.Out);
        Host.Pause(true);
    }

    public static GameMgr BuildScene()
    {
        BuildHomeScene();
        BuildRivalModeScene();
        Prefab<RivalModeTutorial>("Prefabs/RivalMode/RivalModeTutorial");
        Prefab<OGRateUsTutorialController>("OGRateUsTutorialPrefab");

        GameMgr game = new GameObject("GameMgr").AddComponent<GameMgr>();
        Host.Fill(game, game.transform);
        game.Settings.CreditPanel.AddComponent<ScrollRect>();
        new GameObject("CUDLR").AddComponent<CUDLR.Server>();
        return game;
    }

    static T Prefab<T>(string path) where T : Component
    {
        GameObject root = Host.RegisterPrefab(path, new GameObject(typeof(T).Name));
        T component = root.AddComponent<T>();
        Host.Fill(component, root.transform);
        return component;
    }

    static T Scene<T>(string path) where T : BaseScene
    {
        GameObject root = Host.RegisterPrefab(path, new GameObject(typeof(T).Name));
        T scene = root.AddComponent<T>();
        scene.m_canvas = Part<Canvas>("m_canvas", root.transform).gameObject;
        return scene;
    }

    static T Part<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static void BuildHomeScene()
    {
        HomeScene home = Scene<HomeScene>("Prefabs/Scenes/HomeScene");
        home.Home_BallImage = Part<Image>("Home_BallImage", home.m_canvas.transform);
        home.Home_BallRig2d = home.Home_BallImage.gameObject.AddComponent<Rigidbody2D>();
        Host.Fill(home, home.m_canvas.transform);
        home.GameAlertGroup.SetActive(false);
    }

    static void BuildRivalModeScene()
    {
        RivalModeScene scene = Scene<RivalModeScene>("Prefabs/Scenes/RivalModeScene");
        Transform canvas = scene.m_canvas.transform;
        scene.RuleGroup = Prefab<RivalModeRule>("Prefabs/RivalMode/RivalModeRule").gameObject;
        Host.Fill(scene, canvas);
        scene.Revive.gameObject.SetActive(false);
        scene.ShareGIF.gameObject.SetActive(false);
        scene.Ending.gameObject.SetActive(false);
        scene.Audiance.gameObject.SetActive(false);
        scene.BTCore.ManAHitPos = scene.BTCore.ManACurPos = "A1";
        scene.BTCore.ManBCurPos = scene.BTCore.ManBNextPos = "B1";
        // The serve trail's hit window, which the core's prefab holds before the first serve loads it.
        scene.BTCore.hitBackStartFrame = 14;
        scene.BTCore.hitBackEndFrame = 23;
        // No trail image is in use until the first serve picks one.
        scene.BTCore.BallTrailImageTmp = null;

        // The bridge turns its own object on and off as its BridgeGroup.
        RivalModeBridge bridge = scene.Bridge;
        UnityEngine.Object.DestroyImmediate(bridge.BridgeGroup);
        bridge.BridgeGroup = bridge.gameObject;
        RivalModeBridgeScrollRect scroll = bridge.RivalBridgeScrollRectGroup.AddComponent<RivalModeBridgeScrollRect>();
        scroll.Bridge = bridge;
        scroll.content = bridge.RivalBridgeScrollContent;
        scroll.onValueChanged.AddListener(bridge.OnScrollRectValueChange);
        scroll.content.gameObject.AddComponent<Image>();
        for (int i = 0; i < bridge.RivalBridgeImages.Length; i++)
        {
            bridge.RivalBridgeImages[i].transform.SetParent(scroll.content, false);
            bridge.RivalBridgeImages[i].transform.localPosition = new Vector3(i * 587, -161, 0);
        }

        for (int b = 1; b <= 3; b++)
        {
            for (int a = 1; a <= 3; a++)
            {
                Trail<BallTrail_From>("From-B" + b + "-A" + a + " Image", canvas);
                Trail<BallTrail_From>("From-B" + b + "-A" + a + "-Slow Image", canvas);
                Trail<BallTrail_To>("To-A" + a + "-B" + b + " Image", canvas);
                Trail<BallTrail_Lose>("Lose-B" + b + "-A" + a + " Image", canvas);
                Trail<BallTrail_Lose>("Lose-A" + a + "-B" + b + " Image", canvas);
            }
        }
        Trail<BallTrail_From>("FirstBallTrail Image", canvas);
    }

    /// <summary>
    /// A ball trail with uniform frame markers: From and To 24 frames, Lose 16 at 0.03 s; a From
    /// trail's hit window ends on its last frame.
    /// </summary>
    static void Trail<T>(string name, Transform canvas) where T : BallTrail
    {
        T trail = Part<T>(name, canvas);
        trail.TrailImage = trail.gameObject.AddComponent<Image>();
        trail.TrailImage.enabled = false;
        trail.SpriteSequence = new Sprite[trail is BallTrail_Lose ? 16 : 24];
        Host.Fill(trail, trail.transform);
        if (trail is BallTrail_From from)
        {
            from.TouchTableFrame = 8;
            from.HitBackStartFrame = 14;
            from.HitBackEndFrame = 23;
            from.ChangeToLoseTrailFrame = 20;
        }
        if (trail is BallTrail_To to)
            to.TouchTableFrame = 12;
        if (trail is BallTrail_Lose lose)
            lose.FrameInterval = 0.03f;
    }
}
