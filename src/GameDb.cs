/*
 * Holds the player's saved game state: tutorial and prompt flags, share and revive counts,
 * per-stage retry counters, ad settings and difficulty bias values. When serialized, the instance
 * field gameDbSchemaVersion travels with the data, while the static LatestGameDbSchemaVersion is
 * left out. A loaded object can therefore be compared against the current version number.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GameDb
{
    [XmlIgnoreAttribute]
    public static readonly int LatestGameDbSchemaVersion = 1;
    public int gameDbSchemaVersion = LatestGameDbSchemaVersion;
    public bool isVirginDb = true;
    public bool HomeScene_FirstTimeAlertShow = false;

    public int NumOfShareShow = 0;
    public int NumOfShareClose = 0;
    public int NumOfShareShare = 0;

    public int NumOfReviveShow = 0;
    public int NumOfReviveClose = 0;
    public int NumOfReviveWatch = 0;

    /// <summary>
    /// Counters are indexed by stage, with 25 outer stages, 250 stages and 10 revive slots. An
    /// index past those lengths throws IndexOutOfRangeException.
    /// </summary>
    public int[] OutterStageRetryCount = new int[25];
    public int[] StageRetryCount = new int[250];
    public int[] ReviveCount = new int[10];

    public bool IsRemoveAds = false;
    public bool IsBannerShow = false;
    public bool IsBridgeScrolledByUser = false;

    public bool isTutorialStart = false;
    public bool isTutorialPass = false;
    public int Tutorial_RetryCount = 0;
    public bool Tutorial_IsFirstPartPass = false;

    public bool isImReadyClick = false;

    public int RivalMode_LastShareShowsUp = -1;
    public int RivalMode_CurShareGIFIndex = 1;

    public bool[] RivalMode_GifShare = new bool[5];

    public List<StageModeAnalyticData> StageModeAnalyticsDataList 
        = new List<StageModeAnalyticData>();

    public bool isAllLevelComplete = false; 
    public bool isWin3BallToPassShow = false;
    public bool isWin5BallToPassShow = false;
    public int UserLevelType = 0;
    public int OutterStageOrder = 0;

    public float UserBiasPercentage = 0.5f;

    public float Slow_BiasPercentage = 0.5f;
    public float Middle_BiasPercentage = 0.5f;

    public float MiddleHigh_BiasPercentage = 0.5f;
    public float Fast_BiasPercentage = 0.5f;

    public float TutorialBias = 1; 
}
