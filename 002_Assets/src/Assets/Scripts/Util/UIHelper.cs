using UnityEngine;

/// <summary>
///     NGUI 도움 함수.
/// </summary>
public static class UIHelper
{
    private static UITweener[] GetTweeners(GameObject target, bool isChildren)
    {
        return isChildren ? target.GetComponentsInChildren<UITweener>(true) : target.GetComponents<UITweener>();
    }

    /// <summary>
    ///     트위너를 처음으로 되돌린 뒤 정방향 재생. isChildren 이면 자식의 트위너도.
    /// </summary>
    public static void ResetForwardTweener(GameObject target, bool isChildren = false)
    {
        foreach (UITweener tweener in GetTweeners(target, isChildren))
        {
            tweener.tweenFactor = 0f;
            tweener.PlayForward();
        }
    }

    /// <summary>
    ///     트위너를 끝으로 되돌린 뒤 역방향 재생.
    /// </summary>
    public static void ResetReverseTweener(GameObject target, bool isChildren = false)
    {
        foreach (UITweener tweener in GetTweeners(target, isChildren))
        {
            tweener.tweenFactor = 1f;
            tweener.PlayReverse();
        }
    }

    /// <summary>
    ///     버튼 클릭 시 target 의 methodName(param[, param2]) 호출.
    /// </summary>
    public static void AddOnClickEventForNGUI(MonoBehaviour target, UIButton button, string methodName, GameObject param, object param2 = null)
    {
        EventDelegate onClick = new EventDelegate(target, methodName);
        onClick.parameters[0] = new EventDelegate.Parameter(param);
        if (param2 != null && onClick.parameters.Length > 1)
            onClick.parameters[1] = new EventDelegate.Parameter(param2);
        EventDelegate.Add(button.onClick, onClick);
    }

    /// <summary>
    ///     0~255 값으로 색을 만든다.
    /// </summary>
    public static Color ColorPercentFromBinary(float r, float g, float b, float a = 255f)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
