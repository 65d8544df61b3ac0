// Stand-in for Xam.Plugin.Media: the photo picker hands over the photo a test put in
// MediaImplementation.PhotoToPick, else the file ANDROID_PHOTO names; the camera, which the device
// has only when a photo for it is set, hands over PhotoToTake, else the file ANDROID_CAMERA_PHOTO
// names. With none, the user cancelled, and null comes back.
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

        /// <summary>The file the next photo taken hands over; taken once.</summary>
        public static string PhotoToTake { get { return take; } set { take = value; } }

        private static string pick;
        private static string take;

        public bool IsCameraAvailable { get { return take != null || System.Environment.GetEnvironmentVariable("ANDROID_CAMERA_PHOTO") != null; } }
        public bool IsTakePhotoSupported { get { return true; } }
        public bool IsPickPhotoSupported { get { return true; } }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default(CancellationToken))
        {
            return Task.FromResult(HandOver(ref pick, "ANDROID_PHOTO"));
        }

        public Task<bool> Initialize() { return Task.FromResult(true); }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default(CancellationToken))
        {
            return Task.FromResult(HandOver(ref take, "ANDROID_CAMERA_PHOTO"));
        }

        private static MediaFile HandOver(ref string photo, string variable)
        {
            var path = Interlocked.Exchange(ref photo, null) ?? System.Environment.GetEnvironmentVariable(variable);
            return path == null ? null : new MediaFile(path, () => File.OpenRead(path));
        }
    }
}
