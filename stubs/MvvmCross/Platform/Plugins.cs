// Stand-in for MvvmCross 5's plug-in loading (MvvmCross.Platform.Plugins): a portable plug-in's loader
// asks the manager for its platform half, found as the type `<loader's namespace>.<platform>.Plugin`
// in the assembly `<loader's assembly>.<platform>`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform.Plugins
{
    public interface IMvxPlugin
    {
        void Load();
    }

    public interface IMvxPluginLoader
    {
        void EnsureLoaded();
    }

    public interface IMvxPluginManager
    {
        void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader;
    }

    public class MvxPluginManager : IMvxPluginManager
    {
        private readonly HashSet<Type> _loaded = new HashSet<Type>();

        /// <param name="platform">The platform halves' suffix, e.g. "Droid".</param>
        public MvxPluginManager(string platform)
        {
            Platform = platform;
        }

        public string Platform { get; }

        public void EnsurePlatformAdaptionLoaded<T>() where T : IMvxPluginLoader
        {
            lock (_loaded)
            {
                if (!_loaded.Add(typeof(T)))
                    return;
            }
            var typeName = $"{typeof(T).Namespace}.{Platform}.Plugin";
            var assemblyName = $"{typeof(T).Assembly.GetName().Name}.{Platform}";
            var pluginType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                ?? Assembly.Load(new AssemblyName(assemblyName)).GetType(typeName, true);
            ((IMvxPlugin)Activator.CreateInstance(pluginType)).Load();
        }
    }
}
