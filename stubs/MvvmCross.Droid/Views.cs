// Stand-in for MvvmCross 5's Android views and setup (MvvmCross.Droid.Platform, MvvmCross.Droid.Views,
// MvvmCross.Droid.Support.*). The Android view presenter is the text presenter: every view model it is
// asked to show is shown there, since no activity or fragment is drawn here; an activity of the app's
// for the view model is started as well, for what goes through it, such as activity results, and a
// presented fragment's view is made, whose view pagers' pages are the screen's child screens. The setup
// registers the Android services (the app's context, the activity on top, activity results, value
// converters and target bindings, the plug-ins' Android halves) around the portable setup; the first
// activity created (the splash screen, which then starts the app) initializes it once. Activities and
// fragments hold a binding context with their view model (one the system started loads its own); a
// dialog fragment shown is its view model shown on the presenter, and closing either closes both.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Droid.Platform
{
    public abstract class MvxAndroidSetup : MvxSetup, IMvxAndroidGlobals
    {
        protected MvxAndroidSetup(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public Context ApplicationContext { get; }

        /// <summary>Initializes once: the setup is kept as the process's one.</summary>
        public override void Initialize()
        {
            base.Initialize();
            MvxAndroidSetupSingleton.Initialized(this);
        }

        protected override IMvxViewPresenter CreateViewPresenter()
        {
            return new MvvmCross.Droid.Views.MvxAndroidViewPresenter(AndroidViewAssemblies);
        }

        /// <summary>The assemblies holding the views: the app's Android one.</summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies { get { return new[] { GetType().Assembly }; } }

        /// <summary>Where value converters are found: the app's core and its Android assembly.</summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies
        {
            get { return new[] { Mvx.Resolve<IMvxApplication>().GetType().Assembly, GetType().Assembly }; }
        }

        protected override void InitializeFirstChance()
        {
            Mvx.RegisterSingleton<IMvxAndroidGlobals>(this);
            Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(MvxAndroidLifetimeMonitor.Instance);
            var results = new MvxIntentResultSink();
            Mvx.RegisterSingleton<IMvxIntentResultSink>(results);
            Mvx.RegisterSingleton<IMvxIntentResultSource>(results);
            LoadPlugins(Mvx.Resolve<IMvxPluginManager>());
            base.InitializeFirstChance();
        }

        protected override void InitializeLastChance()
        {
            var converters = new MvxValueConverterRegistry();
            converters.Fill(ValueConverterAssemblies);
            Mvx.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            var targets = new MvxTargetBindingFactoryRegistry();
            FillTargetFactories(targets);
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);
            base.InitializeLastChance();
        }

        /// <summary>Loads the plug-ins the app uses (their portable loaders find the Android halves).</summary>
        protected virtual void LoadPlugins(IMvxPluginManager pluginManager) { }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<ImageView>("Bitmap", view => new MvxImageViewBitmapTargetBinding(view));
        }
    }

    /// <summary>The process's one setup: the app's Setup class, made with the application's context and
    /// initialized on first need, unless the host initialized one already.</summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Gate = new object();
        private static MvxAndroidSetup _initialized;

        internal static void Initialized(MvxAndroidSetup setup)
        {
            lock (Gate) _initialized = setup;
        }

        /// <summary>Initializes the Setup found beside the given activity (a non-abstract MvxAndroidSetup).</summary>
        public static MvxAndroidSetup EnsureInitialized(Activity activity)
        {
            lock (Gate)
            {
                if (_initialized != null)
                    return _initialized;
                var type = activity.GetType().Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t))
                    ?? throw new InvalidOperationException("No Setup beside " + activity.GetType().FullName);
                var setup = (MvxAndroidSetup)Activator.CreateInstance(type, activity.ApplicationContext);
                setup.Initialize();
                return setup;
            }
        }
    }
}

