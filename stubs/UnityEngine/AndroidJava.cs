// Stand-in for UnityEngine (Unity engine API): the Java bridge, dispatching every call to a handler the SDK stand-in sets.
using System;

namespace UnityEngine
{
    public static class AndroidJava
    {
        // (className, member, args, returnType) -> result; returnType is typeof(void) for calls without a result.
        public static Func<string, string, object[], Type, object> Handler = (c, m, a, t) => null;
        internal static T Dispatch<T>(string cls, string member, object[] args)
        {
            object r = Handler?.Invoke(cls, member, args ?? new object[0], typeof(T));
            return r is T t ? t : default;
        }
        internal static void Dispatch(string cls, string member, object[] args) => Handler?.Invoke(cls, member, args ?? new object[0], typeof(void));
    }

    public class AndroidJavaObject : IDisposable
    {
        public string className { get; }
        // A new Java object: its class's constructor runs on the Java side.
        public AndroidJavaObject(string className, params object[] args) : this(className) { AndroidJava.Dispatch(className, "<init>", args); }
        // An object the Java side hands back.
        internal AndroidJavaObject(string className) { this.className = className; }
        public void Call(string methodName, params object[] args) => AndroidJava.Dispatch(className, methodName, args);
        public T Call<T>(string methodName, params object[] args) => AndroidJava.Dispatch<T>(className, methodName, args);
        public void CallStatic(string methodName, params object[] args) => AndroidJava.Dispatch(className, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => AndroidJava.Dispatch<T>(className, methodName, args);
        public T Get<T>(string fieldName) => AndroidJava.Dispatch<T>(className, fieldName, null);
        public void Set<T>(string fieldName, T val) => AndroidJava.Dispatch(className, fieldName, new object[] { val });
        public T GetStatic<T>(string fieldName) => AndroidJava.Dispatch<T>(className, fieldName, null);
        public void SetStatic<T>(string fieldName, T val) => AndroidJava.Dispatch(className, fieldName, new object[] { val });
        /// <summary>
        /// Releases nothing in this stub; in Unity, Dispose frees the Java reference the object
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// Nothing reaches the handler here, so a missing class never throws, unlike Unity.
        /// </summary>
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class UnityPlayer
    {
        // What the Java side's UnityPlayer.UnitySendMessage does: a message to the named active object.
        public static void UnitySendMessage(string gameObject, string method, string arg)
        {
            GameObject go = GameObject.Find(gameObject);
            if (go == null) Debug.LogWarning("UnitySendMessage: object " + gameObject + " not found");
            else go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
