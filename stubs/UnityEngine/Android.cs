// Unity engine stand-in: the Android Java bridge; there is no Android here, so creating one throws.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject: there is no Java VM on this platform (" + className + ")");
        }

        public void Call(string methodName, params object[] args)
        {
        }

        /// <summary>
        /// Gives default(T) without any Java call. Unity returns the Java method's result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
