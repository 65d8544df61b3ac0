// Stand-in for the binding side of Mono.Android's Java types: Java.Interop.TypeManager (the Java-to-.NET
// type tables that generated bindings register), Java.Lang.Enum and Java.IO.ISerializable. No Java VM.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Interop
{
    public static class TypeManager
    {
        private static readonly Dictionary<string, Converter<string, Type>> packages = new Dictionary<string, Converter<string, Type>>();

        /// <summary>Keeps each Java package's lookups, as a binding's __TypeRegistrations hands them in.</summary>
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
            {
                for (int i = 0; i < packages.Length; i++)
                    TypeManager.packages[packages[i]] = lookups[i];
            }
        }

        /// <summary>The .NET type name that a "java/type:.NET.Type" entry gives javaType, or null.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            foreach (var mapping in mappings)
            {
                if (mapping.Length > javaType.Length && mapping[javaType.Length] == ':' && mapping.StartsWith(javaType, StringComparison.Ordinal))
                    return mapping.Substring(javaType.Length + 1);
            }
            return null;
        }
    }
}

namespace Java.Lang
{
    public abstract class Enum : Java.Lang.Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Java.IO
{
    public interface ISerializable : IJavaObject
    {
    }
}
