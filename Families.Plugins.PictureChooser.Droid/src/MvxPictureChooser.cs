/*
 * Lets a view model get local pictures on Android, either by picking one or more images from the
 * gallery with an intent or by taking one with the camera through the Media plugin. Both paths end
 * in OnPicturesSelected, which raises PicturesSelected with a list of file names and file-system
 * paths. The gallery path is split in two: SelectPictures starts an activity with request code
 * 60001, and the result comes back later in ProcessMvxIntentResult, which hands it to
 * ManagePickFiles. The _isCurrentlySelecting flag spans that round trip. Private helpers can also
 * decode a downscaled, EXIF-rotated bitmap from a content URI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using Families.Plugins.PictureChooser.Contracts;
using Families.Plugins.PictureChooser.Models;
using Families.Plugins.PictureChooser.Droid;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;
using MvvmCross.Platform.Exceptions;
using MvvmCross.Platform.Logging;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ExifInterface = Android.Media.ExifInterface;
using Uri = Android.Net.Uri;

namespace Families.Plugins.PictureChooser.Droid
{
    /// <summary>
    ///     Android PictureChooser implementation
    /// </summary>
    public class MvxPictureChooser : MvxAndroidTask, IMvxPictureChooser
    {
        /// <summary>
        /// Set by SelectPictures and cleared when the result is not OK or when ManagePickFiles
        /// finishes; TakePicture neither reads nor sets it.
        /// </summary>
        private bool _isCurrentlySelecting;
        /// <summary>
        /// Cap in pixels for the longer side of an image, used by LoadScaledBitmap to choose a
        /// decode sample size.
        /// </summary>
        private const int MaxPixelDimension = 1920;
        
        /// <summary>
        ///     Fires when the Pictures are selected
        /// </summary>
        public event EventHandler<SelectedPicturesEventArgs> PicturesSelected;

        /// <summary>
        ///     Select pictures using the camera roll
        /// </summary>
        public void SelectPictures()
        {
            // A second call made before the first pick's result arrives throws instead of starting
            // another activity.
            if (_isCurrentlySelecting)
                throw new Exception("You cannot select because there is already a selection in progress");
            _isCurrentlySelecting = true;
            var imageIntent = new Intent(
                Intent.ActionPick,
                MediaStore.Images.Media.ExternalContentUri);
            imageIntent.SetType("image/*");
            imageIntent.PutExtra(Intent.ExtraAllowMultiple, true);
            // Replaces the action given to the constructor, so the intent goes out as a
            // get-content request that keeps the image MIME type and the multi-select extra.
            imageIntent.SetAction(Intent.ActionGetContent);
            // ProcessMvxIntentResult matches on 60001 to route the returned data to
            // ManagePickFiles.
            StartActivityForResult(60001, imageIntent);
        }

        /// <summary>
        ///     Take a picture using the camera
        /// </summary>
        public async void TakePicture()
        {
            // The plugin must be initialized before TakePhotoAsync is used.
            await CrossMedia.Current.Initialize();
            var imagePath = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
            {
                SaveToAlbum = true,
                Directory = "Families"
            });
            // A canceled capture gives null or an empty path, and then no event is raised.
            if (imagePath == null || string.IsNullOrEmpty(imagePath.Path)) return;
            var pictures = new List<LocalPictureInfo>();
            // The name is the text after the last slash, so ".../Families/IMG_1.jpg" gives
            // "IMG_1.jpg". A path without a slash gives -1 + 1 = 0, which keeps the whole path.
            pictures.Add(new LocalPictureInfo(imagePath.Path.Substring(imagePath.Path.LastIndexOf("/") + 1),
                imagePath.Path));
            OnPicturesSelected(new SelectedPicturesEventArgs(pictures));
        }

        protected override void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
            base.ProcessMvxIntentResult(result);
            // Any result other than OK, such as the user backing out, clears the flag so
            // SelectPictures can be called again.
            if (result.ResultCode != Result.Ok)
            {
                _isCurrentlySelecting = false;
                return;
            }
       
            var requestedCode = result.RequestCode;
            switch (requestedCode)
            {
                case 60001:
                    ManagePickFiles(result.Data);                    
                    break;
            }
        }

        private void ManagePickFiles(Intent data)
        {
            try
            {
                var imageUris = new List<Uri>();
                // A single pick arrives in Data, while a multiple pick arrives in ClipData with
                // one URI per item.
                if (data.ClipData == null)
                {
                    Uri imageUri = data.Data;
                    imageUris.Add(imageUri);
                }
                else
                {
                    for (int i = 0; i < data.ClipData.ItemCount; i++)
                    {
                        Uri imageUri = data.ClipData.GetItemAt(i).Uri;
                        imageUris.Add(imageUri);
                    }
                }

                // The pictures go on as files, as TakePicture's do: the view model uploads them by path.
                var contentResolver = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.ContentResolver;
                var pictures = new List<LocalPictureInfo>();
                foreach (var imageUri in imageUris)
                {
                    var fileName = GetFileName(imageUri);
                    pictures.Add(new LocalPictureInfo(fileName, GetRealPathFromUri(contentResolver, imageUri)));
                }
                OnPicturesSelected(new SelectedPicturesEventArgs(pictures));
            }
            finally
            {
                // Runs even if a lookup throws, so a failed pick does not block later selections.
                _isCurrentlySelecting = false;
            }
        }

        /// <summary>
        ///     Get the file name and extension from a URI. If something goes wrong, returns an empty string
        /// </summary>
        /// <param name="imageUri">URI to get file name from</param>
        /// <returns>File name and extension if succesfull. Else an empty string</returns>
        private string GetFileName(Uri imageUri)
        {
            var result = string.Empty;
            // Asks the content provider for the display-name column only.
            string[] proj = {"_display_name"};

            var cursor = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.ContentResolver.Query(imageUri, proj, null,
                null, null);

            // With a null cursor or no rows, the empty string is returned.
            if (cursor != null)
            {
                try
                {
                    if (cursor.MoveToFirst())
                    {
                        result = cursor.GetString(0);
                    }
                }
                finally
                {
                    cursor.Close();
                }
            }

            return result;
        }

        protected virtual void OnPicturesSelected(SelectedPicturesEventArgs args)
        {
            PicturesSelected?.Invoke(this, args);
        }

        private Stream LoadInMemoryBitmap(Uri uri)
        {
            // Copies the whole content stream into memory and rewinds it to position 0, so the
            // caller reads from the start.
            var memoryStream = new MemoryStream();
            var inputStream = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.ContentResolver.OpenInputStream(uri);
            inputStream.CopyTo(memoryStream);
            inputStream.Dispose();
            memoryStream.Seek(0,SeekOrigin.Begin);
            return memoryStream;
        }
        
        private Bitmap LoadScaledBitmap(Uri uri)
        {
            ContentResolver contentResolver = Mvx.Resolve<IMvxAndroidGlobals>().ApplicationContext.ContentResolver;
            // Reads the image size without decoding its pixels.
            int maxDimensionSize = GetMaximumDimension(contentResolver, uri);
            // For a longest side of 4032 px, 4032 / 1920 = 2.1, which rounds up to 3. A longest
            // side of 1920 or less gives 1, which keeps full size.
            int sampleSize = (int) Math.Ceiling(maxDimensionSize/(double) MaxPixelDimension);
            // A longest side of zero or less gives a sample size below 1, and then null is
            // returned.
            if (sampleSize < 1)
            {
                Mvx.Resolve<IMvxLog>().Log(MvxLogLevel.Debug,()=>$"Warning - sampleSize of {sampleSize} was requested - how did this happen - based on requested {MaxPixelDimension} and returned image size {maxDimensionSize}");
                return null;
            }

            // Opens the stream again, because the size pass in GetMaximumDimension already read
            // and disposed of its own stream.
            Bitmap sampledBitmap = LoadResampledBitmap(contentResolver, uri, sampleSize);
            try
            {
                var rotatedBitmap = this.ExifRotateBitmap(contentResolver, uri, sampledBitmap);
                
                return rotatedBitmap;
            }
            catch (Exception exception)
            {
                // If rotation throws, the downscaled but unrotated bitmap is returned instead.
                Mvx.Resolve<IMvxLog>().Log(MvxLogLevel.Debug,()=>$"Problem seem in Exit Rotate {exception.ToLongString()}");
                return sampledBitmap;
            }
        }

        private Bitmap LoadResampledBitmap(ContentResolver contentResolver, Uri uri, int sampleSize)
        {
            using (Stream inputStream = contentResolver.OpenInputStream(uri))
            {
                BitmapFactory.Options options = new BitmapFactory.Options
                {
                    InSampleSize = sampleSize
                };
                return BitmapFactory.DecodeStream(inputStream, null, options);
            }
        }

        private static int GetMaximumDimension(ContentResolver contentResolver, Uri uri)
        {
            using (Stream inputStream = contentResolver.OpenInputStream(uri))
            {
                var options = new BitmapFactory.Options
                {
                    InJustDecodeBounds = true
                };
                // With InJustDecodeBounds set, only OutWidth and OutHeight are filled in, and no
                // bitmap is built.
                BitmapFactory.DecodeStream(inputStream, null, options);

                return Math.Max(options.OutWidth, options.OutHeight);
            }
        }
        
        private Bitmap ExifRotateBitmap(ContentResolver contentResolver, Uri uri, Bitmap bitmap)
        {
            // Lets a failed decode pass through as null.
            if (bitmap == null)
            {
                return null;
            }

            // EXIF data is read from the file path looked up through the media store. A missing
            // tag defaults to 1, the normal orientation, which maps to 0 degrees.
            int exifOrientation = new ExifInterface(this.GetRealPathFromUri(contentResolver, uri)).GetAttributeInt("Orientation", 1);
            var rotationAngle = ExifToDegrees(exifOrientation);
            if (rotationAngle == 0)
            {
                return bitmap;
            }

            using (Matrix matrix = new Matrix())
            {
                matrix.PreRotate((float)rotationAngle);
                // Builds a new bitmap from the whole source with the rotation applied; true turns
                // on filtering while it is transformed.
                return Bitmap.CreateBitmap(bitmap,0,0,bitmap.Width,bitmap.Height,matrix,true);
            }
        }

        private string GetRealPathFromUri(ContentResolver contentResolver, Uri uri)
        {
            // In the media store, the "_data" column holds the file-system path of the item.
            string[] projection = { "_data" };
            using (var cursor = contentResolver.Query(uri, projection, null, null, null))
            {
                var columnIndex = cursor.GetColumnIndexOrThrow("_data");
                cursor.MoveToFirst();
                return cursor.GetString(columnIndex);
            }
        }

        /// <summary>
        /// Maps the EXIF orientation values 6, 3 and 8 to clockwise degrees. Every other value,
        /// including the mirrored ones, gives 0, so no rotation is done.
        /// </summary>
        private static int ExifToDegrees(int exifOrientation)
        {
            switch (exifOrientation)
            {
                case 6:
                    return 90;
                case 3:
                    return 180;
                case 8:
                    return 270;
                default:
                    return 0;

            }
        }
    }
}
