/*
 * Collects one player's analytics record for upload: tutorial progress, share and revive prompt
 * counts, stage and endless-mode results, and tuning tags. Most fields are filled by
 * __UpdateCustomFieldsBeforeUploading, which copies current values from TechMgr.Datastore.GameDb.
 * The record therefore reflects the saved state only after that call has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnalyticsDB
{
    public string ModeType = "NotSetYet";

    public bool isTutorialPass = false;
    public bool isTutorialStart = false;

    public int Tutorial_TooLateCount = 0;
    public int Tutorial_TooFastCount = 0;
    public int Tutorial_WrongSideCount = 0;
    public int Tutorial_DidntSwingCount = 0;

    public bool Tutorial_IsFirstPartPass = false;

    public int Tutorial_RetryCount = 0; 

    public bool isBringItOnClick = false;

    public bool HomeScene_FirstTimeAlertShow = false;

    public int NumOfShareShow = 0;
    public int NumOfShareClose = 0;
    public int NumOfShareShare = 0;

    public int NumOfReviveShow = 0;
    public int NumOfReviveClose = 0;
    public int NumOfReviveWatch = 0;

    public bool isImReadyClick = false;

    // Endless Mode 
    public int[] RubberBandPivotEveryStage;
    public int[] StageRetryCount;
    public bool IsBridgeScrolledByUser = false;

    public bool isAllLevelComplete = false; 
    public int HighestStageReached = 0;
    public int OuterStageReached = 0;
    /// <summary>
    /// These arrays have fixed lengths: 25 outer-stage retry slots, 10 revive slots and 5 GIF-share
    /// flags. The copy method may swap OutterStageRetryCount and RivalMode_GifShare for the GameDb
    /// arrays, which have the same lengths.
    /// </summary>
    public int[] OutterStageRetryCount = new int[25];
    public int[] ReviveCount = new int[10];
    public int RubberBandPivot;

    public int UserLevelType = 0;

    public int EndlessRetryTime;

    public bool isWillingToShare = false;

    public int BestScore;

    public int RivalMode_LastShareShowsUp = -1;
    public int RivalMode_CurShareGIFIndex = 1;
    public bool[] RivalMode_GifShare = new bool[5];

    // Stage's Data 
    public List<StageModeAnalyticData> StageAnalyticsDataList
        = new List<StageModeAnalyticData>();

    // Test and Tune 
    public string TestingTag = "2017/12/29";

    public int TuningSetNumber = -1;
    public int TuningSetNumber_m7 = -1;
    public int TuningSetNumber_m8 = -1;
    public string TuningSetName = string.Empty;

    public List<EndlessModeAnalyticsData> EndlessModeAnalyticsDataList
        = new List<EndlessModeAnalyticsData>();

    public bool isPlayerKnowTheRule = false;

    /// <summary>
    /// Copies saved values onto this record by plain assignment. Arrays and lists are reference
    /// types, so OutterStageRetryCount, RivalMode_GifShare, StageAnalyticsDataList and
    /// StageRetryCount end up pointing at the same objects the GameDb returned, and later edits to
    /// those show up here without another call. This method leaves fields it does not assign
    /// unchanged, such as the tutorial miss counts or ReviveCount.
    /// </summary>
    public void __UpdateCustomFieldsBeforeUploading()
    {
        // Tutorial
        isTutorialStart = TechMgr.Datastore.GameDb.isTutorialStart;
        isTutorialPass = TechMgr.Datastore.GameDb.isTutorialPass;
        Tutorial_RetryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount;

        // HomeScene
        HomeScene_FirstTimeAlertShow = TechMgr.Datastore.GameDb.HomeScene_FirstTimeAlertShow;

        // ToGame
        OutterStageRetryCount = TechMgr.Datastore.GameDb.OutterStageRetryCount;

        RivalMode_LastShareShowsUp = TechMgr.Datastore.GameDb.RivalMode_LastShareShowsUp;
        RivalMode_CurShareGIFIndex = TechMgr.Datastore.GameDb.RivalMode_CurShareGIFIndex;
        RivalMode_GifShare = TechMgr.Datastore.GameDb.RivalMode_GifShare;

        NumOfShareShow = TechMgr.Datastore.GameDb.NumOfShareShow;
        NumOfShareClose = TechMgr.Datastore.GameDb.NumOfShareClose;
        NumOfShareShare = TechMgr.Datastore.GameDb.NumOfShareShare;

        NumOfReviveShow = TechMgr.Datastore.GameDb.NumOfReviveShow;
        NumOfReviveClose = TechMgr.Datastore.GameDb.NumOfReviveClose;
        NumOfReviveWatch = TechMgr.Datastore.GameDb.NumOfReviveWatch;

        isImReadyClick = TechMgr.Datastore.GameDb.isImReadyClick;

        IsBridgeScrolledByUser = TechMgr.Datastore.GameDb.IsBridgeScrolledByUser;

        StageAnalyticsDataList = TechMgr.Datastore.GameDb.StageModeAnalyticsDataList;

        isAllLevelComplete = TechMgr.Datastore.GameDb.isAllLevelComplete;
        UserLevelType = TechMgr.Datastore.GameDb.UserLevelType;

        // The source field is GameDb.OutterStageOrder; the names differ, but that value goes into
        // OuterStageReached.
        OuterStageReached = TechMgr.Datastore.GameDb.OutterStageOrder;

        StageRetryCount = TechMgr.Datastore.GameDb.StageRetryCount;
    }
}
