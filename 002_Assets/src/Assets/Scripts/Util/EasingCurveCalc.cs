/*
 * Easing formulas between start and end at value 0..1, each giving start at 0 and end at 1.
 */
using UnityEngine;

/// <summary>
///     이징 곡선: start 에서 end 까지, value(0~1) 위치의 값.
/// </summary>
public static class EasingCurveCalc
{
    public static float linear(float start, float end, float value)
    {
        // Mathf.Lerp clamps value to 0..1; the other curves do not, so values outside that range
        // go past start or end.
        return Mathf.Lerp(start, end, value);
    }

    public static float easeInQuad(float start, float end, float value)
    {
        return (end - start) * value * value + start;
    }

    public static float easeInCubic(float start, float end, float value)
    {
        return (end - start) * value * value * value + start;
    }

    public static float easeInSine(float start, float end, float value)
    {
        // Example: start 0, end 10, value 0.5 gives 10 - 10·cos(45°) ≈ 2.93.
        return -(end - start) * Mathf.Cos(value * Mathf.PI * 0.5f) + end;
    }

    public static float easeOutSine(float start, float end, float value)
    {
        return (end - start) * Mathf.Sin(value * Mathf.PI * 0.5f) + start;
    }
}
