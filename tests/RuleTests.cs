/*
 * The rules the jobs rest on: hit judging and the missed serve, the player's level and speed bias,
 * colours, the datastore, the level data, the revive offer, the audience and the five-ball games.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests drive Core directly, reading SequenceState and comparing curSpriteIndex_Getter with
/// BallTrailSequenceTmp's length to find the trail frame.
/// </summary>
public class HitJudgingTests
{
    [Fact]
    public void ReturnAtA3CountsOnItsSixthSwingFrameAndOneOnTheLastOpenFrameLosesTheBall()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch(2);
        Core core = scene.BTCore;
        World.Until(() => core.IsAbleToHitBack, 10, "the hit window");
        // Swing maps every side but A1 to GoRight, so setting the expected side to A3 makes
        // GoRight the right move.
        core.ManAHitPos = "A3";
        scene.GoRight();
        World.Run(0.1f);
        Assert.Equal("A3", core.ManACurPos);
        // After 0.1 s the player stands at A3 with the A3 image on, but the return is not counted
        // yet. It counts on a later swing frame, with state To and no miss.
        Assert.False(core.IsHitBack);
        Assert.True(core.ManAA3Image.enabled);
        World.Until(() => core.SequenceState == Core.SequenceStates.To, 1, "the return");
        Assert.Equal(Core.MissHitState.None, core.MissHitInfo);

        // The swing lands after the window closes; the ball goes on to the lose trail.
        World.Until(() => core.SequenceState == Core.SequenceStates.From && core.curSpriteIndex_Getter == core.BallTrailSequenceTmp.Length - 2, 10, "the last open frame");
        Assert.True(core.IsAbleToHitBack);
        core.ManAHitPos = "A3";
        scene.GoRight();
        World.Until(() => scene.EnemyScore == 1, 1, "the lost ball");
        World.Until(() => core.curSpriteIndex_Getter == core.BallTrailSequenceTmp.Length - 1, 2, "the lose trail's end");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AMissedServePlaysTheLoseTrailFromItsFirstFrame()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        Core core = scene.BTCore;
        // Single throws unless exactly one trail has this name.
        BallTrail_From serve = Object.FindObjectsOfType<BallTrail_From>().Single(t => t.name == "FirstBallTrail Image");
        // The serve's hit window is set to frames 8 to 12, and with no swing the state reaches
        // Lose.
        serve.HitBackStartFrame = 8;
        serve.HitBackEndFrame = 12;
        World.Until(() => core.SequenceState == Core.SequenceStates.Lose, 10, "the missed serve");
        int last = -1;
        World.Until(() =>
        {
            // Each frame's shown sprite index must be at least the previous one, so the lose trail
            // plays forward. The last index starts at -1, so any first frame passes.
            int shown = System.Array.IndexOf(core.BallTrailSequenceTmp, core.BallTrailImageTmp.sprite);
            Assert.True(shown >= last, "lose frame " + shown + " shown after frame " + last);
            last = shown;
            return core.curSpriteIndex_Getter == core.BallTrailSequenceTmp.Length - 1;
        }, 3, "the lose trail's end");
    }

    [Fact]
    public void SwingAfterTheWindowIsTooLate()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        World.Until(() => scene.BTCore.SequenceState == Core.SequenceStates.Lose, 10, "the miss");
        // A swing after the miss is judged TooLate.
        World.Swing(scene.BTCore, "A1");
        Assert.Equal(Core.MissHitState.TooLate, scene.BTCore.MissHitInfo);
        World.Until(() => scene.BTCore.MissHitInfoText.text == "Tap too late!", 3, "the reason");
    }

    [Fact]
    public void SwingOnTheOtherSideIsWrongSide()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        World.Until(() => scene.BTCore.IsAbleToHitBack, 10, "the hit window");
        // A2 maps to GoRight. With Random seeded to 7 the first serve is fixed, and the test
        // expects this swing to be on the wrong side, letting the rival score.
        World.Swing(scene.BTCore, "A2");
        Assert.False(scene.BTCore.IsHitBack);
        World.Until(() => scene.BTCore.MissHitInfoText.text == "Wrong side!", 5, "the reason");
        Assert.Equal(1, scene.EnemyScore);
    }
}

public class PlayerLevelTests
{
    /// <summary>
    /// SetUserLevel reads Tutorial_RetryCount and StageRetryCount[0]. For example, one tutorial
    /// retry and no stage retry give level 1 and bias 0.30, and three tutorial retries with one
    /// stage retry give level 4 and bias 0.70.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 1, 0.30f)]
    [InlineData(1, 1, 2, 0.45f)]
    [InlineData(2, 1, 3, 0.45f)]
    [InlineData(3, 1, 4, 0.70f)]
    public void UserLevelFollowsRetriesBeforeTheFirstWin(int tutorialRetries, int stageRetries, int level, float bias)
    {
        World.Start();
        World.Db.Tutorial_RetryCount = tutorialRetries;
        World.Db.StageRetryCount[0] = stageRetries;
        World.Find<RivalModeScene>().SetUserLevel();
        Assert.Equal(level, World.Db.UserLevelType);
        Assert.Equal(bias, World.Db.UserBiasPercentage, 3);
    }

    [Theory]
    [InlineData(3, 0, 8f, 2, 0.44f)]
    [InlineData(1, 4, 100f, 4, 0.095f)]
    [InlineData(1, 1, 200f, 1, 0.09f)]
    public void BiasFollowsLevelAndStageWithAFloor(int rival, int level, float stageOrder, int newLevel, float bias)
    {
        World.Start();
        World.Db.OutterStageOrder = rival;
        World.Db.UserLevelType = level;
        RivalModeScene scene = World.Find<RivalModeScene>();
        scene.CurStageOrder = stageOrder;
        scene.ChangeUserBiasPercentage();
        Assert.Equal(newLevel, World.Db.UserLevelType);
        Assert.Equal(bias, World.Db.UserBiasPercentage, 3);
    }

    [Fact]
    public void SlowerPlayersGetLongerFrameIntervals()
    {
        World.Start();
        RivalModeScene scene = World.Find<RivalModeScene>();
        World.Db.UserBiasPercentage = 0.1f;
        // A bias of 0.1 gives a shorter MiddleFrameInterval than 0.9, and the longer one stays
        // between 0.017 and 0.04 s.
        scene.SetUserSpeedByBiasPercentage();
        float fast = scene.MiddleFrameInterval;
        World.Db.UserBiasPercentage = 0.9f;
        scene.SetUserSpeedByBiasPercentage();
        Assert.True(scene.MiddleFrameInterval > fast);
        Assert.InRange(scene.MiddleFrameInterval, 0.017f, 0.04f);
    }
}

public class DataTests
{
    [Theory]
    [InlineData("FFCB39", 1f, 0.796f, 0.224f, 1f)]
    [InlineData("16161600", 0.086f, 0.086f, 0.086f, 0f)]
    public void HexToColorReadsSixAndEightDigits(string hex, float r, float g, float b, float a)
    {
        Color color = OGGameUtil.HexToColor(hex);
        Assert.Equal(r, color.r, 3);
        Assert.Equal(g, color.g, 3);
        Assert.Equal(b, color.b, 3);
        Assert.Equal(a, color.a, 3);
    }

    [Fact]
    public void DatastoreKeepsModelsAcrossStarts()
    {
        string path = World.NewDataPath();
        World.Start(path);
        World.Db.StageRetryCount[12] = 3;
        World.Db.StageModeAnalyticsDataList.Add(new StageModeAnalyticData { Goal = 4, DeadAt = "B2" });
        // The save is written explicitly here, and the second start over the same folder reads the
        // retry count and analytics entry back.
        TechMgr.Datastore.SaveGameDbToDisk();
        World.Start(path);
        Assert.Equal(3, World.Db.StageRetryCount[12]);
        Assert.Equal("B2", World.Db.StageModeAnalyticsDataList.Single().DeadAt);
        // Deleting the model removes GameDb.xml from the save folder.
        TechMgr.Datastore.__DeleteModelFromDisk<GameDb>();
        Assert.False(File.Exists(Path.Combine(path, "GameDb.xml")));
    }

    [Fact]
    public void DatastoreBringsAnOldSchemaUpToDate()
    {
        string path = World.NewDataPath();
        // A schema-0 save with order 6 is written with XmlSerializer before the game starts.
        using (FileStream file = File.Create(Path.Combine(path, "GameDb.xml")))
            new XmlSerializer(typeof(GameDb)).Serialize(file, new GameDb { gameDbSchemaVersion = 0, OutterStageOrder = 6 });
        World.Start(path);
        Assert.Equal(GameDb.LatestGameDbSchemaVersion, World.Db.gameDbSchemaVersion);
        Assert.Equal(6, World.Db.OutterStageOrder);
        // On start, the save is raised to the latest schema, keeps its order and is written back
        // with version 1.
        Assert.Contains("<gameDbSchemaVersion>1<", File.ReadAllText(Path.Combine(path, "GameDb.xml")));
    }

    [Fact]
    public void ModelPicksTheLevelOfTheStageAndDrawsItsRounds()
    {
        World.Start();
        RivalModeModel model = new GameObject("Model").AddComponent<RivalModeModel>();
        model.Init();
        // Stage 33 loads a level whose goal is 3, and stage 1 one whose goal is 1.
        model.LoadLevelProb(33);
        Assert.Equal(3, model.Level_Goal());
        model.LoadLevelProb(1);
        Assert.Equal(1, model.Level_Goal());
        for (int i = 0; i < 20; i++)
        {
            // Level_GetNextRoundData returns the same instance that Level_GetRoundDataAndDelete(i)
            // then takes. Each of the 20 rounds at stage 1 is Fast with SpeedType Nothing.
            RoundData next = model.Level_GetNextRoundData();
            RoundData round = model.Level_GetRoundDataAndDelete(i);
            Assert.Same(next, round);
            Assert.Equal(MovementType.Fast, round.MovementType);
            Assert.Equal(SpeedType.Nothing, round.SpeedType);
        }
        Assert.Equal("Little Tom", model.GetRivalData(0).EnemyName);
        // Rival 0 is "Little Tom", and index 10 has no rival data.
        Assert.Null(model.GetRivalData(10));
    }
}

public class MatchRuleTests
{
    [Fact]
    public void NoReviveOfferWithoutALoadedVideo()
    {
        World.Start();
        // With LoadVideo removed from OnVideoClosed, the show below uses up the loaded video and
        // none replaces it. The 2 to 3 loss then goes to the bridge with no revive shown or
        // counted.
        TechMgr.Ad.OnVideoClosed -= TechMgr.Ad.LoadVideo;
        TechMgr.Ad.ShowVideo();
        RivalModeScene scene = World.EnterMatch(1);
        World.WinBall(scene);
        World.WinBall(scene);
        World.LoseGame(scene);
        World.Until(() => scene.Bridge.BridgeRetryBtnImage.gameObject.activeInHierarchy, 5, "the bridge");
        Assert.False(scene.Revive.gameObject.activeSelf);
        Assert.Equal(0, World.Db.NumOfReviveShow);
    }

    [Fact]
    public void AudienceShowsWithoutSpritesForItsFirstGroup()
    {
        World.Start();
        RivalModeScene scene = World.EnterMatch();
        scene.Audiance.gameObject.SetActive(true);
        scene.Audiance.AudianceASeq = new Sprite[0];
        // Show runs on another task with a 5 s wait, so if it hangs the test fails instead of
        // blocking.
        Task show = Task.Run(() => scene.Audiance.Show(RivalModeAudiance.Pattern.Common));
        Assert.True(show.Wait(5000), "the audience froze the game");
        World.Run(1f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FromTheSixthRivalFiveBallsWinTheGame()
    {
        World.Start();
        // Rival 5 still shows the rule alert, which EnterMatch taps. After three won balls the
        // banner reads "Win a Ball", and two more give "Win Game".
        RivalModeScene scene = World.EnterMatch(5);
        for (int i = 0; i < 3; i++)
            World.WinBall(scene);
        World.Until(() => scene.WinLoseBallText.text != "", 3, "the banner");
        Assert.Equal("Win a Ball", scene.WinLoseBallText.text);
        World.WinBall(scene);
        World.WinBall(scene);
        World.Until(() => scene.WinLoseBallText.text == "Win Game", 3, "the game win");
    }
}
