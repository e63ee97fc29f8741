/*
 * Describes single rally rounds and groups of round variations. GroupJson names each group and
 * refers to its variations by integer index, while GroupData carries the variation objects
 * themselves.
 */
using System.Collections.Generic;

public class RoundData
{
    public SpeedType SpeedType;
    public bool IsFromLeft = true;
    public MovementType MovementType = MovementType.Fast;
}

[System.Serializable]
public class GroupData
{
    public List<FirstVariation> FirstVariation = new List<FirstVariation>();
    public List<SecondVariation> SecondVariation = new List<SecondVariation>();
}

[System.Serializable]
public class GroupJson
{
    [System.Serializable]
    public class GroupJsonObjs
    {
        public string GroupName = string.Empty;
        public List<int> FirstVariationIndexs = new List<int>();
        public List<int> SecondVariationIndexs = new List<int>();
    }

    public List<GroupJsonObjs> GroupJsonLists = new List<GroupJsonObjs>();
}
