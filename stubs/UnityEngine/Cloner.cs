// Stand-in for UnityEngine (Unity engine API): Instantiate's copy of an object tree and its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            bool asset = Engine.buildingAssets > 0;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(srcGo.transform, map, asset).gameObject;
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component && !(p.Key is Transform)) Remap((Component)p.Value, map);

            Transform rt = root.transform;
            Engine.suspended++;
            if (parent != null) rt.SetParent(parent, false);
            else if (!asset) Engine.roots.Add(root);
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            Engine.suspended--;

            if (!asset)
                foreach (Transform t in rt.Walk())
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (!asset && Engine.suspended == 0 && root.activeInHierarchy) Engine.Activate(root);
            return map[original];
        }

        static Transform CopyTree(Transform src, Dictionary<Object, Object> map, bool asset)
        {
            GameObject s = src.gameObject;
            Transform tr = (Transform)src.CloneShallow();
            typeof(Transform).GetField("children", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tr, new List<Transform>());
            SetParentField(tr, null);
            GameObject g = new GameObject(s.name, asset, tr) { layer = s.layer, tag = s.tag, activeSelfFlag = s.activeSelfFlag };
            map[s] = g;
            map[src] = tr;
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)c.CloneShallow();
                if (copy is MonoBehaviour mb) { mb.awoken = mb.started = mb.onEnabled = false; }
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.children)
            {
                Transform ct = CopyTree(child, map, asset);
                SetParentField(ct, tr);
                tr.children.Add(ct);
            }
            return tr;
        }

        static readonly FieldInfo parentField = typeof(Transform).GetField("parentT", BindingFlags.Instance | BindingFlags.NonPublic);
        static void SetParentField(Transform t, Transform p) => parentField.SetValue(t, p);

        // Fields that point into the copied tree now point at the copies; arrays and lists are copied.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Every field of each copied component is walked, private and dictionary ones
            // included, so their references and containers carry over to the copy; Unity's
            // Instantiate carries over only serialized fields.
            for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    object nv = MapValue(v, map);
                    if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
                }
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a when !a.GetType().GetElementType().IsPrimitive:
                    Array na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(MapValue(na.GetValue(i), map), i);
                    return na;
                case Array a: return a.Clone();
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(MapValue(e, map));
                    return nl;
                case IDictionary d when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>):
                    IDictionary nd = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in d) nd[e.Key] = MapValue(e.Value, map);
                    return nd;
                default: return v;
            }
        }
    }
}
