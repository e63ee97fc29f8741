/*
 * Serializable level tuning data. It holds an ordered list of per-level entries, each with weights
 * for choosing among six difficulty groups, three frame intervals, a goal count and an enemy name,
 * plus one shared set of rubber-band values.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
public class LevelDatas
{
    [System.Serializable]
    public class LevelDataObj
    {
        public int StageOrder = 1;

        // Path Bias
        public float GroupEasyProb = 100f;
        /// <summary>
        /// With the defaults all weight sits on the easy group, 100 against 0 for the other five.
        /// </summary>
        public float GroupNormalProb = 0;
        public float GroupMiddleProb = 0;
        public float GroupHardProb = 0;
        public float GroupExpertProb = 0;
        public float GroupExtremeProb = 0;

        // Time Interval
        public float EnemySideFrameInterval = 0f;
        public float MiddleFrameInterval = 0f;
        public float PlayerSideFrameInterval = 0f;
        public int Goal = 10;

        public string EnemyName = string.Empty;

        public int RelaxIndex = 0;
    }

    public List<LevelDataObj> LevelDataList = new List<LevelDataObj>();

    [System.Serializable]
    public class RubberBandDataObj
    {
        public float TooHardThresHold;
        public float TooHardSlope;
        public float TooHardUpperBound;
    }
    public RubberBandDataObj RubberBandData = new RubberBandDataObj();
}
