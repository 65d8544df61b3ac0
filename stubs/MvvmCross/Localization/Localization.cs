// Stand-in for MvvmCross 5's localization (MvvmCross.Localization): a language binder looks texts up
// through the IMvxTextProvider registered in the IoC container, under its namespace and type keys.
using System;
using MvvmCross.Platform;

namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
        string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs);
        bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name);
        bool TryGetText(out string textValue, string namespaceKey, string typeKey, string name, params object[] formatArgs);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;
        private IMvxTextProvider _textProvider;

        public MvxLanguageBinder(string namespaceName = null, string typeName = null)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        protected IMvxTextProvider TextProvider
        {
            get
            {
                if (_textProvider == null && !Mvx.TryResolve(out _textProvider))
                    throw new InvalidOperationException("Missing text provider: register an IMvxTextProvider first");
                return _textProvider;
            }
        }

        public string GetText(string entryKey)
        {
            return TextProvider.GetText(_namespaceName, _typeName, entryKey);
        }
    }
}
