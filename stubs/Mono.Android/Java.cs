// Stand-in for the Java.Lang, Java.IO and Java.Net bindings of Mono.Android: plain .NET objects, no Java VM.
using System;
using System.Net;

namespace Java.Lang
{
    /// <summary>The base of every bound Java object; here a plain object with no JNI handle.</summary>
    public class Object : IDisposable
    {
        public IntPtr Handle { get; protected set; }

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
