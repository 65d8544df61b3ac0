// Stand-in for Xam.Plugin.Media: the stand-in device has no camera, and its photo picker hands
// over the photo the host's screen or a test put in MediaImplementation.PhotoToPick (else the
// user cancelled, and null comes back).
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

        private static string pick;

        public bool IsCameraAvailable { get { return false; } }
        public bool IsTakePhotoSupported { get { return true; } }
        public bool IsPickPhotoSupported { get { return true; } }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default(CancellationToken))
        {
            var path = Interlocked.Exchange(ref pick, null);
            return Task.FromResult(path == null ? null : new MediaFile(path, () => File.OpenRead(path)));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken))
        {
            throw new NotSupportedException("The device has no camera");
        }
    }
}
