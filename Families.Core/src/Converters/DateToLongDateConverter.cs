/*
 * Turns a DateTime into binding text with the "d" standard format, which is the short date pattern
 * of the thread's current culture.
 */
using System;
using Families.Core.Helpers;
using MvvmCross.Platform.Converters;

namespace Families.Core.Converters
{
    public class DateToLongDateConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.ToString("d");
        }
    }
}
