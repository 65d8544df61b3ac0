// Stand-in for the renderer classes of Xamarin.Forms.Platform.Android: Forms.Init registers the app's
// renderers, but nothing is drawn here, so none is made for an element and none gets an element or a
// native control: the host's screen shows the elements themselves.
using System;
using System.ComponentModel;
using Android.Content;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context) { }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }
    }

    public class TableViewModelRenderer : Java.Lang.Object
    {
        /// <summary>
        /// Its arguments are ignored and it adapts no rows, unlike Xamarin.Forms, where it is the
        /// list view's adapter over the table's sections and cells.
        /// </summary>
        public TableViewModelRenderer(Context context, global::Android.Widget.ListView listView, TableView view) { }
    }

    public class TableViewRenderer : ViewRenderer<TableView, global::Android.Widget.ListView>
    {
        public TableViewRenderer(Context context) : base(context) { }

        protected virtual TableViewModelRenderer GetModelRenderer(global::Android.Widget.ListView listView, TableView view)
        {
            return new TableViewModelRenderer(Context, listView, view);
        }
    }

    /// <summary>A native view placed among Forms views.</summary>
    public class NativeViewWrapper : View
    {
        public NativeViewWrapper(AView nativeView) { NativeView = nativeView; }

        public AView NativeView { get; }
    }

    public static class LayoutExtensions
    {
        public static View ToView(this AView view) { return new NativeViewWrapper(view); }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault)
                return new global::Android.Graphics.Color(unchecked((int)0xff000000));
            return new global::Android.Graphics.Color((int)(self.A * 255) << 24 | (int)(self.R * 255) << 16 | (int)(self.G * 255) << 8 | (int)(self.B * 255));
        }
    }

    /// <summary>
    /// It declares no members here, unlike Xamarin.Forms, where a handler loads a bitmap from an
    /// image source asynchronously.
    /// </summary>
    public interface IImageSourceHandler
    {
    }

    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
    }

    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
    }

    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
    }
}
