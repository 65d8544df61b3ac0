// Stand-in for MvvmCross 5's application and app start (MvvmCross.Core.ViewModels): the app registers its
// services and the start that opens its first view model; a platform's setup initializes the app and its
// launcher calls the start.
using System;
using System.Collections.Generic;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxAppStart
    {
        /// <summary>Opens the first view model; <paramref name="hint"/> is what the platform was started with.</summary>
        void Start(object hint = null);
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        /// <summary>The classes of the app's own assembly that can be built.</summary>
        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton(appStart);
        }
    }
}
