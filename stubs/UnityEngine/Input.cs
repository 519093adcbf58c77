// Stand-in for UnityEngine (Unity engine API): Input (mouse, one touch, keys) as the host sets them for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static Vector3 setPos, pos, lastPos;
        static bool setDown, down, wasDown;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        // Host: where the pointer is and whether it is pressed, from the next frame on (touch 0 mirrors it).
        public static void SetMouse(Vector3 position, bool down) { setPos = position; setDown = down; }
        // Host: the key is down for the next frame only.
        public static void PressKey(KeyCode key) => pressed.Add(key);

        internal static void ResetState()
        {
            setPos = pos = lastPos = Vector3.zero;
            setDown = down = wasDown = false;
            pressed.Clear(); held.Clear(); released.Clear();
        }

        internal static void BeginFrame()
        {
            lastPos = pos; wasDown = down;
            pos = setPos; down = setDown;
            released.Clear();
            released.UnionWith(held);
            held.Clear();
            held.UnionWith(pressed);
            pressed.Clear();
        }

        public static Vector3 mousePosition => pos;
        /// <summary>
        /// Only button 0 is ever pressed in this stub, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down && !wasDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !down && wasDown;

        /// <summary>
        /// Unity counts real touches only. Here the primary mouse button drives a single touch,
        /// whose fingerId is never set and so stays 0.
        /// </summary>
        public static int touchCount => down || wasDown ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            TouchPhase ph = !wasDown ? TouchPhase.Began : !down ? TouchPhase.Ended : pos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = pos, deltaPosition = wasDown ? (Vector2)(pos - lastPos) : Vector2.zero, phase = ph };
        }

        public static bool GetKeyDown(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
    }
}
