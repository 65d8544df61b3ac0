// Stand-in for CarouselView.FormsPlugin: a view over a list of items, one shown at a time at
// Position. Moving to a position (by the app or by a swipe the host's screen makes) raises
// PositionSelected, as the plug-in's renderer does once the carousel has scrolled there.
using System;
using System.Collections;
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

    public class CarouselViewControl : View
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0,
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).PositionSelected?.Invoke(bindable, new PositionSelectedEventArgs { NewValue = (int)newValue }));

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public int Position
        {
            get { return (int)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public CarouselViewOrientation Orientation { get; set; }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        public static void Init() { }
    }
}
