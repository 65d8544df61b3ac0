// The platform services the Android layer gives the photo app (issue 8 brings the real ones), as the
// smallest doubles that let the core's jobs run in a test: storage in memory, dialogs and bottom sheets
// shown on the text presenter, a library of one photo, uploads straight to the services, a scanner
// that reads the code it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Families.Core.Events;
using Families.Core.Models;
using Families.Core.Services;
using Families.Core.Services.Dialog;
using Families.Core.Services.Storage;
using Families.Core.ViewModels;
using Families.Plugins.BarCodeScanner.Contract;
using Families.Plugins.BarCodeScanner.Models;
using Families.Plugins.PictureChooser.Contracts;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Splat;

namespace FamiliesPhotos.Tests
{
    public class Storage : IStorageService
    {
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        public Task<T> LoadObjectFromStoreAsync<T>(string key) =>
            Task.FromResult(Values.TryGetValue(key, out var json) ? JsonConvert.DeserializeObject<T>(json) : default(T));

        public Task StoreObjectIntoStoreAsync<T>(string keyName, T objectToStore)
        {
            Values[keyName] = JsonConvert.SerializeObject(objectToStore);
            return Task.CompletedTask;
        }

        public Task RemoveObjectFromStoreAsync(string keyToRemove)
        {
            Values.Remove(keyToRemove);
            return Task.CompletedTask;
        }
    }

    public class Dialogs : IDialogService
    {
        private readonly IMvxViewPresenter _screen;

        public Dialogs(IMvxViewPresenter screen) => _screen = screen;

        public Task ShowAlertAsync(string message) => Task.CompletedTask;

        public Task ShowCustomDialogAsync<T, TI>(TI payload, CancellationToken? cancelToken = null)
            where T : AbstractDialogViewModelbase<TI> where TI : DialogPayload
        {
            var closed = new TaskCompletionSource<object>();
            var dialog = Mvx.IocConstruct<T>();
            dialog.Item = payload;
            dialog.CloseDialog = result =>
            {
                payload.Result = result;
                _screen.Close(dialog);
                closed.TrySetResult(null);
            };
            _screen.Show(new MvxViewModelInstanceRequest(dialog));
            return closed.Task;
        }

        public Task<IDismissDialog> ShowBottomDialog<T>(IDictionary<string, string> parameters = null) where T : MvxViewModel
        {
            var sheet = Mvx.IocConstruct<T>();
            sheet.Init(new MvxBundle(parameters));
            _screen.Show(new MvxViewModelInstanceRequest(sheet));
            return Task.FromResult<IDismissDialog>(null);
        }
    }

    /// <summary>The device's library: one photo, whose bytes are these.</summary>
    public class Pictures : IPictureService, IMvxPictureChooser
    {
        public static readonly byte[] Bytes = { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 };
        private static readonly LocalPictureInfo Photo = new LocalPictureInfo("1", "/sdcard/DCIM/photo.jpg");

        public event EventHandler<SelectedPicturesEventArgs> PicturesSelected;

        public Task<PaginationResult<LocalPictureInfo>> GetPicturesFromLibraryAsync(int pageIndex, int pageSize) =>
            Task.FromResult(new PaginationResult<LocalPictureInfo>(new[] { Photo }, true));

        public Task<PictureInfo> GetPictureInfoFromLocalAsync(LocalPictureInfo localPictureInfo) =>
            Task.FromResult(new PictureInfo(new MemoryStream(Bytes), Path.GetFileName(localPictureInfo.FilePath)));

        public async Task<IEnumerable<PictureInfo>> GetPicturesInfoFromLocalAsync(IEnumerable<LocalPictureInfo> localPicturesInfos) =>
            await Task.WhenAll(localPicturesInfos.Select(GetPictureInfoFromLocalAsync));

        public Task SavePictureToLibrary(Picture picture) => Task.CompletedTask;

        public void SelectPictures() => PicturesSelected?.Invoke(this, new SelectedPicturesEventArgs(new List<LocalPictureInfo> { Photo }));

        /// <summary>The camera takes the library's photo.</summary>
        public void TakePicture() => SelectPictures();
    }

    /// <summary>Uploads each picture through the container's service, one job per container.</summary>
    public class Uploads : IUploadBackgroundService
    {
        private readonly Dictionary<int, Job> _jobs = new Dictionary<int, Job>();
        private readonly List<Task> _work = new List<Task>();

        public Task Done() => Task.WhenAll(_work);

        public Task<IBackgroundUploadJob> GetUploadJobByAlbumIdAsync(ContainerType containerType, int albumId) =>
            Task.FromResult<IBackgroundUploadJob>(JobOf(albumId));

        public void GenerateUploadJobAsync(ContainerType containerType, IPictureContainer pictureContainer, IEnumerable<LocalPictureInfo> picturesToUpload)
        {
            var job = JobOf(pictureContainer.Id);
            IUploadable target = containerType == ContainerType.Album ? Mvx.Resolve<IAlbumService>() : Mvx.Resolve<IEventService>();
            _work.Add(Task.Run(async () =>
            {
                foreach (var local in picturesToUpload.ToList())
                {
                    using (var picture = await Mvx.Resolve<IPictureService>().GetPictureInfoFromLocalAsync(local))
                        job.PictureAdded?.Invoke(job, new PictureUploadedEventArgs(await target.UploadPictureAsync(pictureContainer.Id, picture)));
                }
            }));
        }

        private Job JobOf(int containerId) =>
            _jobs.TryGetValue(containerId, out var job) ? job : _jobs[containerId] = new Job { PictureContainerId = containerId };

        private class Job : IBackgroundUploadJob
        {
            public bool IsWorking => false;
            public int Progress => 0;
            public int PictureContainerId { get; set; }
            public EventHandler<PictureUploadedEventArgs> PictureAdded { get; set; }
        }
    }

    /// <summary>A scanner that reads <see cref="Code"/>, as if it were in front of the camera.</summary>
    public class Scanner : IMvxScanService
    {
        public QrCode Code { get; set; }

        public Task<QrCode> ScanInvitationCodeAsync(BarcodeScanningOptions options) => Task.FromResult(Code);

        public Task<ScanResult> ScanBarCodeAsync(BarcodeScanningOptions options) => throw new NotSupportedException();

        public Task<T> ScanBarCodeAsync<T>(BarcodeScanningOptions options) => throw new NotSupportedException();

        public IBitmap GetBarCodeBitmap(QrCode qrCode) => null;
    }
}
