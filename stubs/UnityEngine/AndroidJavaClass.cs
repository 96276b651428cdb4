// Stand-in for UnityEngine's AndroidJavaClass: there is no Java VM off Android, so creating one throws, as in a desktop player (headless engine for this project).
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) { throw new PlatformNotSupportedException("AndroidJavaClass " + className + ": no Java VM on this platform"); }
        public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException(); }
        public void Dispose() { }
    }
}
