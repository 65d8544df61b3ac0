// Stand-in for MR.Gestures: Xamarin.Forms elements that carry gesture events. No touch screen
// recognises gestures here; the host's screen raises them (TextScreen.Raise).
using System;
using Xamarin.Forms;

namespace MR.Gestures
{
    /// <summary>
    /// These event arguments carry no data in this stub, unlike MR.Gestures, whose gesture
    /// arguments also report the touch points and their position.
    /// </summary>
    public class BaseGestureEventArgs : EventArgs
    {
    }

    public class DownUpEventArgs : BaseGestureEventArgs
    {
    }

    public class TapEventArgs : BaseGestureEventArgs
    {
    }

    public class LongPressEventArgs : TapEventArgs
    {
    }

    public class PinchEventArgs : BaseGestureEventArgs
    {
        public PinchEventArgs(double deltaScale) { DeltaScale = deltaScale; }

        /// <summary>The change of scale since the previous event.</summary>
        public double DeltaScale { get; }
    }

    public class PanEventArgs : BaseGestureEventArgs
    {
        public PanEventArgs(Point deltaDistance) { DeltaDistance = deltaDistance; }

        /// <summary>The distance moved since the previous event.</summary>
        public Point DeltaDistance { get; }
    }

    public class ViewCell : Xamarin.Forms.ViewCell
    {
        public new event EventHandler<TapEventArgs> Tapped;
        public event EventHandler<TapEventArgs> Tapping;
        public event EventHandler<LongPressEventArgs> LongPressing;
    }

    public class Button : Xamarin.Forms.Button
    {
        public event EventHandler<DownUpEventArgs> Down;
        public event EventHandler<DownUpEventArgs> Up;
        public event EventHandler<TapEventArgs> Tapped;
        public event EventHandler<LongPressEventArgs> LongPressing;
    }

    public class Image : Xamarin.Forms.Image
    {
        public event EventHandler<DownUpEventArgs> Down;
        public event EventHandler<DownUpEventArgs> Up;
        public event EventHandler<TapEventArgs> Tapping;
        public event EventHandler<TapEventArgs> Tapped;
    }

    public class StackLayout : Xamarin.Forms.StackLayout
    {
        public event EventHandler<DownUpEventArgs> Up;
        public event EventHandler<TapEventArgs> Tapping;
        public event EventHandler<TapEventArgs> Tapped;
    }

    public class ContentView : Xamarin.Forms.ContentView
    {
        public event EventHandler<TapEventArgs> DoubleTapped;
        public event EventHandler<PinchEventArgs> Pinching;
        public event EventHandler<PinchEventArgs> Pinched;
        public event EventHandler<PanEventArgs> Panning;
    }

    public class Picker : Xamarin.Forms.Picker
    {
    }
}
