// Stand-in for the renderer classes of Xamarin.Forms.Platform.Android: each renderer holds its
// Forms element and a stand-in native control. Nothing draws them: the host's screen shows the
// elements themselves.
using System;
using System.ComponentModel;
using Android.Content;
using AView = global::Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }

        /// <summary>Attaches the renderer to an element, as the platform does when it shows the element.</summary>
        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected abstract TNativeView CreateNativeControl();

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        /// <summary>The native control is made when the renderer gets its first element.</summary>
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(CreateNativeControl());
            base.OnElementChanged(e);
        }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context) { }

        protected override global::Android.Widget.Button CreateNativeControl() { return new global::Android.Widget.Button(Context); }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (Control != null && e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context) { }

        protected override FormsEditText CreateNativeControl() { return new FormsEditText(Context); }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }

        protected override FormsEditText CreateNativeControl() { return new FormsEditText(Context); }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }

        protected override global::Android.Widget.SearchView CreateNativeControl() { return new global::Android.Widget.SearchView(Context); }
    }

    public class TableViewModelRenderer : Java.Lang.Object
    {
        public TableViewModelRenderer(Context context, global::Android.Widget.ListView listView, TableView view) { }
    }

    public class TableViewRenderer : ViewRenderer<TableView, global::Android.Widget.ListView>
    {
        public TableViewRenderer(Context context) : base(context) { }

        protected override global::Android.Widget.ListView CreateNativeControl() { return new global::Android.Widget.ListView(Context); }

        protected virtual TableViewModelRenderer GetModelRenderer(global::Android.Widget.ListView listView, TableView view)
        {
            return new TableViewModelRenderer(Context, listView, view);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                GetModelRenderer(Control, e.NewElement);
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
