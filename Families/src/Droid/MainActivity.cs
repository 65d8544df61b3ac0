/*
 * Starts the Forms app on Android. It starts crash reporting, initialises the libraries the app
 * uses, records device details, then loads settings from preferences into AppContext.AppSettings.
 * UpdateFolder then adjusts BaseFolder and UseExternalStorage, sets DocumentsRoot and writes the
 * settings back to preferences, and only then does the shared App load. Files handed over by other
 * apps arrive through OnNewIntent and ImportFile and are copied into DocumentsRoot, so that folder
 * has to be set before the launch intent is handled. The static Instance and MainWindow let code
 * outside the activity reach it and its window.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Provider;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Exception = System.Exception;
using MR.Gestures;
using Plugin.CurrentActivity;
using FFImageLoading;
using ExifLib;
using Acr.UserDialogs;
using TK.CustomMap.Droid;
using Android.Util;
using Plugin.Messaging;
using Plugin.Permissions;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Android.Support.V4.Content;

namespace Families.Droid
{
    /// <summary>
    /// ConfigChanges includes Orientation and ScreenSize, so rotation calls OnConfigurationChanged
    /// instead of recreating the activity.
    /// </summary>
    [Activity(Label = "Families", LaunchMode = LaunchMode.SingleTop, MainLauncher = true, Icon = "@mipmap/icon", Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Unspecified, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable },
        DataSchemes = new[] { "content", "file" },
        DataHost = "*",
        DataMimeType = "*/*",
        DataPathPatterns = new[] { ".*\\.families" })]
    public class MainActivity : FormsAppCompatActivity
    {
        // Static, so a recreated activity replaces the reference held from the previous OnCreate.
        internal static MainActivity Instance { get; private set; }

        // Kept static so the static SetAutoLock can change window flags without holding an
        // activity reference.
        public static Android.Views.Window MainWindow;

        protected override void OnCreate(Bundle bundle)
        {
            // Started before anything else, so analytics and crash reporting cover the rest of
            // OnCreate.
            AppCenter.Start("<AppCenter app secret>",
                       typeof(Analytics), typeof(Crashes));
            // Instance is set before base.OnCreate so code run during start-up can reach this
            // activity.
            Instance = this;
            // Must be assigned before base.OnCreate, because FormsAppCompatActivity reads it while
            // it sets up its layout.
            ToolbarResource = Resource.Layout.toolbar;
            base.OnCreate(bundle);
            // A saved-state bundle means the activity is being recreated; the start-up below,
            // including LoadApplication, still runs.
            if (bundle != null)
            {
                // Logs a tracked event with no exception attached, so re-creations can be counted
                // without failing start-up.
                TraceIt.TrackError(null, "MainActivity", "OnCreate called > once", "");
            }

            Xamarin.Essentials.Platform.Init(this, bundle);
            // Forms must be initialised before the plugin and renderer set-up below and before
            // LoadApplication.
            Xamarin.Forms.Forms.Init(this, bundle);
            try
            {
                Rg.Plugins.Popup.Popup.Init(this, bundle);
                // The key is assigned before any gesture-enabled view is created, because those
                // views are only built later by LoadApplication.
                MR.Gestures.Android.Settings.LicenseKey = "<MR.Gestures license key>";
                Xamarin.FormsMaps.Init(this, bundle);
                TKGoogleMaps.Init(this, bundle);
                DeviceOrientation.Forms.Plugin.Droid.DeviceOrientationImplementation.Init();
                SR.Initialize(this);
                Util.CommonStartup();
                CarouselView.FormsPlugin.Android.CarouselViewRenderer.Init();
                FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
                CrossCurrentActivity.Current.Init(this, bundle);
                UserDialogs.Init(this);
                TKGoogleMaps.Init(this, bundle);
                // Density is the pixels-per-dp factor, so shared code can convert sizes; for
                // example, with a density of 2.0, 100 dp is 200 pixels.
                AppContext.ScreenDensity = Resources.DisplayMetrics.Density;
                AppContext.AppVersion = Util.GetVersion();
                AppContext.DeviceName = "Android Device";
                // Joins the device model and the Android release with a single space.
                AppContext.DeviceModel = Android.OS.Build.Model + " " + Android.OS.Build.VERSION.Release;
                // Settings must be loaded before UpdateFolder, which reads and rewrites them.
                AppContext.AppSettings = Util.ConvertPreferencesToSettings(this);
                UpdateFolder();
                // Tracing starts only after UpdateFolder has chosen the storage folder.
                TraceIt.Initialize(this);
                TraceIt.WriteHeader();
                // Handles the intent that launched the app, so a .families file opened from
                // elsewhere is imported on a cold start as well; a recreated activity has imported it.
                if (bundle == null)
                    OnNewIntent(Intent);

                MainWindow = Window;
            }
            catch (Exception ex)
            {
                // The failure is recorded in both trace channels before it is rethrown, because
                // once it propagates, the process may end before anything else is written.
                ExceptionTrace.Append(ex);
                TraceIt.TrackError(ex, "OnCreate", "Exception during startup", "");
                // Rethrown after logging, so start-up stops instead of continuing half
                // initialised.
                throw;
            }

            // Reached only when the try block completed, since the catch always rethrows.
            LoadApplication(new App());
        }

        // on true keeps the screen awake; false lets it lock again. Needs MainWindow, which is set
        // only after a successful start-up.
        public static void SetAutoLock(Boolean on)
        {
            // Passing the same value as flags and mask changes only the keep-screen-on bit and
            // leaves other window flags as they were.
            if (on)
            {
                MainWindow.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
            }
            else
            {
                MainWindow.ClearFlags(WindowManagerFlags.KeepScreenOn);
            }
        }

        private void UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            TraceIt.TrackError(e.Exception, "UnobservedTaskException");
        }

        // Forwards permission results to both Xamarin.Essentials and Plugin.Permissions, each
        // waiting on its own requests.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            global::Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The activity is not recreated on rotation, so the orientation plugin only learns of
            // the change through this call.
            DeviceOrientation.Forms.Plugin.Droid.DeviceOrientationImplementation.NotifyOrientationChange(newConfig);
        }

        #region DocumentOpen
        protected override void OnNewIntent(Intent intent)
        {
            // With SingleTop, a file opened while the activity is on top arrives here instead of
            // in a new activity; OnCreate also calls this directly for the launch intent. The name
            // ImportFile returns is discarded.
            base.OnNewIntent(intent);
            ImportFile(intent);
        }

        // Copies the file of a view intent into DocumentsRoot under its display name and returns
        // that name; returns null for any other action.
        private string ImportFile(Android.Content.Intent intent)
        {
            string action = intent.Action;
            string type = intent.Type;
            string subject = intent.GetStringExtra(Android.Content.Intent.ExtraText);
            // Only VIEW intents are imported, so a normal launch from the home screen passes
            // through without touching the file system.
            if (Android.Content.Intent.ActionView.Equals(action))
            {
                string filename = "";
                string data = intent.DataString;
                string destination = "";
                Android.Net.Uri uri = Android.Net.Uri.Parse(data);
                string[] proj = { MediaStore.MediaColumns.DisplayName };
                // Asks the content resolver only for the display-name column, which gives the
                // file's user-visible name rather than its URI path.
                Android.Database.ICursor cursor = ContentResolver.Query(uri, proj, null, null, null);
                // With no cursor or no rows the filename stays empty and the destination is
                // DocumentsRoot itself, which makes the copy fail into the catch.
                if (cursor != null)
                {
                    try
                    {
                        if (cursor.MoveToFirst())
                        {
                            // GetFileName drops any directory part; for example,
                            // "docs/trip.families" becomes "trip.families", so the file is placed
                            // directly in DocumentsRoot.
                            filename = Path.GetFileName(cursor.GetString(0));
                        }
                    }
                    finally
                    {
                        cursor.Close();
                    }
                }
                destination = Path.Combine(AppContext.DocumentsRoot, filename);
                try
                {
                    // An existing file is overwritten only when OK is pressed in the dialog.
                    if (File.Exists(destination))
                    {
                        Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                        builder.SetCancelable(true);
                        builder.SetTitle(SR.Get("ImportingFile") + " " + filename);
                        builder.SetMessage(SR.Get("ConfirmOverwrite"));
                        // The copy runs later, in the click callback, after ImportFile has
                        // returned; errors there are handled inside CopyIntoDocuments, not by the
                        // catch below.
                        builder.SetPositiveButton(SR.Get("OK"), delegate (object sender, DialogClickEventArgs e) { ((AlertDialog)sender).Dismiss(); CopyIntoDocuments(uri, destination); });
                        builder.SetNegativeButton(SR.Get("Cancel"), delegate (object sender, DialogClickEventArgs e) { ((AlertDialog)sender).Dismiss(); });
                        // Show does not block, so ImportFile returns while the dialog is still
                        // open.
                        builder.Create().Show();
                    }
                    else
                    {
                        CopyIntoDocuments(uri, destination);
                    }
                }
                catch (Exception ex)
                {
                    TraceIt.WriteLine(String.Format("DestinationPath = {0}", destination));
                    TraceIt.WriteException(ex);
                }
                // The name is returned whether the copy succeeded, failed or is waiting for
                // confirmation; it is empty when the cursor gave no name.
                return filename;
            }
            return null;
        }

        // Streams the content behind the URI into the destination file. Failures are only traced,
        // so callers get no signal that the import failed.
        private void CopyIntoDocuments(Android.Net.Uri uri, string destination)
        {
            try
            {
                using (Stream input = ContentResolver.OpenInputStream(uri))
                using (Stream output = File.Open(destination, FileMode.Create))
                {
                    input.CopyTo(output);
                }
            }
            catch (Exception ex)
            {
                TraceIt.WriteLine(String.Format("DestinationPath = {0}", destination));
                TraceIt.WriteException(ex);
            }
        }
        #endregion

        // Chooses the storage folder, migrates files from the older location, makes sure the
        // folder exists and saves the settings back.
        private void UpdateFolder()
        {
            // get file location
            Java.IO.File ePath = GetExternalFilesDir(null);

            // configure storage
            string sdCard = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            // Path the app's files used to live in on shared storage.
            string destPath = sdCard + "/Android/data/uk.co.sylevio." + AppContext.AppName.ToLower() + "/files";

            // The folder-choosing steps run only while external storage is off; when it is on,
            // only the validity check further down applies.
            if (!AppContext.AppSettings.UseExternalStorage)
            {
                // On Nook devices, the shared storage root is used directly, and app-private
                // internal storage is the fallback when that root fails TestFolder.
                if (Util.IsNook())
                {
                    AppContext.AppSettings.BaseFolder = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                    if (!Util.TestFolder(AppContext.AppSettings.BaseFolder))
                    {
                        AppContext.AppSettings.BaseFolder = FilesDir.AbsolutePath;
                    }
                }
                else
                {
                    // An empty BaseFolder takes the app-specific external files folder.
                    if (AppContext.AppSettings.BaseFolder != ePath.AbsolutePath)
                    {
                        if (String.IsNullOrEmpty(AppContext.AppSettings.BaseFolder))
                        {
                            AppContext.AppSettings.BaseFolder = ePath.AbsolutePath;
                        }
                        else if (AppContext.AppSettings.BaseFolder.Equals(sdCard) || AppContext.AppSettings.BaseFolder.Equals(destPath))
                        {
                            // convert app to use internal storage
                            AppContext.AppSettings.BaseFolder = destPath;
                            // Creating the old folder first means the GetFiles call below finds an
                            // existing, possibly empty, folder.
                            if (!Directory.Exists(AppContext.AppSettings.BaseFolder))
                            {
                                Directory.CreateDirectory(AppContext.AppSettings.BaseFolder);
                            }
                            // BaseFolder now points at the app-specific folder that the files are
                            // moved into.
                            AppContext.AppSettings.BaseFolder = ePath.AbsolutePath;
                            try
                            {
                                // Only top-level files are moved; each keeps its name, so a file
                                // at destPath/a.families ends up at ePath/a.families.
                                var sourceFiles2 = Directory.GetFiles(destPath);
                                foreach (var currentFile in sourceFiles2)
                                {
                                    string fileName = Path.GetFileName(currentFile);
                                    string newFilePath = Path.Combine(AppContext.AppSettings.BaseFolder, fileName);

                                    File.Move(currentFile, newFilePath);
                                }
                                var subFolders = Directory.GetDirectories(destPath);
                                foreach (var subFolder in subFolders)
                                {
                                    var deleteFiles2 = Directory.GetFiles(subFolder);
                                    foreach (var currentFile2 in deleteFiles2)
                                    {
                                        string newFilePath = Path.Combine(AppContext.AppSettings.BaseFolder, currentFile2);

                                        File.Delete(newFilePath);
                                    }
                                    Directory.Delete(subFolder);
                                }
                                // Directory.Delete without the recursive flag throws if anything
                                // is left in the folder. The empty catch ignores that, and
                                // BaseFolder stays at the new location either way.
                                Directory.Delete(destPath);
                            }
                            catch
                            {
                            }
                        }
                        else if (AppContext.AppSettings.BaseFolder != destPath)
                        {
                            string extCardsPath;

                            // Looks for a removable card in this order: SECONDARY_STORAGE, then
                            // EXTERNAL_SDCARD_STORAGE, then Util.FindExternalSdCard. The first
                            // non-empty value wins.
                            extCardsPath = System.Environment.GetEnvironmentVariable("SECONDARY_STORAGE");
                            if (String.IsNullOrEmpty(extCardsPath))
                            {
                                extCardsPath = System.Environment.GetEnvironmentVariable("EXTERNAL_SDCARD_STORAGE");
                            }
                            if (String.IsNullOrEmpty(extCardsPath))
                            {
                                extCardsPath = Util.FindExternalSdCard();
                            }
                            if (String.IsNullOrEmpty(extCardsPath))
                            {
                                // With no card found, a custom BaseFolder is replaced by the old
                                // shared-storage path.
                                AppContext.AppSettings.BaseFolder = destPath;
                            }
                            else
                            {
                                // convert app to use sd card
                                string oldPath = AppContext.AppSettings.BaseFolder;
                                // Uses the same relative app folder as destPath, but on the card's
                                // root instead of the primary storage root.
                                AppContext.AppSettings.BaseFolder = extCardsPath + "/Android/data/uk.co.sylevio." + AppContext.AppName.ToLower() + "/files";
                                AppContext.AppSettings.UseExternalStorage = true;
                                try
                                {
                                    Directory.CreateDirectory(AppContext.AppSettings.BaseFolder);
                                    if (Directory.Exists(oldPath))
                                    {
                                        foreach (var currentFile in Directory.GetFiles(oldPath))
                                        {
                                            // Copies, rather than moves, top-level files,
                                            // overwriting any of the same name. The originals stay
                                            // in oldPath, so a failure part-way leaves them
                                            // intact.
                                            File.Copy(currentFile, Path.Combine(AppContext.AppSettings.BaseFolder, Path.GetFileName(currentFile)), true);
                                        }
                                    }
                                }
                                catch
                                {
                                    // Any failure while creating the folder or copying restores
                                    // the previous folder and turns external storage off again.
                                    AppContext.AppSettings.BaseFolder = oldPath;
                                    AppContext.AppSettings.UseExternalStorage = false;
                                }
                            }
                        }
                    }
                }
            }

            // A folder that fails TestFolder is reset to the old shared-storage path and external
            // storage is turned off.
            if (AppContext.AppSettings.UseExternalStorage)
            {
                string path = AppContext.AppSettings.BaseFolder;
                if (!Util.TestFolder(path))
                {
                    // Shown while OnCreate is still running; start-up continues without waiting
                    // for the user to dismiss it.
                    MainActivity.ShowAlert(this, "Invalid BaseFolder", String.Format("The BaseFolder value \"{0}\" is invalid.  BaseFolder will be reset to internal storage.", path));
                    AppContext.AppSettings.UseExternalStorage = false;
                    AppContext.AppSettings.BaseFolder = destPath;
                }
            }

            // ImportFile copies into DocumentsRoot, which is why this has to be set before the
            // launch intent is handled in OnCreate.
            AppContext.DocumentsRoot = AppContext.AppSettings.BaseFolder;
            if (!Directory.Exists(AppContext.DocumentsRoot))
            {
                Directory.CreateDirectory(AppContext.DocumentsRoot);
            }

            // create default file
            try
            {
                string defaultPath = Path.Combine(AppContext.AppSettings.BaseFolder, "default");
                // Creates an empty "default" file in the folder; any failure is ignored.
                File.Create(defaultPath).Close();
            }
            catch
            {
            }
            // Writes the adjusted BaseFolder and UseExternalStorage back to preferences, so the
            // next start reads the converted location and does not repeat the migration.
            Util.ConvertSettingsToPreferences(this);
        }

        // Shows a non-blocking dialog and returns at once. A null or empty title is left out
        // rather than shown as a blank heading.
        public static void ShowAlert(Android.App.Activity activity, string title, string message)
        {
            Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(activity);
            if (!String.IsNullOrEmpty(title))
            {
                alertDialog.SetTitle(title);
            }
            alertDialog.SetMessage(message);
            alertDialog.Create().Show();
        }
    }
}
