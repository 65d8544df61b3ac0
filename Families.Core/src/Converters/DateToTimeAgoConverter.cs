/*
 * Binding converter that hands a DateTime to DateTimeHelper.ToTimeAgo and shows whatever
 * relative-time text that helper returns.
 */
using Families.Core.Helpers;
using MvvmCross.Platform.Converters;
using System;

namespace Families.Core.Converters
{
    public class DateToTimeAgoConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DateTimeHelper.ToTimeAgo(value);
        }
    }
}
