// Stand-in for UnityEngine's Android Java bridge (AndroidJavaObject, AndroidJavaClass): never reached on this
// machine (Application.platform is not Android); every member throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal static Exception NotAvailable() => new NotSupportedException("Android Java bridge is not available on this machine");

        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { throw NotAvailable(); }
        public T Call<T>(string methodName, params object[] args) { throw NotAvailable(); }
        public void CallStatic(string methodName, params object[] args) { throw NotAvailable(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NotAvailable(); }
        public void Set<T>(string fieldName, T value) { throw NotAvailable(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NotAvailable(); }
    }
}
