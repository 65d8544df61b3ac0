/*
 * Contract exposing a video player's playback status and duration, both readable and settable.
 */
using System;
using FormsVideoLibrary;

namespace FormsVideoLibrary
{
    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }

        TimeSpan Duration { get; set; }
    }
}
