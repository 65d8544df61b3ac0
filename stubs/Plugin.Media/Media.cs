// Stand-in for Xam.Plugin.Media: the stand-in device's camera takes the photo the host's screen or a
// test put in MediaImplementation.PhotoToTake, and its photo picker hands over the one put in
// MediaImplementation.PhotoToPick (each once; else the user cancelled, and null comes back). With no
// photo to take, there is no camera.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
    }

    public enum CameraDevice
    {
        Rear,
        Front,
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public bool SaveToAlbum { get; set; }
        public string Directory { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        private readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() { return streamGetter(); }

        public void Dispose() { }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<bool> Initialize();
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default(CancellationToken));
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken));
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        /// <summary>The file the next photo pick hands over; taken once.</summary>
        public static string PhotoToPick { get { return pick; } set { pick = value; } }

        /// <summary>The file the camera takes as the next photo; taken once.</summary>
        public static string PhotoToTake { get { return take; } set { take = value; } }

        private static string pick, take;

        public bool IsCameraAvailable { get { return take != null; } }
        public bool IsTakePhotoSupported { get { return true; } }
        public bool IsPickPhotoSupported { get { return true; } }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default(CancellationToken))
        {
            return HandOver(ref pick);
        }

        public Task<bool> Initialize() { return Task.FromResult(true); }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken))
        {
            return HandOver(ref take);
        }

        private static Task<MediaFile> HandOver(ref string photo)
        {
            var path = Interlocked.Exchange(ref photo, null);
            return Task.FromResult(path == null ? null : new MediaFile(path, () => File.OpenRead(path)));
        }
    }
}
