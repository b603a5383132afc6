// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and the Android host app (the phone).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(Phone.Activity);
            return default;
        }

        public void Call(string methodName, params object[] args) { if (className == Phone.Activity) Phone.Receive(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // The phone app hosting Unity: prints and records each call; answers UnityGetUserByPhone at once, as its UnitySendMessage.
    public static class Phone
    {
        internal const string Activity = "currentActivity";
        public static string User;
        public static readonly List<string> Calls = new List<string>();
        static Phone() { Engine.ResetHooks += () => { Calls.Clear(); User = null; }; }

        internal static void Receive(string method, object[] args)
        {
            var s = method + "(" + string.Join(", ", args) + ")";
            Calls.Add(s);
            Console.WriteLine("phone: " + s);
            var go = GameObject.Find("ExternalInteraction");
            if (method == "UnityGetUserByPhone" && !string.IsNullOrEmpty(User) && go != null) go.SendMessage("PhoneCallUnitySetUser", User);
        }
    }
}