namespace MvvmCross.Droid.Views
{
    /// <summary>The text presenter, showing the view models the Android views would show. A view model
    /// whose view is one of the app's activities (LoginView for LoginViewModel) starts it too, and
    /// closing the view model finishes it; closing one shown by a dialog fragment dismisses the fragment.
    /// One whose view is a fragment with MvxFragmentPresentation has that fragment made and its view
    /// created; the pages of its view pagers are offered as child screens.</summary>
    public class MvxAndroidViewPresenter : MvxTextPresenter, IMvxViewPresenter
    {
        private readonly Dictionary<IMvxViewModel, List<KeyValuePair<string, IMvxViewModel>>> _pages = new Dictionary<IMvxViewModel, List<KeyValuePair<string, IMvxViewModel>>>();

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(Console.Out)
        {
            AndroidViewAssemblies = androidViewAssemblies.ToList();
        }

        public IList<Assembly> AndroidViewAssemblies { get; }

        void IMvxViewPresenter.Show(IMvxViewModel viewModel)
        {
            var name = viewModel.GetType().Name;
            var views = AndroidViewAssemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract).ToList();
            var view = name.EndsWith("ViewModel") ? views
                .FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.Name == name.Substring(0, name.Length - "Model".Length)) : null;
            if (view != null)
                MvxActivityHelper.Launch(view, viewModel);
            var fragmentView = typeof(MvvmCross.Droid.Support.V4.MvxFragment<>).MakeGenericType(viewModel.GetType());
            var fragment = views.FirstOrDefault(t => fragmentView.IsAssignableFrom(t) && t.IsDefined(typeof(Attributes.MvxFragmentPresentationAttribute)));
            if (fragment != null)
                ShowFragment(fragment, viewModel);
            Show(viewModel);
        }

        /// <summary>Makes the fragment for the view model and its view, as the activity on top would.</summary>
        private void ShowFragment(Type fragmentType, IMvxViewModel viewModel)
        {
            var fragment = (MvvmCross.Droid.Support.V4.MvxFragment)Activator.CreateInstance(fragmentType, true);
            fragment.ViewModel = viewModel;
            var view = fragment.OnCreateView(LayoutInflater.From(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity), null, null);
            var pages = Views(view).OfType<Android.Support.V4.View.ViewPager>().Select(p => p.Adapter)
                .OfType<MvvmCross.Droid.Support.V4.MvxCachingFragmentStatePagerAdapter>().SelectMany(a => a.Pages).ToList();
            lock (_pages) _pages[viewModel] = pages;
        }

        /// <summary>The view and the views it holds, all the way down.</summary>
        private static IEnumerable<View> Views(View view)
        {
            var group = view as ViewGroup;
            return new[] { view }.Concat(Enumerable.Range(0, group?.ChildCount ?? 0).Select(i => group.GetChildAt(i)).SelectMany(Views));
        }

        protected override List<KeyValuePair<string, IMvxViewModel>> Children(IMvxViewModel viewModel)
        {
            List<KeyValuePair<string, IMvxViewModel>> pages;
            lock (_pages) _pages.TryGetValue(viewModel, out pages);
            return base.Children(viewModel).Concat(pages ?? new List<KeyValuePair<string, IMvxViewModel>>()).ToList();
        }

        void IMvxViewPresenter.Close(IMvxViewModel viewModel)
        {
            lock (_pages) _pages.Remove(viewModel);
            MvxActivityHelper.Finish(viewModel);
            if (!MvvmCross.Droid.Support.V4.MvxDialogFragment.Dismiss(viewModel))
                Close(viewModel);
        }
    }

    /// <summary>What each Mvx activity does beside its own work: it takes the view model it was started for,
    /// follows the life cycle for the activity on top and hands activity results to those that wait for them.</summary>
    internal static class MvxActivityHelper
    {
        private const string ViewModelExtra = "MvxViewModel";
        private static readonly Dictionary<string, IMvxViewModel> Starting = new Dictionary<string, IMvxViewModel>();
        private static readonly Dictionary<IMvxViewModel, Activity> Shown = new Dictionary<IMvxViewModel, Activity>();

        internal static void Launch(Type activityType, IMvxViewModel viewModel)
        {
            var key = Guid.NewGuid().ToString("N");
            lock (Starting) Starting[key] = viewModel;
            var intent = new Intent(Application.Context, activityType);
            intent.PutExtra(ViewModelExtra, key);
            Application.Context.StartActivity(intent);
        }

        internal static void Finish(IMvxViewModel viewModel)
        {
            Activity activity;
            lock (Shown)
            {
                if (!Shown.TryGetValue(viewModel, out activity))
                    return;
                Shown.Remove(viewModel);
            }
            activity.Finish();
        }

        /// <summary>An activity the system started (no view model shown for it) loads the view model of its
        /// type, MvxAppCompatActivity&lt;TViewModel&gt;; one without has none.</summary>
        internal static IMvxViewModel Load(Activity activity)
        {
            for (var type = activity.GetType(); type != null; type = type.BaseType)
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity<>))
                    return Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest(type.GetGenericArguments()[0]), null);
            return null;
        }

        /// <summary>The view model the activity was started for, if any.</summary>
        internal static IMvxViewModel Created(Activity activity)
        {
            MvxAndroidLifetimeMonitor.Instance.OnCreateOrResume(activity);
            var key = activity.Intent?.GetStringExtra(ViewModelExtra);
            IMvxViewModel viewModel;
            lock (Starting)
            {
                if (key == null || !Starting.TryGetValue(key, out viewModel))
                    return null;
                Starting.Remove(key);
            }
            lock (Shown) Shown[viewModel] = activity;
            return viewModel;
        }

        internal static void Resumed(Activity activity) { MvxAndroidLifetimeMonitor.Instance.OnCreateOrResume(activity); }

        internal static void Destroyed(Activity activity) { MvxAndroidLifetimeMonitor.Instance.OnDestroy(activity); }

        internal static void Result(int requestCode, Result resultCode, Intent data)
        {
            IMvxIntentResultSink sink;
            if (Mvx.TryResolve(out sink))
                sink.OnResult(new MvxIntentResultEventArgs(requestCode, resultCode, data));
        }
    }

    /// <summary>An activity with a view model. Here it rests on the AppCompat activity, as the app's
    /// AppCompat ones need and the others do not mind.</summary>
    public class MvxActivity : Android.Support.V7.App.AppCompatActivity, IMvxAndroidBindingContextOwner
    {
        private IMvxViewModel _viewModel;

        public MvxActivity() { BindingContext = new MvxAndroidBindingContext(this, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(this))); }

        public IMvxBindingContext BindingContext { get; set; }

        public IMvxViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                BindingContext.DataContext = value;
                OnViewModelSet();
            }
        }

        protected virtual void OnViewModelSet() { }

        /// <summary>Initializes the setup first, once per process.</summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            MvxAndroidSetupSingleton.EnsureInitialized(this);
            base.OnCreate(savedInstanceState);
            var viewModel = MvxActivityHelper.Created(this) ?? MvxActivityHelper.Load(this);
            if (viewModel != null)
                ViewModel = viewModel;
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxActivityHelper.Resumed(this);
        }

        protected override void OnDestroy()
        {
            MvxActivityHelper.Destroyed(this);
            base.OnDestroy();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            MvxActivityHelper.Result(requestCode, resultCode, data);
        }
    }
}

