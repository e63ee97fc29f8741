/*
 * One test a job of the game, run from the start's scene as a player runs it.
 */
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void StartShowsHomeScreenWithPluginsReady()
    {
        World.Start();
        HomeScene home = World.Find<HomeScene>();
        Assert.NotNull(home);
        Assert.True(home.m_canvas.activeSelf);
        Assert.False(World.Find<RivalModeScene>().m_canvas.activeSelf);
        Assert.NotNull(World.Db);
        Assert.True(TechMgr.Ad.HasVideo());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TutorialPassEntersMatch()
    {
        World.Start();
        RivalModeScene scene = World.Play();
        RivalModeTutorial tutorial = null;
        World.Until(() => (tutorial = World.Find<RivalModeTutorial>()) != null && tutorial.ImReadyText.text != "", 3, "the tutorial");
        tutorial.OnImReadyClick();
        for (int i = 0; i < tutorial.PassReturnCount; i++)
            World.Return(scene.BTCore);
        World.Until(() => World.Db.isTutorialPass, 5, "the pass");
        World.Until(() => World.Find<RivalModeRule>() != null, 5, "the rule alert");
        Assert.Equal("Win 3 ball to win the game.", World.Find<RivalModeRule>().RuleText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HomePlayShowsAlertOnceThenOpensRivalMode()
    {
        World.Start();
        HomeScene home = World.Find<HomeScene>();
        home.OnLetsFightBtnClick_CheckSurvey();
        Assert.True(home.GameAlertGroup.activeSelf);
        home.OnCustomAlertClick();
        Assert.True(World.Db.HomeScene_FirstTimeAlertShow);
        World.Until(() => World.Find<RivalModeScene>().m_canvas.activeSelf, 3, "the rival mode screen");
        World.Until(() => !home.m_canvas.activeSelf, 3, "the home screen to hide");
    }

    [Fact]
    public void MatchReturnsUntilRivalMissesWinsBall()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        World.WinBall(scene);
        Assert.Equal(1, scene.PlayerScore);
        World.Until(() => scene.WinLoseBallText.color.a > 0.9f, 3, "the banner");
        Assert.Equal("Win a Ball", scene.WinLoseBallText.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissShowsLoseBallAndReasonThenTapServesAgain()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        World.Until(() => scene.BTCore.BallTrailImageTmp.name == "FirstBallTrail Image", 5, "the serve");
        scene.GoLeft();
        World.LoseBall(scene);
        Assert.Equal("Lose Ball", scene.WinLoseBallText.text);
        World.Until(() => scene.BTCore.MissHitInfoText.text == "Tap too early!", 3, "the reason");
        scene.OnTouchPanelClick();
        World.Return(scene.BTCore);
        Assert.Equal(Core.SequenceStates.To, scene.BTCore.SequenceState);
    }
}
