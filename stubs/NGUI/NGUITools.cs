// Stand-in for NGUI (Tasharen): NGUITools, adding a prefab copy under a parent and destroying detached.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject ?? (obj is Transform ? ((Transform)obj).gameObject : null);
        if (go != null)
        {
            go.transform.SetParent(null);
            // This stub always uses deferred Destroy; NGUI destroys immediately outside play mode.
            Object.Destroy(go);
        }
        else Object.Destroy(obj);
    }
}
