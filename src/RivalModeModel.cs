/*
 * Data of the rival mode: the ten rivals shown on the bridge, their taunts, and the level tuning
 * loaded from Resources (LevelDatas, GroupData, GroupJson). LoadLevelProb picks the level entry
 * for a stage index and draws that level's round sequence: each pick chooses a difficulty group
 * by the level's weights, then one of the group's variations, whose rounds are appended.
 */
using System.Collections.Generic;
using UnityEngine;

public class RivalModeModel : MonoBehaviour
{
    public class BridgeData
    {
        public int StageOrder;
        public int SpriteIndex;
        public string EnemyName;
        public Vector3 NumberPos;
        public Vector3 DefeatedTextPos;
    }

    public List<BridgeData> BridgeDataList = new List<BridgeData>()
    {
        new BridgeData{ StageOrder = 0, SpriteIndex = 0, EnemyName = "Little Tom", NumberPos = new Vector3(-260, 420, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 1, SpriteIndex = 1, EnemyName = "Auntie May", NumberPos = new Vector3(-260, 430, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 2, SpriteIndex = 2, EnemyName = "Coach Bob", NumberPos = new Vector3(-270, 440, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 3, SpriteIndex = 3, EnemyName = "Mr. Spin", NumberPos = new Vector3(-270, 440, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 4, SpriteIndex = 4, EnemyName = "Big Joe", NumberPos = new Vector3(-280, 450, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 5, SpriteIndex = 5, EnemyName = "Lady Smash", NumberPos = new Vector3(-280, 450, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 6, SpriteIndex = 6, EnemyName = "The Wall", NumberPos = new Vector3(-290, 460, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 7, SpriteIndex = 7, EnemyName = "Master Lee", NumberPos = new Vector3(-290, 460, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 8, SpriteIndex = 8, EnemyName = "Lightning", NumberPos = new Vector3(-300, 470, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
        new BridgeData{ StageOrder = 9, SpriteIndex = 9, EnemyName = "The King", NumberPos = new Vector3(-300, 480, 0), DefeatedTextPos = new Vector3(0, -40, 0)},
    };

    public string[] RivalWinWord = { "Too slow!", "Try harder!", "Is that all?", "Ha ha ha!", "Next time!" };

    public LevelDatas LevelDatas;
    public GroupData GroupData;
    public GroupJson GroupJson;

    public float middleFrameInterval = 0.023f;
    public float playerSideFrameInterval = 0.023f;

    LevelDatas.LevelDataObj curLevel;
    List<RoundData> levelSequence = new List<RoundData>();

    public BridgeData GetRivalData(int stageOrder)
    {
        return BridgeDataList.Find(x => x.StageOrder == stageOrder);
    }

    public void Init()
    {
        LevelDatas = JsonUtility.FromJson<LevelDatas>(Resources.Load<TextAsset>("LevelDatas").text);
        GroupData = JsonUtility.FromJson<GroupData>(Resources.Load<TextAsset>("GroupData").text);
        GroupJson = JsonUtility.FromJson<GroupJson>(Resources.Load<TextAsset>("GroupJson").text);
    }

    /// <summary>
    /// Takes the entry with the highest StageOrder not above the stage, so one entry serves the
    /// stages up to the next one.
    /// </summary>
    public void LoadLevelProb(int stage)
    {
        curLevel = LevelDatas.LevelDataList[0];
        foreach (LevelDatas.LevelDataObj level in LevelDatas.LevelDataList)
        {
            if (level.StageOrder <= stage && level.StageOrder >= curLevel.StageOrder)
                curLevel = level;
        }
        middleFrameInterval = curLevel.MiddleFrameInterval;
        playerSideFrameInterval = curLevel.PlayerSideFrameInterval;
        RemakeLevelGroupSequence();
    }

    public int Level_Goal()
    {
        return curLevel.Goal;
    }

    /// <summary>
    /// Draws rounds until the sequence covers the goal and the round after it.
    /// </summary>
    public void RemakeLevelGroupSequence()
    {
        float[] weights = { curLevel.GroupEasyProb, curLevel.GroupNormalProb, curLevel.GroupMiddleProb,
                            curLevel.GroupHardProb, curLevel.GroupExpertProb, curLevel.GroupExtremeProb };
        levelSequence.Clear();
        while (levelSequence.Count <= curLevel.Goal)
        {
            float pick = Random.Range(0f, weights[0] + weights[1] + weights[2] + weights[3] + weights[4] + weights[5]);
            int group = 0;
            while (group < weights.Length - 1 && (pick > weights[group] || weights[group] == 0))
            {
                pick -= weights[group];
                group++;
            }
            GroupJson.GroupJsonObjs groupObj = GroupJson.GroupJsonLists[group];
            int firstCount = groupObj.FirstVariationIndexs.Count;
            int index = Random.Range(0, firstCount + groupObj.SecondVariationIndexs.Count);
            if (index < firstCount)
            {
                FirstVariation variation = GroupData.FirstVariation[groupObj.FirstVariationIndexs[index]];
                AddRounds(variation.Direction, variation.SlowRound, null);
            }
            else
            {
                SecondVariation variation = GroupData.SecondVariation[groupObj.SecondVariationIndexs[index - firstCount]];
                AddRounds(variation.Direction, null, variation.ImpulseRound);
            }
        }
    }

    void AddRounds(string direction, List<int> slowRounds, List<int> impulseRounds)
    {
        for (int i = 0; i < direction.Length; i++)
        {
            levelSequence.Add(new RoundData
            {
                IsFromLeft = direction[i] == 'L',
                MovementType = slowRounds != null && slowRounds.Contains(i) ? MovementType.Slow : MovementType.Fast,
                SpeedType = impulseRounds != null && impulseRounds.Contains(i) ? SpeedType.ImpulseEaseOut : SpeedType.Nothing
            });
        }
    }

    /// <summary>
    /// Hands out the next round and removes it; a sequence used up, as after a revive, is drawn again.
    /// </summary>
    public RoundData Level_GetRoundDataAndDelete(int roundCount)
    {
        RoundData round = Level_GetNextRoundData();
        levelSequence.RemoveAt(0);
        return round;
    }

    public RoundData Level_GetNextRoundData()
    {
        if (levelSequence.Count == 0)
            RemakeLevelGroupSequence();
        return levelSequence[0];
    }
}
