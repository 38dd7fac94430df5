// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable):
// there is no Java side. runOnUiThread runs its runnable, the static "currentActivity" is an object, and every other
// call does nothing and answers the default. Once the game has the activity, the phone side sends the "AppStore" object
// the web time (SendWebTime, unix seconds from this machine's clock) on its own, as the app does at start.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread" && args != null && args.Length == 1 && args[0] is AndroidJavaRunnable r) r();
        }
        public T Call<T>(string methodName, params object[] args) => default(T);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default(T);
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName != "currentActivity" || typeof(T) != typeof(AndroidJavaObject)) return default(T);
            Engine.messages.Add(() => GameObject.Find("AppStore").SendMessage("SendWebTime",
                "{\"timesec\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}", SendMessageOptions.DontRequireReceiver));
            return (T)(object)new AndroidJavaObject("android.app.Activity");
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
