/*
 * Looks up localized text for a key through an MvxLanguageBinder with an empty namespace and the
 * simple type name of the given object or type, creating a new binder on each call.
 */
using System;
using MvvmCross.Localization;

namespace Families.Droid.Helpers
{
    internal static class LocalizationHelper
    {
        public static string GetLocalizedText(object context, string key)
        {
            var text = new MvxLanguageBinder(string.Empty, context.GetType().Name).GetText(key);

            return text;
        }

        public static string GetLocalizedText(Type contextType, string key)
        {
            var text = new MvxLanguageBinder(string.Empty, contextType.Name).GetText(key);

            return text;
        }
    }
}
