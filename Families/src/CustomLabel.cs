/*
 * Label carrying border color, width and radius as plain properties.
 */
using System;

using Xamarin.Forms;

namespace Families
{
    public class CustomLabel : Label
    {
        public Xamarin.Forms.Color BorderColor { get; set; }
        public Double BorderWidth { get; set; }
        public Double BorderRadius { get; set; }
    }
}
