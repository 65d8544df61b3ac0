/*
 * Gets localized text by key from the MvvmCross language binder, using the context type's simple
 * name as the text type. The object overload passes the object's runtime type.
 */
using System;
using MvvmCross.Localization;

namespace Families.Core.Helpers
{
	internal static class LocalizationHelper
    {
        public static string GetLocalizedText(this object context, string key)
        {
            return GetLocalizedText(context.GetType(), key);
        }

        public static string GetLocalizedText(Type contextType, string key)
        {
            return new MvxLanguageBinder("", contextType.Name).GetText(key);
        }
    }
}
