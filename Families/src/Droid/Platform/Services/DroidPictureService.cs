/*
 * Reads and saves JPEG pictures through the Android media store and the file system. Library pages
 * are queried on a background task from the camera folder, newest first, and return path and id
 * pairs. Callers then turn those pairs into open read streams with the two GetPictureInfo methods.
 * Saving downloads a full-size image with Picasso, writes it as a JPEG under the public
 * Pictures/Families folder, and asks the media scanner to index it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Provider;
using Families.Core.Models;
using Families.Core.Services;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.Scrolling.Models;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.IoC;
using Environment = Android.OS.Environment;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace Families.Droid.Platform.Services
{
    internal class DroidPictureService : IPictureService
    {
        public Task<PictureInfo> GetPictureInfoFromLocalAsync(LocalPictureInfo localPictureInfo)
        {
            // The stream is opened here and handed back inside the PictureInfo, so the caller owns
            // it and must dispose it. A missing file throws synchronously rather than through a
            // faulted task.
            var stream = File.Open(localPictureInfo.FilePath, FileMode.Open, FileAccess.Read);
            var fileName = Path.GetFileName(localPictureInfo.FilePath);

            return Task.FromResult(new PictureInfo(stream, fileName));
        }

        public Task<PaginationResult<LocalPictureInfo>> GetPicturesFromLibraryAsync(int pageIndex, int pageSize)
        {
            return Task.Factory.StartNew(() =>
            {
                var localPicturePaths = new List<LocalPictureInfo>();
                // pageIndex is 1-based: page 3 with a page size of 20 gives offset 40 and the
                // query "limit=40,20".
                int offset = (pageIndex - 1) * pageSize;
                Uri uri = MediaStore.Images.Media.ExternalContentUri;
                uri = uri.BuildUpon().EncodedQuery("limit=" + offset + "," + pageSize).Build();
                var projection = new[] {
                    MediaStore.Images.Media.InterfaceConsts.Data,
                    MediaStore.Images.Media.InterfaceConsts.Id };
                // The runtime permission request is only sent to the top activity; the query below
                // runs right away and does not wait for the user's answer.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    //Check if the app has the permission granted
                    if (Android.App.Application.Context.CheckSelfPermission(Manifest.Permission.ReadExternalStorage) == Permission.Denied)
                    {
                        //If it doesn't have the permission, request it
                        Android.Support.V4.App.ActivityCompat.RequestPermissions(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity,
                            new[] { Manifest.Permission.ReadExternalStorage }, 9207);
                    }
                }
                string selection = MediaStore.Images.Media.InterfaceConsts.BucketDisplayName + "=?";
                // Only images in the media bucket whose display name is exactly "Camera" are
                // returned.
                string[] selectionArgs = new[] { "Camera" };
                using (var imagecursor = FamiliesApplication.AppContext.ContentResolver.Query(uri, projection, selection, selectionArgs,
                            "datetaken DESC"))
                {
                    var dataIndexColumn = imagecursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                    var idIndexColumn = imagecursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Id);

                    while (imagecursor.MoveToNext())
                    {
                        try
                        {
                            var imageId = imagecursor.GetString(idIndexColumn);
                            var filePath = imagecursor.GetString(dataIndexColumn);
                            var ext = System.IO.Path.GetExtension(filePath);
                            // The extension check is exact, so a path ending in ".JPG" or ".png"
                            // is skipped and the page can hold fewer items than the rows the
                            // cursor returned.
                            if (ext != ".jpg" && ext != ".jpeg") continue;

                            localPicturePaths.Add(new LocalPictureInfo(imageId, filePath));
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }

                    imagecursor.Close();
                }

                // The flag is true whenever the count differs from pageSize. For example, 20 rows
                // where 3 are skipped as non-JPEG give 17 items and true.
                return new PaginationResult<LocalPictureInfo>(localPicturePaths, localPicturePaths.Count != pageSize);
            });
        }

        /// <summary>
        /// Opens one read stream per input, in input order, all at once; the caller must dispose
        /// every stream. If any open throws, streams already opened are not returned.
        /// </summary>
        public Task<IEnumerable<PictureInfo>> GetPicturesInfoFromLocalAsync(IEnumerable<LocalPictureInfo> localPicturesInfos)
        {
            var list = new List<PictureInfo>();

            foreach (var id in localPicturesInfos)
            {
                var stream = File.Open(id.FilePath, FileMode.Open, FileAccess.Read);
                var fileName = Path.GetFileName(id.FilePath);
                var result = new PictureInfo(stream, fileName);

                list.Add(result);
            }

            return Task.FromResult<IEnumerable<PictureInfo>>(list);
        }

        public Task SavePictureToLibrary(Picture picture)
        {
            return Task.Factory.StartNew(() =>
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    //Check if the app has the permission granted
                    if (Android.App.Application.Context.CheckSelfPermission(Manifest.Permission.WriteExternalStorage) == Permission.Denied)
                    {
                        //If it doesn't have the permission, request it
                        Android.Support.V4.App.ActivityCompat.RequestPermissions(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity,
                            new[] { Manifest.Permission.WriteExternalStorage }, 9207);
                    }
                }

                // Get downloads the image synchronously, which is why the whole save runs inside
                // StartNew. The write permission request above is not awaited either.
                var pictureBitmap = Square.Picasso.Picasso.With(Android.App.Application.Context).Load(picture.FullSizeImageUri.AbsoluteUri).Get();

                var path = Path.Combine(Environment.GetExternalStoragePublicDirectory(Environment.DirectoryPictures).AbsolutePath, "Families");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                var fileName = picture.Name;
                // A name without an extension gets ".jpeg". A name that already has any extension
                // keeps it, even though the bytes are always written as JPEG.
                if (!Path.HasExtension(fileName))
                {
                    fileName = fileName + ".jpeg";
                }
                var finalPath = Path.Combine(path, fileName);

                // FileMode.Create overwrites an existing file with the same name in the Families
                // folder.
                using (var streamWriter = new FileStream(finalPath, FileMode.Create))
                {
                    pictureBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, streamWriter);
                }

                // Registers the new file with the media scanner so it shows up in the device
                // gallery; null path and callback arguments are passed.
                Android.Media.MediaScannerConnection.ScanFile(Android.App.Application.Context, new[] { finalPath }, null, null);
            });
        }
    }
}
