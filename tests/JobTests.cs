/*
 * One test a job of the game, run from the start's scene as a player runs it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins with World.Start, which resets Host, gives the game a new temp save folder and
/// seeds Random with 7. No test sees another's save or random draws, and World turns off parallel
/// runs because all tests share the static TechMgr and Host.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartShowsHomeScreenWithPluginsReady()
    {
        // World.Start has already stepped 0.2 s of frames, so the checks below see the state the
        // scene reaches in its first moment.
        World.Start();
        HomeScene home = World.Find<HomeScene>();
        Assert.NotNull(home);
        Assert.True(home.m_canvas.activeSelf);
        // Both screens exist after start, but only the home canvas is shown.
        Assert.False(World.Find<RivalModeScene>().m_canvas.activeSelf);
        Assert.NotNull(World.Db);
        // A rewarded video is loaded right after start, and the revive tests below depend on it.
        Assert.True(TechMgr.Ad.HasVideo());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TutorialPassEntersMatch()
    {
        World.Start();
        // Play is used instead of EnterMatch, so isTutorialPass keeps the fresh save's value and
        // the tutorial comes up.
        RivalModeScene scene = World.Play();
        RivalModeTutorial tutorial = null;
        // The assignment inside the lambda keeps the found tutorial for use after the wait. The
        // wait for non-empty ImReadyText makes sure the tutorial has set its text before the
        // click.
        World.Until(() => (tutorial = World.Find<RivalModeTutorial>()) != null && tutorial.ImReadyText.text != "", 3, "the tutorial");
        tutorial.OnImReadyClick();
        // Each World.Return waits for the hit window and swings to ManAHitPos, the side the game
        // expects. Doing this PassReturnCount times passes the tutorial.
        for (int i = 0; i < tutorial.PassReturnCount; i++)
            World.Return(scene.BTCore);
        World.Until(() => World.Db.isTutorialPass, 5, "the pass");
        World.Until(() => World.Find<RivalModeRule>() != null, 5, "the rule alert");
        // A first-rival game takes three balls, while FromTheSixthRivalFiveBallsWinTheGame shows
        // later games taking five.
        Assert.Equal("Win 3 ball to win the game.", World.Find<RivalModeRule>().RuleText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HomePlayShowsAlertOnceThenOpensRivalMode()
    {
        World.Start();
        HomeScene home = World.Find<HomeScene>();
        // On a fresh save the first tap opens the alert instead of going straight on.
        // SavedStateSurvivesRestart checks that after a restart the alert no longer shows.
        home.OnLetsFightBtnClick_CheckSurvey();
        Assert.True(home.GameAlertGroup.activeSelf);
        // The click sets the saved flag at once, while the switch of screens takes frames, hence
        // the waits below.
        home.OnCustomAlertClick();
        Assert.True(World.Db.HomeScene_FirstTimeAlertShow);
        World.Until(() => World.Find<RivalModeScene>().m_canvas.activeSelf, 3, "the rival mode screen");
        World.Until(() => !home.m_canvas.activeSelf, 3, "the home screen to hide");
    }

    [Fact]
    public void MatchReturnsUntilRivalMissesWinsBall()
    {
        World.Start();
        // EnterMatch with rival 0 marks the tutorial and alert as done, taps OK on the rule alert
        // and waits for the hit buttons.
        RivalModeScene scene = World.EnterMatch();
        // WinBall swings to ManAHitPos every time the window opens and stops as soon as
        // PlayerScore grows, so the score here goes from 0 to exactly 1.
        World.WinBall(scene);
        Assert.Equal(1, scene.PlayerScore);
        World.Until(() => scene.WinLoseBallText.text == "Win a Ball", 3, "the banner");
        // The banner text is set before its colour reaches full alpha, so the test waits
        // separately for alpha above 0.9.
        World.Until(() => scene.WinLoseBallText.color.a > 0.9f, 3, "the banner to show");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissShowsLoseBallAndReasonThenTapServesAgain()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        // Waiting for the toss trail places the move below during the serve, ahead of the hit
        // window, which is why the reason shown is "Tap too early!".
        World.Until(() => scene.BTCore.BallTrailImageTmp == scene.BTCore.TossBallTrailImage, 5, "the toss");
        scene.GoLeft();
        World.LoseBall(scene);
        Assert.Equal("Lose Ball", scene.WinLoseBallText.text);
        World.Until(() => scene.BTCore.MissHitInfoText.text == "Tap too early!", 3, "the reason");
        // After a lost ball, a tap on the touch panel serves again. A return then leaves
        // SequenceState at To, the state that follows every good return in these tests.
        scene.OnTouchPanelClick();
        World.Return(scene.BTCore);
        Assert.Equal(Core.SequenceStates.To, scene.BTCore.SequenceState);
    }

    [Fact]
    public void WinningGameShowsAudienceBridgeAndNextRival()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        // Three won balls win the game against rival 0, and OutterStageOrder then moves from 0 to
        // 1.
        World.WinBall(scene);
        World.WinBall(scene);
        World.WinBall(scene);
        World.Until(() => scene.WinLoseBallText.text == "Win Game", 3, "the game win");
        World.Until(() => scene.Audiance.gameObject.activeSelf, 3, "the audience");
        World.Until(() => scene.Bridge.gameObject.activeSelf, 5, "the bridge");
        World.Until(() => World.Db.OutterStageOrder == 1, 10, "the next rival");
        // Rival order 1 shows as number 9 with its name. The bridge in
        // LosingGameNoThanksShowsBridgeAndTryAgainRestarts shows the same rival as "09".
        Assert.Equal("#9\nAuntie May", scene.BTCore.ManBNameText.text);
        World.Until(() => scene.HitLeftBtnImage.enabled, 10, "the next match");
        Assert.Equal(0, scene.PlayerScore);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LosingGameOffersReviveAndWatchingGivesBallBackEachLostGame()
    {
        World.Start();
        // Entering and leaving rival 1 saves the order. ReviveOffered then enters again through
        // EnterMatch(1), this time from the home screen.
        World.EnterMatch(1);
        GameMgr.Instance.Settings.OnHomeBtnDown();
        World.Until(() => World.Find<HomeScene>().m_canvas.activeSelf, 3, "the home screen");
        // ReviveOffered wins two balls and loses three, leaving the score at 2 to 3.
        RivalModeScene scene = ReviveOffered();
        scene.Revive.OnWatchVideoUp();
        // Watching the video takes the rival's third ball back, so EnemyScore goes from 3 to 2.
        World.Until(() => scene.EnemyScore == 2, 5, "the ball back");
        // Running another 0.1 s and checking again shows that the score stays at 2.
        World.Run(0.1f);
        Assert.Equal(2, scene.EnemyScore);
        Assert.Equal(1, World.Db.NumOfReviveWatch);
        World.Return(scene.BTCore);
        Assert.Equal(Core.SequenceStates.To, scene.BTCore.SequenceState);

        // From 2 to 2, one more won ball is the third and wins the game, so the next rival (order
        // 2) follows.
        World.WinBall(scene);
        World.Until(() => World.Db.OutterStageOrder == 2, 10, "the next rival");
        World.Until(() => scene.HitLeftBtnImage.enabled, 10, "the next match");
        // Passing the running scene makes ReviveOffered reuse the new match instead of entering
        // again. The count of 2 shows that each lost game offers a revive.
        ReviveOffered(scene);
        Assert.Equal(2, World.Db.NumOfReviveShow);
    }

    [Fact]
    public void LosingGameNoThanksShowsBridgeAndTryAgainRestarts()
    {
        World.Start();
        RivalModeScene scene = ReviveOffered();
        // Refusing the revive counts one close and one retry for rival 1 at index 1.
        scene.Revive.OnNoThanksClick();
        World.Until(() => scene.Bridge.BridgeRetryBtnImage.gameObject.activeInHierarchy, 5, "the bridge");
        Assert.Equal(1, World.Db.NumOfReviveClose);
        Assert.Equal(1, World.Db.OutterStageRetryCount[1]);
        // The bridge's name texts are read only after 2.5 s of frames.
        World.Run(2.5f);
        Assert.Equal("Auntie May", scene.Bridge.EnemyNameText.text);
        Assert.Equal("09", scene.Bridge.EnemyNumberText.text);
        Assert.Empty(Host.Errors);
        // Retrying puts the rival's score back to 0, and a serve can then be returned.
        scene.OnRetryBtnCLick();
        Assert.Equal(0, scene.EnemyScore);
        World.Return(scene.BTCore);
    }

    [Fact]
    public void SettingsButtonPausesResumesAndGoesHome()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        Settings settings = GameMgr.Instance.Settings;
        settings.OnSettingBtnDown();
        // The pause is checked with no frame stepped, so the settings button sets it at once. The
        // resume button only takes raycasts after frames.
        Assert.True(scene.BTCore.IsGamePause);
        World.Until(() => scene.Bridge.ResumeBtnImage.raycastTarget, 3, "the pause screen");
        scene.OnResumeBtnClick();
        Assert.False(scene.BTCore.IsGamePause);
        World.Return(scene.BTCore);
        // The second press pauses again, and the menu is given a second of frames before going
        // home.
        settings.OnSettingBtnDown();
        World.Run(1f);
        scene.OnGoHomeBtnClick();
        World.Until(() => World.Find<HomeScene>() != null && World.Find<HomeScene>().m_canvas.activeSelf, 3, "the home screen");
        Assert.False(scene.m_canvas.activeSelf);
    }

    [Fact]
    public void SettingsCreditsScrollAndHomeButton()
    {
        World.Start();
        World.EnterMatch();
        Settings settings = GameMgr.Instance.Settings;
        settings.OnCreditBtnDown();
        Assert.True(settings.CreditPanel.activeSelf);
        // After 10 s the credit list sits between 0.3 and 0.7 of its vertical scroll, so it has
        // moved partway.
        World.Run(10f);
        float position = settings.CreditPanel.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition;
        Assert.InRange(position, 0.3f, 0.7f);
        settings.OnHomeBtnDown();
        World.Until(() => World.Find<HomeScene>().m_canvas.activeSelf, 3, "the home screen");
        Assert.False(World.Find<RivalModeScene>().m_canvas.activeSelf);
    }

    [Fact]
    public void ShareGifPromptAfterWinSharesAndCounts()
    {
        World.Start();
        // Rival 2 has no rule alert, since EnterMatch taps it only for rivals 0 and 5.
        RivalModeScene scene = World.EnterMatch(2);
        for (int i = 0; i < 3; i++)
            World.WinBall(scene);
        World.Until(() => scene.ShareGIF.gameObject.activeSelf, 10, "the share prompt");
        // The share prompt records the rival it showed at, 2 here.
        Assert.Equal(2, World.Db.RivalMode_LastShareShowsUp);
        World.Run(0.5f);
        scene.ShareGIF.OnShareBtnClick();
        Assert.Equal(1, World.Db.NumOfShareShow);
        Assert.Equal(1, World.Db.NumOfShareShare);
        Assert.True(World.Db.RivalMode_GifShare[1]);
        Assert.False(scene.ShareGIF.gameObject.activeSelf);
        World.Until(() => World.Db.OutterStageOrder == 3, 10, "the next rival");
    }

    [Fact]
    public void EndingAfterLastRivalSharesAndGoesHome()
    {
        World.Start();
        World.Db.RivalMode_LastShareShowsUp = 8;
        RivalModeScene scene = World.EnterMatch(9);
        // Rival 9 is past the fifth, so each game there takes five balls.
        for (int i = 0; i < 5; i++)
            World.WinBall(scene);
        World.Until(() => scene.Ending.gameObject.activeSelf, 10, "the ending");
        Assert.True(World.Db.isAllLevelComplete);
        // The ending's buttons are tapped only once the home button takes raycasts.
        World.Until(() => scene.Ending.HomeBtnImage.raycastTarget, 10, "the ending's buttons");
        scene.Ending.OnShareBtnClick();
        scene.Ending.OnHomeBtnClick();
        World.Until(() => World.Find<HomeScene>() != null && World.Find<HomeScene>().m_canvas.activeSelf, 3, "the home screen");
    }

    [Fact]
    public void SavedStateSurvivesRestart()
    {
        // Both starts use the same folder, so the second reads what the first left.
        string path = World.NewDataPath();
        World.Start(path);
        World.Play();
        World.Db.OutterStageOrder = 4;
        // After this pause and a new start over the same folder, the flags and order set during
        // the first start are checked.
        Host.Pause(true);
        World.Start(path);
        Assert.True(World.Db.HomeScene_FirstTimeAlertShow);
        Assert.Equal(4, World.Db.OutterStageOrder);
        // Two starts over the same folder count as two sessions.
        Assert.Equal(2, TechMgr.Stats.db.numOfSessions);
        World.Find<HomeScene>().OnLetsFightBtnClick_CheckSurvey();
        // The saved alert flag makes the tap go on without showing the alert.
        Assert.False(World.Find<HomeScene>().GameAlertGroup.activeSelf);
    }

    [Fact]
    public void RewardedVideoLoadsShowsAndRewards()
    {
        World.Start();
        string reward = null;
        int loads = 0;
        // The handlers subscribe after start, when a video is already loaded, so loads counts only
        // the reload during ShowVideo. The reward arrives only after frames run.
        TechMgr.Ad.OnVideoRewarded += (type, amount) => reward = type + " " + amount;
        TechMgr.Ad.OnVideoLoaded += () => loads++;
        Assert.True(TechMgr.Ad.HasVideo());
        TechMgr.Ad.ShowVideo();
        Assert.Equal(1, loads);
        Assert.True(TechMgr.Ad.HasVideo());
        World.Run(0.1f);
        Assert.Equal("Reward 1", reward);
    }

    [Fact]
    public void BridgeDragSnapsToNearestRival()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        // Losing at rival 0 brings up the bridge without a revive step.
        World.LoseGame(scene);
        World.Until(() => scene.Bridge.RivalBridgeScrollRectGroup.activeInHierarchy, 5, "the bridge");
        World.Run(1f);
        Assert.Equal("Little Tom", scene.Bridge.EnemyNameText.text);
        World.Until(() => scene.Bridge.FingerImage.sprite == scene.Bridge.FingerUpSprite, 5, "the scroll hint");
        var scroll = World.Find<RivalModeBridgeScrollRect>();
        // The same event, with a leftward delta of 700, feeds the begin, move and end of the drag.
        var drag = new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(-700, 0) };
        scroll.OnBeginDrag(drag);
        scroll.OnDrag(drag);
        scroll.OnEndDrag(drag);
        World.Run(0.5f);
        Assert.True(World.Db.IsBridgeScrolledByUser);
        // The content's x becomes the negative of the second bridge image's x, to within one
        // decimal place, so the drag snaps to that rival.
        Assert.Equal(-scene.Bridge.RivalBridgeImages[1].transform.localPosition.x, scroll.content.localPosition.x, 1);
        Assert.True(scroll.content.GetComponent<UnityEngine.UI.Image>().enabled);
        // The rival that has not been reached shows "???" with number "09".
        Assert.Equal("???", scene.Bridge.EnemyNameText.text);
        Assert.Equal("09", scene.Bridge.EnemyNumberText.text);
        Assert.False(scene.Bridge.FingerImage.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BannerCountsDownThenHidesButtons()
    {
        World.Start();
        // The banner is built outside the scene, so Host.Fill is called on it before Show.
        BannerController banner = new GameObject("Banner").AddComponent<BannerController>();
        Host.Fill(banner, banner.transform);
        banner.Show();
        // The countdown text is on by 7.5 s and reads "(1)" at 8.5 s. By 10.5 s the buttons and
        // countdown are hidden and the banner has moved to y -1034.3.
        World.Run(7.5f);
        Assert.True(banner.CountDownText.enabled);
        World.Run(1f);
        Assert.Equal("(1)", banner.CountDownText.text);
        World.Run(2f);
        Assert.False(banner.YesBtnImage.gameObject.activeSelf);
        Assert.False(banner.CountDownText.gameObject.activeSelf);
        Assert.Equal(-1034.3f, banner.transform.localPosition.y, 1);
    }

    /// <summary>
    /// Wins two balls and loses the game at 2 to 3, when the revive offer comes; without a match
    /// given, enters the second rival's from the home screen.
    /// </summary>
    static RivalModeScene ReviveOffered(RivalModeScene scene = null)
    {
        // Without a scene this enters rival 1; otherwise it continues the given match from its
        // current score.
        scene = scene ?? World.EnterMatch(1);
        World.WinBall(scene);
        World.WinBall(scene);
        World.LoseGame(scene);
        // The revive offer takes frames to appear after the third lost ball.
        World.Until(() => scene.Revive.gameObject.activeSelf, 5, "the revive offer");
        return scene;
    }
}
