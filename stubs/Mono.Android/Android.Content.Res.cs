// Stand-in for Android.Content.Res of Mono.Android: the app's assets (a folder of the stand-in
// device, else the Assets folder beside the app's assembly), its string resources
// (Resources/values/strings.xml beside the app's assembly, found by the ids of the app's
// generated Resource.String class) and the screen's metrics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    /// <summary>
    /// The app's assets: the files under DEVICE/assets, else those the app ships in the Assets
    /// folder beside its assembly.
    /// </summary>
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            var path = Path.Combine(Application.Folder("assets"), fileName);
            if (!File.Exists(path))
                path = Path.Combine(Path.GetDirectoryName((Application.AppAssembly ?? Assembly.GetEntryAssembly()).Location), "Assets", fileName);
            return File.OpenRead(path);
        }
    }

    public partial class Resources : Java.Lang.Object
    {
        private static Dictionary<string, string> strings;

        public AssetManager Assets { get; } = new AssetManager();

        /// <summary>A 720 x 1280 pixel phone screen at density 2 (360 x 640 dp).</summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 720, HeightPixels = 1280, Density = 2f };

        /// <summary>The id of the app's resource NAME of type DEFTYPE ("drawable"...), 0 when it has none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            int id;
            return Android.Views.AppResources.Ids(char.ToUpperInvariant(defType[0]) + defType.Substring(1)).TryGetValue(name, out id) ? id : 0;
        }

        public string GetString(int id)
        {
            Load();
            var name = Android.Views.AppResources.Name("String", id);
            string value;
            if (name == null || !strings.TryGetValue(name, out value))
                throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            return value;
        }

        private static void Load()
        {
            if (strings != null)
                return;
            var values = new Dictionary<string, string>();
            var file = Path.Combine(Android.Views.AppResources.Folder, "values", "strings.xml");
            if (File.Exists(file))
                foreach (var element in XDocument.Load(file).Root.Elements("string"))
                    values[(string)element.Attribute("name")] = Unescape(element.Value);
            strings = values;
        }

        /// <summary>
        /// Reads a value as Android does: runs of white space outside double quotes become one
        /// space, the quotes are dropped, and \n, \t, \', \", \\ and \@ are unescaped.
        /// </summary>
        private static string Unescape(string text)
        {
            var result = new StringBuilder();
            bool quoted = false, space = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"')
                    quoted = !quoted;
                else if (char.IsWhiteSpace(c) && !quoted)
                    space = true;
                else
                {
                    if (space && result.Length > 0)
                        result.Append(' ');
                    space = false;
                    if (c == '\\' && i + 1 < text.Length)
                    {
                        c = text[++i];
                        c = c == 'n' ? '\n' : c == 't' ? '\t' : c;
                    }
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
