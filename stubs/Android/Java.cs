// Stand-in for the Java side of Mono.Android (Java.Lang.Object, Java.IO.File) and for Android.Runtime:
// there is no Java VM here, so a Java object is a plain .NET object with no handle.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        public Object()
        {
        }

        protected Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
    }
}
