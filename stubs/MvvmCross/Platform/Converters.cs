// Stand-in for MvvmCross 5's value converters (MvvmCross.Platform.Converters).
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>A typed converter: a value of another type is handed back unconverted.</summary>
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value of any other type comes back unchanged here. MvvmCross instead casts it, and
            // if the cast or conversion throws, it returns MvxBindingConstant.UnsetValue.
            if (value is TFrom || (value == null && default(TFrom) == null))
                return Convert((TFrom)value, targetType, parameter, culture);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TTo || (value == null && default(TTo) == null))
                return ConvertBack((TTo)value, targetType, parameter, culture);
            return value;
        }

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            // This stub throws NotSupportedException out to the caller. In MvvmCross, the base
            // method throws NotImplementedException, and the public Convert turns that into
            // UnsetValue.
            throw new NotSupportedException($"{GetType().Name} does not convert to {typeof(TTo).Name}");
        }

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} does not convert back to {typeof(TFrom).Name}");
        }
    }
}
