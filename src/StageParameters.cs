/*
 * A serializable triple of integer values; each tuner set keeps a list of these.
 */
using System.Xml.Serialization;

[System.Serializable]
public class StageParameters
{
    public int value1;
    public int value2;
    public int value3;
}
