// Stand-in for FormsAppCompatActivity of Xamarin.Forms.Platform.Android: the activity that hosts a
// Xamarin.Forms application. Loading the application keeps it for the host's screen to show, and
// tells pages when they appear and disappear, as the Android platform's renderers do.
using System;
using System.ComponentModel;
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        private static Page shown;

        /// <summary>The layout of the action bar.</summary>
        public static int ToolbarResource { get; set; }

        /// <summary>The application the activity loaded, which the host's screen shows.</summary>
        public static Application LoadedApplication { get; private set; }

        protected void LoadApplication(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            LoadedApplication = application;
            application.PropertyChanged += OnApplicationPropertyChanged;
            application.ModalPushed += (sender, e) => { Watch(e.Modal); Show(); };
            application.ModalPopped += (sender, e) => Show();
            Watch(application.MainPage);
            Show();
        }

        private static void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                Watch(((Application)sender).MainPage);
                Show();
            }
        }

        private static void Watch(Page page)
        {
            var navigation = page as NavigationPage;
            if (navigation == null)
                return;
            navigation.Pushed += (sender, e) => Show();
            navigation.Popped += (sender, e) => Show();
            navigation.PoppedToRoot += (sender, e) => Show();
        }

        /// <summary>The page now on screen appears; the one before disappears.</summary>
        private static void Show()
        {
            var page = TopPage(LoadedApplication);
            if (page == shown)
                return;
            shown?.SendDisappearing();
            shown = page;
            page?.SendAppearing();
        }

        /// <summary>The page on screen: the top modal page, else the main page, down to its current page.</summary>
        internal static Page TopPage(Application application)
        {
            var page = application.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application.MainPage;
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }
    }
}
