// Stand-in for the view side of Mono.Android that the photo app's layer uses: layout inflation (the
// app's layouts are read from Resources/layout/NAME.xml beside its assembly, NAME found by the ids of
// its Resource.Layout class; each element becomes the view class it names and takes its android:id
// from Resource.Id), view ids and lookups, click handlers, visibility, animations, menu items, window
// features, image views and date pickers. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
    }

    public partial class Window
    {
        public WindowFeatures Features { get; private set; }

        /// <summary>
        /// Always adds the feature and gives true, unlike Android, which throws once content has
        /// been added and gives false for a feature it does not support.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId)
        {
            Features |= featureId;
            return true;
        }
    }

    public partial class View
    {
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context) { }

        public event EventHandler Click;

        /// <summary>
        /// A view without android:id keeps 0 here, where Android gives View.NoId (-1), so
        /// FindViewById(0) can find such a view in this stub.
        /// </summary>
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }

        /// <summary>The view with this id: this one or one inside it.</summary>
        public virtual View FindViewById(int id) { return Id == id ? this : null; }

        public T FindViewById<T>(int id) where T : View { return FindViewById(id) as T; }

        /// <summary>Nothing is drawn, so an animation changes nothing.</summary>
        public void StartAnimation(Animation animation) { }
    }

    public partial class ViewGroup
    {
        public ViewGroup(Context context, IAttributeSet attrs) : this(context) { }

        public int ChildCount { get { return children.Count; } }

        public override View FindViewById(int id)
        {
            return base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();

        protected LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

        public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        /// <summary>The layout's views; with attachToRoot they are added to root, which is handed back.</summary>
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = AppResources.Name("Layout", resource) ?? throw new Android.Content.Res.Resources.NotFoundException("Layout resource ID #0x" + resource.ToString("x"));
            var file = Path.Combine(AppResources.Folder, "layout", name + ".xml");
            var view = Create(XDocument.Load(file).Root);
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        /// <summary>Made for each element; a binding inflater looks at its attributes here.</summary>
        protected virtual View OnCreateView(View view, XElement element) { return view; }

        private View Create(XElement element)
        {
            var type = ViewType(element.Name.LocalName);
            var constructor = type.GetConstructor(new[] { typeof(Context) });
            // Prefers a (Context) constructor and otherwise passes null attributes, unlike
            // Android's inflater, which calls the (Context, IAttributeSet) constructor with the
            // element's attributes.
            var view = (View)(constructor != null ? constructor.Invoke(new object[] { Context })
                : Activator.CreateInstance(type, Context, null));
            var id = (string)element.Attribute(XName.Get("id", "http://schemas.android.com/apk/res/android"));
            if (id != null)
                view.Id = AppResources.Id(id);
            view = OnCreateView(view, element);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            return view;
        }

        /// <summary>"TextView" is Android.Widget.TextView; "android.support.v7.widget.Toolbar" is
        /// Android.Support.V7.Widget.Toolbar; an app's own view is named in full the same way.</summary>
        private static Type ViewType(string name)
        {
            lock (viewTypes)
            {
                Type type;
                if (viewTypes.TryGetValue(name, out type))
                    return type;
                var parts = name.Split('.');
                // A bare name is tried only in Android.Widget and Android.Views; Android also
                // tries android.webkit and android.app and treats include and merge elements
                // specially, which here end in "No view class".
                var fullNames = parts.Length == 1 ? new[] { "Android.Widget." + name, "Android.Views." + name }
                    : new[] { string.Join(".", parts.Take(parts.Length - 1).Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)).Concat(parts.Skip(parts.Length - 1))) };
                type = fullNames.SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n))).FirstOrDefault(t => t != null)
                    ?? throw new InvalidOperationException("No view class " + name);
                return viewTypes[name] = type;
            }
        }
    }

    /// <summary>The app's resource names and ids, as its generated Resource class holds them.</summary>
    internal static class AppResources
    {
        private static readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();

        private static Assembly App { get { return Application.AppAssembly ?? Assembly.GetEntryAssembly(); } }

        /// <summary>The app's Resources folder, beside its assembly.</summary>
        internal static string Folder { get { return Path.Combine(Path.GetDirectoryName(App.Location), "Resources"); } }

        internal static string Name(string kind, int id) { return Ids(kind).FirstOrDefault(e => e.Value == id).Key; }

        /// <summary>The id that "@+id/name", "@id/name" or "@android:id/name" stands for.</summary>
        internal static int Id(string reference)
        {
            var name = reference.Substring(reference.IndexOf('/') + 1);
            if (reference.StartsWith("@android:"))
                return (int)typeof(Android.Resource.Id).GetField(char.ToUpperInvariant(name[0]) + name.Substring(1)).GetRawConstantValue();
            int id;
            return Ids("Id").TryGetValue(name, out id) ? id : throw new InvalidOperationException("No id " + name + " in the app's Resource.Id");
        }

        internal static Dictionary<string, int> Ids(string kind)
        {
            lock (ids)
            {
                Dictionary<string, int> found;
                if (ids.TryGetValue(kind, out found))
                    return found;
                found = new Dictionary<string, int>();
                foreach (var type in App.GetTypes().Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource"))
                    foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        found[field.Name] = field.IsLiteral ? (int)field.GetRawConstantValue() : (int)field.GetValue(null);
                return ids[kind] = found;
            }
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
    }

    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha) { }
    }
}

namespace Android.Widget
{
    public partial class LinearLayout
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context) { }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) { Drawable = drawable; }

        public void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(bm); }

        public void SetImageResource(int resId) { Drawable = new ResourceDrawable(resId); }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }

        /// <summary>
        /// Year, Month and DayOfMonth stay 0 until UpdateDate, whereas an Android DatePicker starts
        /// at today's date.
        /// </summary>
        public int Year { get; private set; }

        /// <summary>Zero-based: January is 0.</summary>
        public int Month { get; private set; }

        public int DayOfMonth { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }
}
