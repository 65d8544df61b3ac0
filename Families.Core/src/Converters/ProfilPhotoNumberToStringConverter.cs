using System;
using System.Globalization;
using Families.Core.Helpers;
using Families.Core.Models;
using Families.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Converters;

namespace Families.Core.Converters
{
    /// <summary>
    /// Class Profil Photo Number to string converter.
    /// </summary>
    public class ProfilPhotoNumberToStringConverter : MvxValueConverter<Profil, string>
    {
        /// <summary>
        /// Convert the specified value, targetType, parameter and culture.
        /// </summary>
        /// <returns>The convert.</returns>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        protected override string Convert(Profil value, Type targetType, object parameter, CultureInfo culture)
        {
            // Output reads "files/max label", e.g. 12 of 50 gives "12/50 Photos" with the label
            // localized under the HomeViewModel key "Photos"; value is dereferenced directly, so a
            // null Profil throws.
            return string.Format("{0}/{1} {2}", value.NumberOfFiles, value.MaxFiles, LocalizationHelper.GetLocalizedText(typeof(HomeViewModel), "Photos"));
        }
    }
}
