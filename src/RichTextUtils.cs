/*
 * Wraps text in Unity rich-text color tags, building the hex code from a Color's RGB channels and
 * leaving out alpha.
 */
using UnityEngine;

public static class RichTextUtils
{
	public static string ColorizeString(this string text, Color c)
    {
        return ColorizeString(text, string.Format("{0:X2}{1:X2}{2:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b)));
    }

    public static string ColorizeString(string text, string color)
    {
        return "<color=#" + color + ">" + text + "</color>";
    }

    public static byte ToByte(float f)
    {
        // Each channel is clamped, then truncated, so 0.5 becomes 127 and the color (1, 0.5, 0)
        // yields FF7F00.
        f = Mathf.Clamp01(f);
        return (byte)(f * 255);
    }
}
