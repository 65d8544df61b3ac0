// Stand-in for CarouselView.FormsPlugin: a view over a list of items, one shown at a time at
// Position: its content is the item there, made from ItemTemplate. Moving to a position (by the
// app or by a swipe the host's screen makes) raises PositionSelected, as the plug-in's renderer
// does once the carousel has scrolled there.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical,
    }

    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((CarouselViewControl)bindable).Show();
                ((CarouselViewControl)bindable).PositionSelected?.Invoke(bindable, new PositionSelectedEventArgs { NewValue = (int)newValue });
            });

        private IEnumerable itemsSource;
        private DataTemplate itemTemplate;

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public IEnumerable ItemsSource { get { return itemsSource; } set { itemsSource = value; Show(); } }
        public DataTemplate ItemTemplate { get { return itemTemplate; } set { itemTemplate = value; Show(); } }
        public CarouselViewOrientation Orientation { get; set; }

        /// <summary>Shows the item at Position, as the renderer draws it.</summary>
        private void Show()
        {
            var item = itemsSource?.Cast<object>().ElementAtOrDefault(Position);
            var view = item == null ? null : itemTemplate?.CreateContent() as View;
            if (view != null)
                view.BindingContext = item;
            Content = view;
        }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        public static void Init() { }
    }
}
