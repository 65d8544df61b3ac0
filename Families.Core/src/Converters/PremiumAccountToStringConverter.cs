/*
 * Names a premium plan for display. A null account shows the localized "Free" text, FourK and
 * Unlimited show their own localized texts, and any other type gives an empty string.
 */
using System;
using Families.Core.Models;
using MvvmCross.Platform.Converters;
using Families.Core.Helpers;

namespace Families.Core.Converters
{
	public class PremiumAccountToStringConverter : MvxValueConverter<PremiumAccount, string>
	{
		protected override string Convert(PremiumAccount value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
				// Texts are looked up under the PremiumAccountType context, not under this
				// converter's name.
				return LocalizationHelper.GetLocalizedText(typeof(PremiumAccountType), "Free");
			}

			switch (value.Type)
			{
				case PremiumAccountType.FourK:
					return LocalizationHelper.GetLocalizedText(typeof(PremiumAccountType), "FourK");
				case PremiumAccountType.Unlimited:
					return LocalizationHelper.GetLocalizedText(typeof(PremiumAccountType), "Unlimited");
				default:
					return string.Empty;
			}
		}
	}
}
