/*
 * Two-way binding converter between an enum value and its name: forward it calls ToString,
 * backward it parses the text as a member of the target type.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Families.Core.Converters
{
    public class EnumToStringConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Enum.Parse is case-sensitive here and throws for text that names no member of
            // targetType; a null value throws on ToString first.
            return Enum.Parse(targetType, value.ToString());
        }
    }
}
