// Android's part of starting the genealogy app, and no more: the real MainActivity is created with
// the intent a launcher gives it (or one that views FILE, as when a file is opened with the app),
// its OnCreate runs on the main thread, and the text screen shows the application it loaded.
//   dotnet run --project examples/Families -- [FILE]
// The device lives in the folder ANDROID_DEVICE_DIR names (default ~/.android-device).
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Families.Droid;
using Xamarin.Forms.Platform.Android;

namespace Families.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var screen = Start(args.Length > 0 ? args[0] : null))
                screen.Run(Console.In, Console.Out);
            // Android ends the app's process with it, and with it any thread the app left running (the sync server).
            System.Environment.Exit(0);
        }

        /// <summary>Makes the calling thread the main one, starts the app with FILE (or none) and returns its screen.</summary>
        public static TextScreen Start(string file, Bundle bundle = null)
        {
            Looper.PrepareMainLooper();
            var intent = new Intent(Intent.ActionMain);
            if (file != null)
                intent = new Intent(Intent.ActionView) { Data = Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(file))) };
            var activity = new MainActivity { Intent = intent };
            new Instrumentation().CallActivityOnCreate(activity, bundle);
            return new TextScreen(FormsAppCompatActivity.LoadedApplication);
        }
    }
}
