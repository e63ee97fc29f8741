/*
 * Describes a tuner payload: a version and name plus a list of ABSet entries. Each entry has a
 * difficulty label, one GlobalParameters block and a list of StageParameters.
 */
using System;
using System.Collections.Generic;

// Client Class start from here 
[Serializable]
public class TunerDB
{
    public string tunerVersion;
    public string tunerName;
    public List<ABSet> ABSet;
}

[Serializable]
public class ABSet
{
    public string name;
    public string difficultyLevel;
    public string description;

    public GlobalParameters GlobalParameters;
    public List<StageParameters> StageParameters;
}
