/*
 * Gesture-aware button carrying text alignment and maximum size as plain properties.
 */
using System;

using Xamarin.Forms;

namespace Families
{
    public class CustomButton : MR.Gestures.Button
    {
        public TextAlignment TextAlignment { get; set; }
        public Double MaximumWidth { get; set; }
        public Double MaximumHeight { get; set; }
    }
}