namespace MvvmCross.Droid.Views.Attributes
{
    /// <summary>Where a fragment would be shown: in the view of the host view model's activity. The
    /// presenter makes a fragment that has it when its view model is shown; nothing is drawn, so where
    /// it would go is not read.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null, int fragmentContentId = global::Android.Resource.Id.Content)
        {
        }
    }
}

namespace MvvmCross.Droid.Support.V4
{
    public interface IMvxFragmentView : IMvxAndroidBindingContextOwner
    {
        IMvxViewModel ViewModel { get; set; }
    }

    public static class MvxFragmentExtensions
    {
        /// <summary>Gives the fragment a binding context over its view model when it has none.</summary>
        public static void EnsureBindingContextIsSet(this IMvxFragmentView fragment, LayoutInflater inflater)
        {
            if (fragment.BindingContext == null)
                fragment.BindingContext = new MvxAndroidBindingContext(inflater.Context, new MvxSimpleLayoutInflaterHolder(inflater), fragment.ViewModel);
        }
    }

    public class MvxFragment : Android.Support.V4.App.Fragment, IMvxFragmentView
    {
        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>Set before the view is made: EnsureBindingContextIsSet binds to it.</summary>
        public IMvxViewModel ViewModel { get; set; }
    }

    public class MvxFragment<TViewModel> : MvxFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get { return (TViewModel)base.ViewModel; } set { base.ViewModel = value; } }
    }

    /// <summary>Shown, its view model is shown on the presenter; dismissed, it is closed there.</summary>
    public class MvxDialogFragment : Android.Support.V4.App.DialogFragment, IMvxFragmentView
    {
        private static readonly Dictionary<IMvxViewModel, MvxDialogFragment> Shown = new Dictionary<IMvxViewModel, MvxDialogFragment>();

        public IMvxBindingContext BindingContext { get; set; }

        /// <summary>Set before the view is made: EnsureBindingContextIsSet binds to it.</summary>
        public IMvxViewModel ViewModel { get; set; }

        public override void Show(Android.Support.V4.App.FragmentManager manager, string tag)
        {
            base.Show(manager, tag);
            if (ViewModel == null)
                return;
            lock (Shown) Shown[ViewModel] = this;
            Mvx.Resolve<IMvxViewPresenter>().Show(ViewModel);
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            var viewModel = ViewModel;
            bool shown;
            lock (Shown) shown = viewModel != null && Shown.Remove(viewModel);
            if (shown)
                Mvx.Resolve<IMvxViewPresenter>().Close(viewModel);
        }

        /// <summary>Dismisses the fragment showing the view model; false when none shows it.</summary>
        internal static bool Dismiss(IMvxViewModel viewModel)
        {
            MvxDialogFragment fragment;
            lock (Shown)
            {
                if (!Shown.TryGetValue(viewModel, out fragment))
                    return false;
            }
            fragment.Dismiss();
            return true;
        }
    }

    public class MvxDialogFragment<TViewModel> : MvxDialogFragment where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get { return (TViewModel)base.ViewModel; } set { base.ViewModel = value; } }
    }

    /// <summary>A page of a view pager: its title, and the fragment (not made here) and view model type.</summary>
    public class MvxViewPagerFragmentInfo
    {
        public MvxViewPagerFragmentInfo(string title, Type fragmentType, Type viewModelType)
        {
            Title = title;
            ViewModelType = viewModelType;
        }

        public string Title { get; }
        public Type ViewModelType { get; }
    }

    /// <summary>The pages of a view pager, titled; each page's view model is loaded by its type through the
    /// view model loader, at once since nothing is drawn; no page's fragment is made.</summary>
    public class MvxCachingFragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        public MvxCachingFragmentStatePagerAdapter(Context context, Android.Support.V4.App.FragmentManager fragmentManager, IEnumerable<MvxViewPagerFragmentInfo> fragments)
        {
            Fragments = fragments.ToList();
            var loader = Mvx.Resolve<IMvxViewModelLoader>();
            Pages = Fragments.Select(f => new KeyValuePair<string, IMvxViewModel>(f.Title ?? f.ViewModelType.Name,
                loader.LoadViewModel(new MvxViewModelRequest(f.ViewModelType), null))).ToList();
        }

        public IList<MvxViewPagerFragmentInfo> Fragments { get; }

        /// <summary>Each page's view model, under the page's title (else its type's name).</summary>
        public IList<KeyValuePair<string, IMvxViewModel>> Pages { get; }

        public override int Count { get { return Fragments.Count; } }

        public override string GetPageTitle(int position) { return Fragments[position].Title; }
    }
}

