/*
 * View that is always as tall as it is wide. The constructors only forward to View, the IntPtr one
 * being the form the Xamarin runtime uses to wrap an existing Java object.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Families.Droid.Platform.Controls
{
    public class MvxSquareView : View
    {
        public MvxSquareView(Context context)
            : base(context)
        {
        }

        public MvxSquareView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public MvxSquareView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public MvxSquareView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected MvxSquareView(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The base pass settles the width; the height is then replaced by it, so a view given
            // 300 px of width measures 300 x 300 whatever the height spec says.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            SetMeasuredDimension(MeasuredWidth, MeasuredWidth);
        }
    }
}
