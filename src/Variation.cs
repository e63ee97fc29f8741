/*
 * The kinds a rally round is made of. A group of GroupJson lists the first and second variations
 * it may use; each variation is a run of rounds, one direction letter a round ("L" serves from the
 * left, "R" from the right). A first variation marks its slow rounds, a second variation the
 * rounds that start with an impulse and ease out.
 */
using System.Collections.Generic;

public enum SpeedType
{
    Nothing,
    ImpulseEaseOut
}

public enum MovementPart
{
    Start,
    Middle,
    End
}

[System.Serializable]
public class FirstVariation
{
    public string Direction = string.Empty;
    public List<int> SlowRound = new List<int>();
}

[System.Serializable]
public class SecondVariation
{
    public string Direction = string.Empty;
    public List<int> ImpulseRound = new List<int>();
}
