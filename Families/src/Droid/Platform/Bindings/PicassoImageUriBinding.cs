/*
 * MvvmCross target binding that loads a bound Uri into an ImageView with Picasso, using the URI's
 * absolute string as the request.
 */
using System;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Target;
using Square.Picasso;

namespace Families.Droid.Platform.Bindings
{
    internal class PicassoImageUriBinding : MvxAndroidTargetBinding
    {
        public PicassoImageUriBinding(View target)
            : base(target)
        {
        }

        public int PlaceHolderToUse { get; set; }

        public override Type TargetType => typeof(Uri);

        protected override void SetValueImpl(object target, object value)
        {
            // A null value returns early, so the view keeps whatever image it already shows.
            if (value == null)
            {
                return;
            }

            var imageView = (ImageView)target;
            var imageUri = value as Uri;

            Picasso.With(imageView.Context)
                .Load(imageUri.AbsoluteUri)
                .Into(imageView);
        }
    }
}