namespace MvvmCross.Droid.Support.V7.AppCompat
{
    /// <summary>The AppCompat activity: here every Mvx activity rests on AppCompat, so it is MvxActivity.</summary>
    public class MvxAppCompatActivity : MvvmCross.Droid.Views.MvxActivity
    {
    }

    public class MvxAppCompatActivity<TViewModel> : MvxAppCompatActivity where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get { return (TViewModel)base.ViewModel; } set { base.ViewModel = value; } }
    }

    /// <summary>The launcher: created, it initializes the setup (once per process, as every Mvx activity
    /// does); resumed, it starts the app with the hint GetAppStartHint gives.</summary>
    public class MvxSplashScreenAppCompatActivity : MvxAppCompatActivity
    {
        private bool _started;

        protected override void OnResume()
        {
            base.OnResume();
            if (_started)
                return;
            _started = true;
            TriggerFirstNavigate();
        }

        protected virtual void TriggerFirstNavigate() { Mvx.Resolve<IMvxAppStart>().Start(GetAppStartHint()); }

        protected virtual object GetAppStartHint(object hint = null) { return hint; }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }

    /// <summary>One layout for every item; its id is the view type.</summary>
    public class MvxDefaultTemplateSelector : IMvxTemplateSelector
    {
        public MvxDefaultTemplateSelector(int itemTemplateId) { ItemTemplateId = itemTemplateId; }

        public int ItemTemplateId { get; }

        public int GetItemViewType(object forItemObject) { return ItemTemplateId; }

        public int GetItemLayoutId(int fromViewType) { return ItemTemplateId; }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
    using RecyclerView = Android.Support.V7.Widget.RecyclerView;

    public interface IMvxRecyclerViewHolder
    {
        object DataContext { get; set; }
        void OnViewRecycled();
    }

    /// <summary>An item's view, bound to the item; a tap on it runs Click with the item.</summary>
    public class MvxRecyclerViewHolder : RecyclerView.ViewHolder, IMvxRecyclerViewHolder, IMvxAndroidBindingContextOwner
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context;
            itemView.Click += (sender, args) =>
            {
                if (Click?.CanExecute(DataContext) == true)
                    Click.Execute(DataContext);
            };
        }

        public IMvxBindingContext BindingContext { get; set; }

        public ICommand Click { get; set; }
        public ICommand LongClick { get; set; }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public virtual void OnViewRecycled() { DataContext = null; }
    }

    /// <summary>Items from ItemsSource (followed as it changes), each in the layout its template selector
    /// picks, bound to the item.</summary>
    public class MvxRecyclerAdapter : RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;

        public MvxRecyclerAdapter() : this(MvxAndroidBindingContext.Current) { }

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext) { BindingContext = bindingContext; }

        public MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public IMvxAndroidBindingContext BindingContext { get; }

        public ICommand ItemClick { get; set; }
        public ICommand ItemLongClick { get; set; }

        public virtual IMvxTemplateSelector ItemTemplateSelector { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                    old.CollectionChanged -= OnItemsSourceCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged observable)
                    observable.CollectionChanged += OnItemsSourceCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount { get { return _itemsSource.Count(); } }

        public virtual object GetItem(int viewPosition) { return _itemsSource.ElementAt(viewPosition); }

        public override int GetItemViewType(int position) { return ItemTemplateSelector.GetItemViewType(GetItem(position)); }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            return new MvxRecyclerViewHolder(InflateViewForHolder(parent, viewType, itemBindingContext), itemBindingContext)
            {
                Click = ItemClick,
                LongClick = ItemLongClick
            };
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            return bindingContext.BindingInflate(ItemTemplateSelector.GetItemLayoutId(viewType), parent, false);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((IMvxRecyclerViewHolder)holder).DataContext = GetItem(position);
        }

        public override void OnViewRecycled(Java.Lang.Object holder) { ((IMvxRecyclerViewHolder)holder).OnViewRecycled(); }

        public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e) { NotifyDataSetChanged(); }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { NotifyDataSetChanged(e); }
    }
}

namespace MvvmCross.Droid.Support.Design
{
    /// <summary>A bottom sheet: shown, its view model is shown on the presenter.</summary>
    public class MvxBottomSheetDialogFragment : MvvmCross.Droid.Support.V4.MvxDialogFragment
    {
    }
}
