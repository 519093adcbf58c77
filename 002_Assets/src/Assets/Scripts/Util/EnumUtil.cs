/*
 * Converts a string to enum type T by name, logging an error first when the name isn't defined,
 * after which Enum.Parse throws.
 */
using System;
using UnityEngine;


/**
* @brief Enum型のParseを提供するUtility
*/
namespace Assets.Scripts.Util
{
    public static class EnumUtil<T>
    {
        public static T Parse(string s)
        {
            if (!Enum.IsDefined(typeof(T), s))
            {
                Debug.LogError("Not found Enum-Value : " + typeof(T).ToString() + s);
            }

            return (T)Enum.Parse(typeof(T), s);
        }


    }
}
