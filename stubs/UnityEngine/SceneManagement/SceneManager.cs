// Stand-in for UnityEngine.SceneManagement (Unity engine API): scenes, loading through the host's scene builder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        public string name => sceneName;
    }

    public static class SceneManager
    {
        static Scene active;
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        internal static void ResetState() { active = default; pending.Clear(); }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // When Engine.inFrame is false, the scene is built at once, before LoadScene returns;
            // in Unity, LoadScene never loads immediately but finishes in the next frame.
            if (Engine.inFrame) pending.Add((sceneName, mode, null));
            else Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        // Async loads advance a third of the way each frame to 0.9 and load at the end of a frame once activation is allowed.
        internal static void EndOfFrame()
        {
            foreach (var p in pending.ToArray())
            {
                if (p.op != null)
                {
                    p.op.progressValue = Math.Min(0.9f, p.op.progressValue + 0.3f);
                    if (p.op.progressValue < 0.9f || !p.op.allowSceneActivation) continue;
                }
                pending.Remove(p);
                Load(p.name, p.mode);
                p.op?.Finish();
                break;
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.roots.ToArray())
                    if (!go.dontDestroy) Engine.DestroyNow(go);
                active = new Scene { sceneName = sceneName };
            }
            List<GameObject> before = new List<GameObject>(Engine.roots);
            Engine.suspended++;
            try { Engine.SceneBuilder?.Invoke(sceneName); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.suspended--; }
            foreach (GameObject go in Engine.roots.ToArray())
                if (!before.Contains(go)) Engine.WakeTree(go);
        }
    }
}
