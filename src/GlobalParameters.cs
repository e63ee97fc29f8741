/*
 * A serializable pair of global integer tuning values that each tuner set carries.
 */
using System.Xml.Serialization;

[System.Serializable]
public class GlobalParameters
{
    public int value1;
    public int value2;
}
