/*
 * Formats the RGB channels as six lowercase hex digits, dropping alpha; Color.red gives "ff0000".
 */
using UnityEngine;

public static class ColorExtension
{
    public static string ToHex(this Color color)
    {
        Color32 color32 = (Color32)color;
        return color32.r.ToString("x2") + color32.g.ToString("x2") + color32.b.ToString("x2");
    }
}
