using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Colours as hex text, as saved rooms store them: "RRGGBB" (opaque) or "RRGGBBAA" in, always
/// "RRGGBBAA" (upper case) out. Each channel is rounded to a byte, so ColorToHex(HexToColor(hex))
/// gives hex back.
/// </summary>
public static class HexColorConverter
{
    public static Color HexToColor(string hex)
    {
        byte r = ParseByte(hex, 0);
        byte g = ParseByte(hex, 2);
        byte b = ParseByte(hex, 4);
        byte a = hex.Length == 8 ? ParseByte(hex, 6) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static string ColorToHex(Color color)
    {
        return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2")
               + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
    }

    private static byte ParseByte(string hex, int start)
    {
        return byte.Parse(hex.Substring(start, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
    }

    private static byte ToByte(float channel)
    {
        return (byte)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f, MidpointRounding.AwayFromZero);
    }
}
