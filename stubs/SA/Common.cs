// Stand-in for Stan's Assets common code (SA.Common): the auto-created singleton and result models.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        _instance = go.AddComponent<T>();
                        DontDestroyOnLoad(go);
                    }
                }
                return _instance;
            }
        }
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public string Message = string.Empty;
    }

    public class Result
    {
        public Error Error { get; protected set; }
        public bool IsSucceeded { get { return Error == null; } }
    }
}
