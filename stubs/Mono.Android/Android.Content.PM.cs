// Stand-in for Android.Content.PM of Mono.Android: the manifest enums, and a package manager that
// knows the app's own version and answers that one handler can take any intent.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.App;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 0x1,
        MatchDefaultOnly = 0x10000,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The installed app's version comes from its assembly: VersionName is major.minor.build and
        /// VersionCode is major * 10000 + minor * 100 + build.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var version = (Application.AppAssembly ?? Assembly.GetEntryAssembly()).GetName().Version ?? new Version(1, 0, 0);
            var build = Math.Max(version.Build, 0);
            return new PackageInfo {
                VersionName = version.Major + "." + version.Minor + "." + build,
                VersionCode = version.Major * 10000 + version.Minor * 100 + build
            };
        }

        /// <summary>One handler answers every intent (the host prints what it is handed).</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            return new List<ResolveInfo> { new ResolveInfo() };
        }
    }
}
