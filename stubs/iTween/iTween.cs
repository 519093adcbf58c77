// Stand-in for iTween (Pixelplacement): MoveTo along a path (Catmull-Rom, speed, ease, loop) over game time, oncomplete by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these curves exist here, while iTween also offers other ease types such as spring,
    /// bounce and elastic.
    /// </summary>
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear
    }

    public enum LoopType { none, loop, pingPong }

    private Hashtable args;
    private Vector3[] points;
    private float time = 1f;
    private float delay;
    private float runningTime;
    private bool isLocal;
    private bool orientToPath;
    private bool reverse;
    private EaseType easeType = EaseType.easeOutExpo;
    private LoopType loopType = LoopType.none;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
            hash.Add(args[i], args[i + 1]);
        return hash;
    }

    /// <summary>
    /// Only the path argument sets the destination here, while iTween's MoveTo also accepts a
    /// single position or separate x, y and z values.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry e in args)
            clean[e.Key.ToString().ToLower()] = e.Value;
        target.AddComponent<iTween>().Launch(clean);
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.enabled = false;
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.enabled = true;
    }

    /// <summary>
    /// Draws nothing here, while iTween draws the path with gizmo lines in the editor.
    /// </summary>
    public static void DrawPath(Transform[] path) { }

    private void Launch(Hashtable a)
    {
        args = a;
        isLocal = a["islocal"] is bool && (bool)a["islocal"];
        orientToPath = a["orienttopath"] is bool && (bool)a["orienttopath"];
        if (a.Contains("delay")) delay = Convert.ToSingle(a["delay"]);
        if (a.Contains("easetype")) easeType = a["easetype"] is EaseType ? (EaseType)a["easetype"] : (EaseType)Enum.Parse(typeof(EaseType), a["easetype"].ToString());
        if (a.Contains("looptype")) loopType = a["looptype"] is LoopType ? (LoopType)a["looptype"] : (LoopType)Enum.Parse(typeof(LoopType), a["looptype"].ToString());

        List<Vector3> path = new List<Vector3>();
        Vector3 start = isLocal ? transform.localPosition : transform.position;
        if (a["path"] is Transform[])
            foreach (Transform t in (Transform[])a["path"]) path.Add(isLocal ? t.localPosition : t.position);
        else path.AddRange((Vector3[])a["path"]);
        if (path.Count == 0 || path[0] != start) path.Insert(0, start);
        if (path.Count == 1) path.Add(start);

        int n = path.Count;
        points = new Vector3[n + 2];
        path.CopyTo(points, 1);
        points[0] = points[1] + (points[1] - points[2]);
        points[n + 1] = points[n] + (points[n] - points[n - 1]);
        if (points[1] == points[n])
        {
            points[0] = points[n - 1];
            points[n + 1] = points[2];
        }

        if (a.Contains("time")) time = Convert.ToSingle(a["time"]);
        if (a.Contains("speed"))
        {
            float length = 0f;
            Vector3 prev = Interp(0f);
            int steps = n * 20;
            for (int i = 1; i <= steps; i++)
            {
                Vector3 p = Interp((float)i / steps);
                length += Vector3.Distance(prev, p);
                prev = p;
            }
            time = length / Convert.ToSingle(a["speed"]);
        }
    }

    private Vector3 Interp(float t)
    {
        int sections = points.Length - 3;
        int cur = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
        float u = t * sections - cur;
        Vector3 a = points[cur], b = points[cur + 1], c = points[cur + 2], d = points[cur + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    private float Ease(float t)
    {
        if (easeType == EaseType.linear) return t;
        int kind = (int)easeType % 3;
        if (kind == 0) return EaseIn(t);
        if (kind == 1) return 1f - EaseIn(1f - t);
        return t < 0.5f ? EaseIn(2f * t) / 2f : 1f - EaseIn(2f - 2f * t) / 2f;
    }

    private float EaseIn(float t)
    {
        int family = (int)easeType / 3;
        if (family < 4) return Mathf.Pow(t, family + 2);
        if (family == 4) return 1f - Mathf.Cos(t * Mathf.PI / 2f);
        if (family == 5) return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
        return 1f - Mathf.Sqrt(1f - t * t);
    }

    private void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        runningTime += Time.deltaTime;
        float percentage = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
        Apply(reverse ? 1f - percentage : percentage);
        if (percentage < 1f) return;

        runningTime = 0f;
        if (loopType == LoopType.none) Destroy(this);
        else if (loopType == LoopType.pingPong) reverse = !reverse;

        if (args["oncomplete"] is string)
        {
            GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
            target.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Apply(float percentage)
    {
        Vector3 pos = Interp(Mathf.Clamp01(Ease(percentage)));
        if (isLocal) transform.localPosition = pos;
        else transform.position = pos;
        if (orientToPath)
        {
            Vector3 ahead = Interp(Mathf.Clamp01(Ease(Mathf.Clamp01(percentage + (reverse ? -0.05f : 0.05f)))));
            if (isLocal && transform.parent != null) ahead = transform.parent.TransformPoint(ahead);
            transform.LookAt(ahead);
        }
    }
}
