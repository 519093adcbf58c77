// Stand-in for NGUI (Tasharen): UIGrid (lays its children out in cells), UIScrollView, UICenterOnChild, UIRoot, UIAnchor.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    private bool mReposition;

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    private void Start()
    {
        Reposition();
        enabled = false;
    }

    private void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            list.Add(transform.GetChild(i));
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (!list.Remove(t)) return false;
        ResetPosition(list);
        return true;
    }

    public void Reposition()
    {
        mReposition = false;
        ResetPosition(GetChildList());
    }

    private void ResetPosition(List<Transform> list)
    {
        int x = 0, y = 0;
        // Children take cells in transform order from the grid's own origin; NGUI's grid can also
        // sort them, shift them by its pivot and move them smoothly.
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Empty here, so nothing moves; NGUI's scroll view moves its content.
    /// </summary>
    public void ResetPosition() { }

    public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target) { centeredObject = target == null ? null : target.gameObject; }
}

public class UIRoot : MonoBehaviour
{
    public bool fitWidth;
    public bool fitHeight = true;
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset = Vector2.zero;
}
