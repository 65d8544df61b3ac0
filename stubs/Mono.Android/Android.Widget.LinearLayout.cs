// Stand-in for the parts of Mono.Android that the RoundCornerProgressBar binding names beside the JNI
// plumbing: Android.Widget.LinearLayout (its base class) and Android.Util.IAttributeSet. No Java VM.
using System;
using Android.Runtime;

namespace Android.Widget
{
    public partial class LinearLayout : Android.Views.ViewGroup
    {
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Android.Util
{
    /// <summary>The attributes a layout file gives a view.</summary>
    public interface IAttributeSet : IJavaObject
    {
    }
}
