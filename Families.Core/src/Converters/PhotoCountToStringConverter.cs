/*
 * Renders a photo count as "<count> <word>" for display, choosing between two localized words.
 * Each word is fetched once, on first use, and cached for the life of the converter instance.
 */
using System;
using Families.Core.Helpers;
using MvvmCross.Platform.Converters;

namespace Families.Core.Converters
{
    public class PhotoCountToStringConverter : MvxValueConverter<int, string>
    {
        private readonly Lazy<string> _singleForm;
        private readonly Lazy<string> _pluralForm;

        public PhotoCountToStringConverter()
        {
            _pluralForm = new Lazy<string>(() => LocalizationHelper.GetLocalizedText(typeof(PhotoCountToStringConverter), "PhotoPlural"));
            _singleForm = new Lazy<string>(() => LocalizationHelper.GetLocalizedText(typeof(PhotoCountToStringConverter), "PhotoSingle"));
        }

        protected override string Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only counts above one use the plural. For example, 5 gives "5 " plus the PhotoPlural
            // text, while 1, 0 and negative counts take the PhotoSingle text.
            if (value > 1)
            {
                return $"{value} {_pluralForm.Value}";
            }
            return $"{value} {_singleForm.Value}";
        }
    }
}
