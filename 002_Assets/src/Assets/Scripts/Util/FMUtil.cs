/*
 * Static helpers for number text, 0..255 colours, tween reset, recursive child search, JSON key
 * checks, and whole-file reads and writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

namespace Assets.Scripts.Util
{
    public static class FMUtil
    {
        public static string FormatComma(int value)
        {
            // Example: 1234567 gives 1,234,567 with comma grouping; 0 still prints as 0 because of
            // the last digit placeholder.
            return value.ToString("#,##0");
        }

        public static Color ColorPercentFromBinary(float r, float g, float b, float a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public static void ResetTweener(GameObject target)
        {
            // Restarts only the target's own tweeners, not its children's, since isChildren stays
            // false.
            UIHelper.ResetForwardTweener(target);
        }

        /// <summary>
        /// Adds every descendant of root that has a component of the type.
        /// </summary>
        public static void GetAllChilds(ref List<GameObject> childs, GameObject root, Type componentType)
        {
            // A null list is created, so callers can pass null and read the result back through
            // the ref.
            if (null == childs)
                childs = new List<GameObject>();

            foreach (Transform child in root.transform)
            {
                if (null != child.GetComponent(componentType))
                    childs.Add(child.gameObject);

                // Recurses into every child whether or not it matched, so results come depth-first
                // and the root itself is never added.
                GetAllChilds(ref childs, child.gameObject, componentType);
            }
        }

        public static bool JsonDataContainsKey(JsonData data, string key)
        {
            // Returns false for null data and for non-object JSON such as arrays, before Keys is
            // read.
            return null != data && data.IsObject && data.Keys.Contains(key);
        }

        /// <summary>
        /// Reads a whole file; bytes is null when there is no such file.
        /// </summary>
        public static void ReadFile(string filePath, out byte[] bytes)
        {
            bytes = File.Exists(filePath) ? File.ReadAllBytes(filePath) : null;
        }

        public static void WriteFile(byte[] bytes, string filePath)
        {
            // Creates any missing folders first; WriteAllBytes then replaces an existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllBytes(filePath, bytes);
        }
    }
}
