/*
 * Small helpers that clamp an angle after one 360-degree wrap, and walk up the transform parents
 * looking for a component.
 */
using UnityEngine;

/// <summary>
///     클라이언트 도움 함수.
/// </summary>
public static class ClientUtil
{
    public static float ClampAngle(float angle, float max, float min)
    {
        // Only one wrap step: -400 becomes -40, but -800 becomes -440 before the clamp; note that
        // max comes before min in the parameters.
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;

        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    ///     자신부터 부모 방향으로 T 컴포넌트를 찾는다.
    /// </summary>
    public static T FindParentsByType<T>(Transform transform) where T : Component
    {
        for (; transform != null; transform = transform.parent)
        {
            T component = transform.GetComponent<T>();
            if (component != null)
                return component;
        }

        return null;
    }
}
