using UnityEngine;

/// <summary>
/// Colors from 0..255 channel values.
/// </summary>
public static class myColor
{
    public static Color GetColor(int r, int g, int b, int a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
