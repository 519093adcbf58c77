// Stand-in for UnityEngine (Unity engine API): GameObject, its components, activity, lookup and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool dontDestroy;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.buildingAssets > 0;
            tr = new Transform();
            Attach(tr);
            if (!isAsset) Engine.roots.Add(this);
            if (components != null) foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset, Transform transform)
        {
            this.name = name;
            isAsset = asset;
            tr = transform;
            Attach(tr);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// This stub takes any number. Unity accepts only layers 0 to 31 and reports an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string. Unity throws for a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        internal bool isLive => !isAsset && !destroyed;


        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (!isLive || was == activeInHierarchy) return;
            if (value) Engine.Activate(this); else Engine.Deactivate(this);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (isLive) Engine.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal IEnumerable<Component> Alive() { foreach (Component c in components.ToArray()) if (!c.destroyed) yield return c; }

        public Component GetComponent(Type type) { foreach (Component c in Alive()) if (type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) { foreach (Component c in Alive()) if (c.GetType().Name == type) return c; return null; }

        public Component[] GetComponents(Type type) { List<Component> r = new List<Component>(); foreach (Component c in Alive()) if (type.IsInstanceOfType(c)) r.Add(c); return r.ToArray(); }
        public T[] GetComponents<T>() => Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c);

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        // Called on an inactive object, Unity searches its (inactive) children too.
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Transform t in tr.Walk())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> r = new List<Component>();
            foreach (Transform t in tr.Walk())
                if (includeInactive || t.gameObject.activeInHierarchy) r.AddRange(t.gameObject.GetComponents(type));
            return r.ToArray();
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tr; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            bool path = name.Contains("/");
            string n = name.TrimStart('/');
            foreach (GameObject root in Engine.roots.ToArray())
            {
                if (root.destroyed || !root.activeSelfFlag) continue;
                if (path)
                {
                    int s = n.IndexOf('/');
                    string first = s < 0 ? n : n.Substring(0, s);
                    if (root.name != first) { if (name.StartsWith("/")) continue; }
                    else
                    {
                        Transform t = s < 0 ? root.transform : root.transform.Find(n.Substring(s + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                    if (name.StartsWith("/")) continue;
                    foreach (Transform t in root.transform.Walk())
                    {
                        Transform f = t.Find(n);
                        if (f != null && f.gameObject.activeInHierarchy) return f.gameObject;
                    }
                }
                else
                    foreach (Transform t in root.transform.Walk())
                        if (t.name == name && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }
}
