/*
 * Serializable data shapes for stage and endless modes: per-round movement and direction rules,
 * stage and endless definitions in list wrappers, and analytics records. They hold only fields and
 * defaults, with no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public enum MovementType
{
    Up,
    Down,
    Normal,
    Slow,
    Fast
}

[System.Serializable]
public class MovementControl
{
    public int Round;
    public MovementPart MovementPart;
    /// <summary>
    /// The field name stays MoventType; renaming it changes the serialized key.
    /// </summary>
    public MovementType MoventType;
}

[System.Serializable]
public class DirectionControl
{
    public int Round;
    public bool IsLeft;
}

[System.Serializable]
public class StageData
{
    public int StageOrder; // 第幾關

    public int Goal;

    /// <summary>
    /// Movement and direction changes are keyed by round number.
    /// </summary>
    public List<MovementControl> MoventControl = new List<MovementControl>();

    public List<DirectionControl> DirectionControl = new List<DirectionControl>();

    public float FrameInterval;
}

/// <summary>
/// StageJson <list> StageJsonObj  <list> SlowRound
/// </summary>
[System.Serializable]
public class StageJson
{
    public List<StageJsonObj> StageJsonObjs = new List<StageJsonObj>();
}

[System.Serializable]
public class StageJsonObj
{
    public int Order = 0;

    public int Goal = 0;

    public string Direction = string.Empty;

    public List<int> SlowRound = new List<int>();

    /// <summary>
    /// Start and end intervals share a 0.07 default, so when left unset they are equal.
    /// </summary>
    public float StartFrameInterval = 0.07f;

    public float EndFrameInterval = 0.07f;

    public string EnemyName = string.Empty;
}

[System.Serializable]
public class EndlessJson
{
    public List<EndlessJsonObj> EndlessJsonObjes = new List<EndlessJsonObj>();
}

[System.Serializable]
public class EndlessJsonObj
{
    public string Difficulty = string.Empty;

    public string Direction = string.Empty;

    public List<int> SlowRound = new List<int>();
}

[System.Serializable]
public class EndlessSetsDataObj
{
    public bool IsFromLeft;

    /// <summary>
    /// Defaults to Normal movement. The global:: prefix refers to the MovementType enum, since this
    /// field has the same name.
    /// </summary>
    public MovementType MovementType = global::MovementType.Normal;
}

[System.Serializable]
public class StageModeAnalyticData
{
    public int Goal;

    public int Level = 1;

    /// <summary>
    /// Defaults to "Pass"; Level starts at 1 and the other fields at zero or empty.
    /// </summary>
    public string DeadAt = "Pass";

    public float Time;

    public float FrameInterval;

    public float HitFrame;

    public float HitStartFrame;

    public float HitEndFrame;

    public bool IsWrongSide;

    public bool IsDidntSwing;

    public int SweetSpotCount;

    public int AlreadyHitCount;

    public string PrevBallType = string.Empty;

    public string CurBallType = string.Empty;
}

[System.Serializable]
public class EndlessModeAnalyticsData
{
    /// <summary>
    /// Endless records mirror the stage record's timing and hit fields, with a retry count and
    /// score instead of goal, level and death point.
    /// </summary>
    public int RetryTime;

    public int Score;

    public float Time;

    public float FrameInterval;

    public float HitFrame;

    public float HitStartFrame;

    public float HitEndFrame;

    public bool IsWrongSide;

    public string PrevBallType = string.Empty;

    public string CurBallType = string.Empty;
}
