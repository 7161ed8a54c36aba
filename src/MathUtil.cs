/*
 * Wraps angles into the range -180 to 180 by adding or subtracting 360, and clamps values, or
 * wrapped angles, between the x and y of a limits vector.
 */
using UnityEngine;

public static class MathUtil
{
    public static float ModAngle(float value)
    {
        for (; value < -180f; value += 360f);
        for (; value > 180f; value -= 360f);
        return value;
    }

    public static float Clamp(float value, Vector2 limits)
    {
        return Mathf.Clamp(value, limits.x, limits.y);
    }

    public static float ClampAngle(float value, Vector2 limits)
    {
        return Clamp(ModAngle(value), limits);
    }
}
