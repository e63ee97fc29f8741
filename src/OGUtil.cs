/*
 * Small helpers of the tech layer: a store product's description, the platform checks, zero
 * padding and XML dumps, and hex colour parsing for the game.
 */
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Ids, product types from Unity Purchasing, and store price text are kept as given.
/// </summary>
public class OGBillingProductData
{
    public string Id;
    public ProductType ProductType;
    public string PriceString;
}

public static class OGPlatform
{
    public static bool IsIOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }

    public static bool IsAndroid { get { return Application.platform == RuntimePlatform.Android; } }
}

public static class OGTechUtil
{
    public static string PadZero(int value, int width)
    {
        // The "D" format pads with zeros up to width but never cuts: PadZero(7, 3) gives "007",
        // PadZero(1234, 2) gives "1234", and PadZero(-5, 3) gives "-005".
        return value.ToString("D" + width);
    }

    public static string ConvertObjectToXmlString(object obj, string title, bool log)
    {
        using (StringWriter writer = new StringWriter())
        {
            // The serializer uses the object's runtime type, so title only labels the log line. A
            // null obj throws at GetType.
            new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            string xml = writer.ToString();
            if (log)
                Debug.Log(title + "\n" + xml);
            // The XML is returned whether or not it was logged.
            return xml;
        }
    }
}

public static class OGGameUtil
{
    // "RRGGBB" (opaque) or "RRGGBBAA"
    public static Color HexToColor(string hex)
    {
        // There is no "#" handling, so the string must start at the red digits. For example,
        // "FF8000" gives r 1, g 128/255 (about 0.502) and b 0. Fewer than six characters throws.
        float r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        // Alpha is read only when there are at least eight characters, and anything past the
        // eighth is ignored. A seven-character string stays opaque.
        float a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
        return new Color(r, g, b, a);
    }
}
