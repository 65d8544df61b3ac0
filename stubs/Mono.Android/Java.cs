// Stand-in for the Java.Lang, Java.IO and Java.Net bindings of Mono.Android: plain .NET objects, no Java VM.
using System;
using System.Net;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>The base of every bound Java object; here a plain object with no JNI handle.</summary>
    public class Object : IDisposable, IJavaObject
    {
        public Object() { }

        /// <summary>The bindings' constructor for an object Java made: keeps its handle.</summary>
        protected Object(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

        public IntPtr Handle { get; protected set; }

        /// <summary>The Java class the bindings call non-virtually when a .NET subclass calls its base.</summary>
        protected virtual IntPtr ThresholdClass { get { return JNIEnv.FindClass("java/lang/Object"); } }

        protected virtual Type ThresholdType { get { return typeof(Object); } }

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { Handle = value; }

        /// <summary>The .NET peer of a Java object: none for a null handle; any other needs the Java VM.</summary>
        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            if (handle == IntPtr.Zero)
                return null;
            throw JNIEnv.NoJavaVm("Java.Lang.Object.GetObject");
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return GetObject<T>(handle, transfer);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence
    {
        int Length();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value) { this.value = value ?? ""; }

        public int Length() { return value.Length; }

        public override string ToString() { return value; }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }

        public string Path { get; }
        public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }

        public override string ToString() { return Path; }
    }
}

namespace Java.Net
{
    public class InetAddress : Java.Lang.Object
    {
        private InetAddress(IPAddress address) { Address = address; }

        /// <summary>The address as .NET knows it.</summary>
        public IPAddress Address { get; }

        public static InetAddress GetByAddress(byte[] addr) { return new InetAddress(new IPAddress(addr)); }

        public override string ToString() { return "/" + Address; }
    }
}
