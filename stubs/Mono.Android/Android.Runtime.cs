// Stand-in for the JNI plumbing of Mono.Android's Android.Runtime that the generated Java bindings call
// (JNIEnv, JValue, JNINativeWrapper, RegisterAttribute, JniHandleOwnership, IJavaObject, ResourceIdManager).
// There is no Java VM on this machine: every call that would cross into Java throws NotSupportedException;
// the bookkeeping around it (null handles and strings, cached class handles, delegates) works plainly.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Android.Runtime
{
    /// <summary>A bound Java object: its JNI handle.</summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    /// <summary>Who releases a JNI reference handed to a wrapper.</summary>
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    /// <summary>Names the Java type, method or field a binding member stands for, and its connector.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }

        public RegisterAttribute(string name, string signature, string connector)
            : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    /// <summary>A JNI jvalue: one argument of a Java call.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct JValue
    {
        [FieldOffset(0)] private readonly byte z;
        [FieldOffset(0)] private readonly int i;
        [FieldOffset(0)] private readonly float f;
        [FieldOffset(0)] private readonly IntPtr l;

        public JValue(bool value) : this() { z = value ? (byte)1 : (byte)0; }
        public JValue(int value) : this() { i = value; }
        public JValue(float value) : this() { f = value; }
        public JValue(IntPtr value) : this() { l = value; }
        public JValue(IJavaObject value) : this() { l = value == null ? IntPtr.Zero : value.Handle; }
    }

    public static class JNINativeWrapper
    {
        /// <summary>The callback Java would call; with no Java VM nothing calls it, so it is handed back as is.</summary>
        public static Delegate CreateDelegate(Delegate dlg) { return dlg; }
    }

    public static class ResourceIdManager
    {
        /// <summary>On Android the app's resource ids are copied into the libraries' Resource classes; here the
        /// ids the designer files were compiled with are the final ones, so there is nothing to update.</summary>
        public static void UpdateIdValues() { }
    }

    /// <summary>The JNI calls of the bindings. A null reference needs no VM; anything else does.</summary>
    public static unsafe class JNIEnv
    {
        internal static NotSupportedException NoJavaVm(string member)
        {
            return new NotSupportedException("No Java VM: " + member + " needs the Java library in an Android process");
        }

        private static NotSupportedException NoVm([CallerMemberName] string member = null) { return NoJavaVm("JNIEnv." + member); }

        public static IntPtr FindClass(string classname) { throw NoVm(); }

        public static IntPtr FindClass(string className, ref IntPtr cachedJniClassHandle)
        {
            if (cachedJniClassHandle == IntPtr.Zero)
                cachedJniClassHandle = FindClass(className);
            return cachedJniClassHandle;
        }

        public static IntPtr GetObjectClass(IntPtr jobject) { throw NoVm(); }
        public static string GetClassNameFromInstance(IntPtr jobject) { throw NoVm(); }
        public static bool IsInstanceOf(IntPtr jobject, IntPtr jclass) { throw NoVm(); }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) { throw NoVm(); }
        public static IntPtr GetStaticMethodID(IntPtr jclass, string name, string sig) { throw NoVm(); }
        public static IntPtr GetStaticFieldID(IntPtr jclass, string name, string sig) { throw NoVm(); }

        public static IntPtr NewGlobalRef(IntPtr jobject) { throw NoVm(); }

        public static void DeleteGlobalRef(IntPtr jobject)
        {
            if (jobject != IntPtr.Zero)
                throw NoVm();
        }

        public static void DeleteLocalRef(IntPtr jobject)
        {
            if (jobject != IntPtr.Zero)
                throw NoVm();
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value)
        {
            if (value == null || value.Handle == IntPtr.Zero)
                return IntPtr.Zero;
            throw NoVm();
        }

        public static IntPtr NewString(string text)
        {
            if (text == null)
                return IntPtr.Zero;
            throw NoVm();
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
                return null;
            throw NoVm();
        }

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (array_ptr == IntPtr.Zero)
                return null;
            throw NoVm();
        }

        public static IntPtr NewObject(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static IntPtr CreateInstance(Type type, string signature, params JValue[] constructorParameters) { throw NoVm(); }
        public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters) { throw NoVm(); }
        public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { throw NoVm(); }
        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters) { throw NoVm(); }
        public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters) { throw NoVm(); }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) { throw NoVm(); }
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }

        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) { throw NoVm(); }
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }

        public static void CallStaticVoidMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, params JValue[] parms) { throw NoVm(); }
        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) { throw NoVm(); }
        public static void SetStaticField(IntPtr jclass, IntPtr jfieldID, IntPtr val) { throw NoVm(); }
    }
}
