/*
 * The game's root object in the main scene. On Start it initializes the tech layer, then Init sets
 * up the settings panel, shows the home scene, loads the rival mode scene hidden and loads a
 * rewarded video for the revive offer; each closed video loads the next. Scenes.RestartScenes
 * calls Init again.
 */
using UnityEngine;

public class GameMgr : Singleton<GameMgr>
{
    public Scenes Scenes;
    public Settings Settings;
    public Audios Audios;

    /// <summary>The screen's width against the 1280 x 2272 layout the UI is made for.</summary>
    public float UIScaleFactor { get { return Screen.width / (Screen.height / 2272f) / 1280f; } }

    void Start()
    {
        Singleton<TechMgr>.Instance.Init();
        TechMgr.Ad.OnVideoClosed += TechMgr.Ad.LoadVideo;
        Init();
    }

    public void Init()
    {
        Settings.Init();
        Scenes.Init();
        Scenes.PopupAndShowScene<HomeScene>();
        Scenes.PopupAndHideScene<RivalModeScene>();
        TechMgr.Ad.LoadVideo();
    }

    public void OnBackdoorAuthorizedDelegate()
    {
        TechMgr.Backdoor.AddTitle("[ Game ]");
        TechMgr.Backdoor.AddButton("Restart Scenes", delegate ()
        {
            Scenes.RestartScenes();
        });
    }
}
