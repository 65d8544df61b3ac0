/*
 * Value converters let Xamarin.Forms bindings show a Person or a Couple as display text and as a
 * color. A null value gives an empty string or grey. Person colors come from the gender colors in
 * AppContext.AppSettings. Every ConvertBack returns null, so these bindings only work one way.
 */
using System;
using System.Globalization;

using Xamarin.Forms;
using Families.Data;

namespace Families
{
    //
    // Various converters
    //
    public class PersonToDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is neither null nor a Person; null falls through
            // to the empty string.
            Person person = (Person)value;
            if (person != null)
                return person.DisplayName;
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
    public class PersonToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Person person = (Person)value;
            // A null person gets the same grey as a null couple.
            if (person == null)
                return Color.FromHex("#AAAAAA");
            // Any gender other than MALE or FEMALE uses UnknownColor.
            int color;
            if (person.Gender == Person.MALE)
                color = AppContext.AppSettings.MaleColor;
            else if (person.Gender == Person.FEMALE)
                color = AppContext.AppSettings.FemaleColor;
            else
                color = AppContext.AppSettings.UnknownColor;
            // The setting is an int laid out as 0xRRGGBB, and each byte is scaled to 0..1; for
            // example 0x3366CC gives R 51/255=0.2, G 102/255=0.4, B 204/255=0.8. Bits above the
            // low 24 are ignored.
            return Color.FromRgb((float)(((color >> 16) & 0xFF) / 255.0), (float)(((color >> 8) & 0xFF) / 255.0), (float)((color & 0xFF) / 255.0));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
    public class CoupleToDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Couple couple = (Couple)value;
            if (couple != null)
                return couple.DisplayText;
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
    public class CoupleToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Couple couple = (Couple)value;
            if (couple == null)
                return Color.FromHex("#AAAAAA");
            // Any non-null couple is drawn black.
            return Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
