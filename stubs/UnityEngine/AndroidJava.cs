// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject: Java objects of the Android
// platform. This machine has no Java VM, so, as on every platform but Android, making one
// throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NoJava(className); }

        internal AndroidJavaObject() { }

        internal static Exception NoJava(string className)
        {
            return new PlatformNotSupportedException("Java class " + className + ": AndroidJavaObject is only supported on Android.");
        }

        public void Call(string methodName, params object[] args) { throw NoJava(methodName); }

        public T GetStatic<T>(string fieldName) { throw NoJava(fieldName); }

        public void CallStatic(string methodName, params object[] args) { throw NoJava(methodName); }

        public T CallStatic<T>(string methodName, params object[] args) { throw NoJava(methodName); }

        public IntPtr GetRawObject() { throw NoJava("GetRawObject"); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NoJava(className); }
    }
}
