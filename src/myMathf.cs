using UnityEngine;

public static class myMathf
{
    /// <summary>
    /// Heading of a flat vector in degrees, 0..360, measured from +x towards +z. Unity's yaw for the
    /// same heading is 90 - angle.
    /// </summary>
    public static float GetAngleForward(Vector3 v)
    {
        float angle = Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg;
        if (angle < 0)
        {
            angle += 360f;
        }
        return angle;
    }

    public static long Lerp(long from, long to, double rate)
    {
        return from + (long)((to - from) * rate);
    }
}
