// Stand-in for UnityEngine (Unity engine API): assets (text, textures, audio clips, materials) and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Returns true for any non-empty data without decoding it, and width and height stay as
        /// built; Unity decodes the PNG or JPG, resizes the texture and returns false for bad data.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
    }

    public sealed class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public int renderQueue { get; set; } = 2000;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out object v) ? (Color)v : Color.clear;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => props.TryGetValue(name, out object v) ? v as Texture : null;
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }
        // Bundles built for a phone cannot be read here: none loads.
        public static AssetBundle LoadFromMemory(byte[] binary) => null;
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class ScreenCapture
    {
        public static string lastScreenshot { get; private set; }
        /// <summary>
        /// Only the file name is kept and no image is written, unlike Unity.
        /// </summary>
        public static void CaptureScreenshot(string filename) => lastScreenshot = filename;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static void ClearCache() => prefabs.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        // Text assets come from the Resources folder, prefabs from the host's builder; anything else is a blank placeholder.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string leaf = Path.GetFileName(path);
            TextAsset text = LoadText(path);
            if (systemTypeInstance == typeof(TextAsset) || (text != null && systemTypeInstance == typeof(Object))) return text;
            // Textures and audio clips come back blank for any path, even one with no asset, where
            // Unity returns null.
            if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture)) return new Texture2D(2, 2) { name = leaf };
            if (systemTypeInstance == typeof(AudioClip)) return new AudioClip { name = leaf };
            GameObject go = LoadPrefab(path);
            if (go != null)
            {
                if (systemTypeInstance.IsInstanceOfType(go)) return go;
                if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance != typeof(Object)) return null;
            return new Texture2D(2, 2) { name = leaf };
        }

        static TextAsset LoadText(string path)
        {
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        static GameObject LoadPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject go) && go != null) return go;
            if (Engine.PrefabBuilder == null) return null;
            Engine.buildingAssets++;
            try { go = Engine.PrefabBuilder(path); }
            finally { Engine.buildingAssets--; }
            if (go != null) prefabs[path] = go;
            return go;
        }
    }
}
