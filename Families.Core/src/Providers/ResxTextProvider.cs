/*
 * MvvmCross text provider that looks up localized strings in a ResourceManager by a key built from
 * namespace, type and name. The culture is taken from CurrentUICulture at construction and used
 * for every lookup unless CurrentLanguage is replaced. The format and Try variants all go through
 * the three-part GetText.
 */
using System;
using System.Globalization;
using System.Resources;
using MvvmCross.Localization;

namespace Families.Core.Providers
{
    public class ResxTextProvider : IMvxTextProvider
    {
        private readonly ResourceManager _resourceManager;

        public ResxTextProvider(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
            CurrentLanguage = CultureInfo.CurrentUICulture;
        }

        public CultureInfo CurrentLanguage { get; set; }

        public string GetText(string namespaceKey, string typeKey, string name)
        {
            // Parts are joined with underscores and empty parts are skipped: namespace Ns, type
            // Home and name Title give Ns_Home_Title, and with no type they give Ns_Title.
            var key = name;
            if (!string.IsNullOrEmpty(typeKey))
                key = $"{typeKey}_{key}";
            if (!string.IsNullOrEmpty(namespaceKey))
                key = $"{namespaceKey}_{key}";

            return _resourceManager.GetString(key, CurrentLanguage);
        }

        public string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs)
        {
            string text = GetText(namespaceKey, typeKey, name);

            // A missing key gives null from GetString, which is returned as it is rather than
            // formatted.
            if (string.IsNullOrEmpty(text))
                return text;

            return string.Format(text, formatArgs);
        }

        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name)
        {
            try
            {
                var result = GetText(namespaceKey, typeKey, name);
                textValue = result;
                // Null means not found; an empty string still counts as found. Any exception
                // returns false with an empty string.
                return result != null;
            }
            catch (Exception)
            {
                textValue = string.Empty;
                return false;
            }
        }

        public bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name, params object[] formatArgs)
        {
            try
            {
                var result = GetText(namespaceKey, typeKey, name, formatArgs);
                textValue = result;
                return result != null;
            }
            catch (Exception)
            {
                // A FormatException from arguments that don't match the placeholders ends up here
                // as false.
                textValue = string.Empty;
                return false;
            }
        }
    }
}
