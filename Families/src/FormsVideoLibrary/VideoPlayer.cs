using System;
using Xamarin.Forms;

namespace FormsVideoLibrary
{
    /// <summary>
    /// Where a video comes from.
    /// </summary>
    public abstract class VideoSource
    {
    }

    /// <summary>
    /// A video in a file, given as a file URI.
    /// </summary>
    public class FileVideoSource : VideoSource
    {
        public string File { get; set; }
    }

    /// <summary>
    /// Shows a video, with play and pause controls when AreTransportControlsEnabled is set. The
    /// platform reports Status and Duration back through IVideoPlayerController.
    /// </summary>
    public class VideoPlayer : View, IVideoPlayerController
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null);

        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);

        public VideoSource Source
        {
            get { return (VideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool AreTransportControlsEnabled
        {
            get { return (bool)GetValue(AreTransportControlsEnabledProperty); }
            set { SetValue(AreTransportControlsEnabledProperty, value); }
        }

        public VideoStatus Status { get; set; }

        public TimeSpan Duration { get; set; }
    }
}
