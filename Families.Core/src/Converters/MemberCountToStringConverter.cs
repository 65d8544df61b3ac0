/*
 * Renders a member count as "<count> <word>" for display, choosing between two localized words.
 * Each word is fetched once, on first use, and cached for the life of the converter instance.
 */
using System;
using Families.Core.Helpers;
using MvvmCross.Platform.Converters;

namespace Families.Core.Converters
{
    public class MemberCountToStringConverter : MvxValueConverter<int, string>
    {
        private readonly Lazy<string> _singleForm;
        private readonly Lazy<string> _pluralForm;

        public MemberCountToStringConverter()
        {
            _pluralForm = new Lazy<string>(() => LocalizationHelper.GetLocalizedText(typeof(MemberCountToStringConverter), "MemberPlural"));
            _singleForm = new Lazy<string>(() => LocalizationHelper.GetLocalizedText(typeof(MemberCountToStringConverter), "MemberSingle"));
        }

        protected override string Convert(int value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only counts above one use the plural. For example, 3 gives "3 " plus the
            // MemberPlural text, while 1, 0 and negative counts take the MemberSingle text.
            if (value > 1)
            {
                return $"{value} {_pluralForm.Value}";
            }
            return $"{value} {_singleForm.Value}";
        }
    }
}
