// Stand-in for Unity's Android bridge (AndroidJavaClass/Object/Runnable), Social.localUser and Caching (UnityEngine).
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : System.IDisposable
    {
        internal static readonly List<string> calls = new List<string>();
        public string className { get; }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        /// <summary>
        /// Instead of calling Java, each call is only recorded as text; runnable arguments run at
        /// once, and typed results are default or a new object named after the method.
        /// </summary>
        void Record(string method, object[] args)
        {
            calls.Add(className + "." + method + "(" + string.Join(", ", args) + ")");
            foreach (object a in args) if (a is AndroidJavaRunnable r) r();
        }
        static T Result<T>(string method) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(method) : default;
        public void Call(string methodName, params object[] args) => Record(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }
        public T GetStatic<T>(string fieldName) => Result<T>(fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        class LocalUser : ILocalUser
        {
            public bool authenticated => false;
            public string userName => "";
            public string id => "0";
            public Texture2D image => null;
        }
    }

    public static class Caching
    {
        public static bool ready => true;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }
}
