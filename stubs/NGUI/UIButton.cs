// Stand-in for NGUI (Tasharen): UIButton, UIEventListener and EventDelegate; a click (the "OnClick" message) runs the wired handlers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    private bool mIsEnabled = true;

    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        // Enabled here by its own flag alone. NGUI's UIButton counts as enabled only while it has
        // an enabled collider, and its setter toggles that collider.
        get { return enabled && mIsEnabled; }
        set
        {
            mIsEnabled = value;
            string sprite = value ? normalSprite : disabledSprite;
            UISprite target = GetComponent<UISprite>();
            if (target != null && !string.IsNullOrEmpty(sprite))
                target.spriteName = sprite;
        }
    }

    private void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;

    private void OnClick() { if (onClick != null) onClick(gameObject); }
    private void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class EventDelegate
{
    public class Parameter
    {
        private object mValue;

        public Parameter() { }
        public Parameter(object val) { mValue = val; }

        public object value { get { return mValue; } set { mValue = value; } }
    }

    private MonoBehaviour mTarget;
    private MethodInfo mMethod;
    private Parameter[] mParameters;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethod = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
    }

    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                int count = mMethod == null ? 0 : mMethod.GetParameters().Length;
                mParameters = new Parameter[count];
                for (int i = 0; i < count; i++) mParameters[i] = new Parameter();
            }
            return mParameters;
        }
    }

    public bool Execute()
    {
        if (mTarget == null || mMethod == null) return false;
        Parameter[] ps = parameters;
        object[] args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++) args[i] = ps[i] == null ? null : ps[i].value;
        object result = mMethod.Invoke(mTarget, args);
        if (result is IEnumerator) mTarget.StartCoroutine((IEnumerator)result);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
            if (del != null) del.Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
    {
        // Duplicates are caught here only by reference. NGUI's EventDelegate compares target and
        // method, so there a second delegate for the same method is not added.
        if (list != null && ev != null && !list.Contains(ev)) list.Add(ev);
        return ev;
    }
}
