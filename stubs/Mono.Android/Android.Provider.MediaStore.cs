// Stand-in for the media store of Mono.Android (Android.Provider.MediaStore.Images) and what querying
// it takes (cursor moves, URI query parts, the shared storage's public folders, integer resources):
// the images are the picture files under the shared storage (DEVICE/sdcard), read at each query, each
// in the bucket of its folder; a query takes "column=?" selections joined by AND, one sort column and
// the "limit=offset,count" query part of the URI, as the provider does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Database;

namespace Android.Provider
{
    public static partial class MediaStore
    {
        public static partial class MediaColumns
        {
            public const string Data = "_data";
        }

        public static class Images
        {
            public static class Media
            {
                private static readonly string[] Extensions = { ".jpg", ".jpeg", ".png", ".gif", ".webp", ".bmp" };

                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string Data = MediaColumns.Data;
                    public const string DisplayName = MediaColumns.DisplayName;
                    public const string BucketDisplayName = "bucket_display_name";
                    public const string DateTaken = "datetaken";
                    public const string MimeType = "mime_type";
                }

                private static readonly string[] AllColumns = { InterfaceConsts.Id, InterfaceConsts.Data, InterfaceConsts.DisplayName, InterfaceConsts.BucketDisplayName, InterfaceConsts.DateTaken, InterfaceConsts.MimeType };

                internal static bool Serves(Android.Net.Uri uri)
                {
                    return uri != null && uri.Scheme == "content" && (uri.Path + "/").StartsWith(ExternalContentUri.Path + "/");
                }

                internal static ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
                {
                    var storage = Application.Folder("sdcard");
                    // The files are listed afresh on each query, where Android reads the media
                    // scanner's index. Files under the top Android folder are left out.
                    IEnumerable<object[]> rows = Directory.EnumerateFiles(storage, "*", SearchOption.AllDirectories)
                        .Where(f => Extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                        .Where(f => !Path.GetRelativePath(storage, f).StartsWith("Android" + Path.DirectorySeparatorChar))
                        .Select(Row);
                    // content://media/external/images/media/ID is that one image.
                    var single = uri.Path.Substring(ExternalContentUri.Path.Length).Trim('/');
                    if (single.Length > 0)
                        rows = rows.Where(r => r[0].ToString() == single);
                    rows = Select(rows, selection, selectionArgs ?? new string[0]);
                    if (!string.IsNullOrEmpty(sortOrder))
                    {
                        var order = sortOrder.Trim().Split(' ');
                        var column = Column(order[0]);
                        // Only one column with an optional DESC is read, where Android accepts any
                        // SQL ORDER BY clause.
                        rows = order.Length > 1 && order[1].Equals("DESC", StringComparison.OrdinalIgnoreCase)
                            ? rows.OrderByDescending(r => r[column]) : rows.OrderBy(r => r[column]);
                    }
                    var limit = (uri.EncodedQuery ?? "").Split('&').Where(p => p.StartsWith("limit=")).Select(p => p.Substring(6).Split(',')).FirstOrDefault();
                    if (limit != null)
                        rows = limit.Length == 2 ? rows.Skip(int.Parse(limit[0])).Take(int.Parse(limit[1])) : rows.Take(int.Parse(limit[0]));
                    var columns = projection ?? AllColumns;
                    var indexes = columns.Select(Column).ToArray();
                    var cursor = new MatrixCursor(columns);
                    foreach (var row in rows)
                        cursor.AddRow(indexes.Select(i => row[i]).ToArray());
                    return cursor;
                }

                private static object[] Row(string file)
                {
                    var info = new FileInfo(file);
                    var extension = info.Extension.ToLowerInvariant();
                    // The _id is a hash of the path, where Android gives a database row id. The
                    // datetaken is the file's last write time, where Android takes it from the
                    // image's metadata when it has one.
                    return new object[] { Id(file), info.FullName, info.Name, info.Directory.Name,
                        new DateTimeOffset(info.LastWriteTimeUtc).ToUnixTimeMilliseconds(),
                        "image/" + (extension == ".jpg" ? "jpeg" : extension.Substring(1)) };
                }

                /// <summary>An id that stays with the file's path (FNV-1a).</summary>
                private static long Id(string file)
                {
                    uint hash = 2166136261;
                    foreach (var c in file)
                        hash = unchecked((hash ^ c) * 16777619);
                    return hash & 0x7fffffff;
                }

                private static int Column(string name)
                {
                    var index = Array.IndexOf(AllColumns, name.Trim());
                    return index >= 0 ? index : throw new ArgumentException("No column " + name + " in the images");
                }

                private static IEnumerable<object[]> Select(IEnumerable<object[]> rows, string selection, string[] args)
                {
                    if (string.IsNullOrWhiteSpace(selection))
                        return rows;
                    var next = 0;
                    foreach (var condition in selection.Split(new[] { " AND ", " and " }, StringSplitOptions.None))
                    {
                        var parts = condition.Split('=');
                        // Android accepts any SQL WHERE clause. Here only column=? conditions
                        // joined by AND are read, each compared as text with the next argument.
                        if (parts.Length != 2 || parts[1].Trim() != "?")
                            throw new NotSupportedException("Only column=? selections are read: " + condition);
                        var column = Column(parts[0]);
                        var value = args[next++];
                        rows = rows.Where(r => Convert.ToString(r[column]) == value).ToList();
                    }
                    return rows;
                }
            }
        }
    }
}

namespace Android.Database
{
    public partial interface ICursor : IDisposable
    {
        int GetColumnIndexOrThrow(string columnName);
        bool MoveToNext();
    }

    public partial class MatrixCursor
    {
        public int GetColumnIndexOrThrow(string columnName)
        {
            var index = Array.IndexOf(ColumnNames, columnName);
            return index >= 0 ? index : throw new ArgumentException("column '" + columnName + "' does not exist");
        }

        public bool MoveToNext() { return ++position < rows.Count; }
    }
}

namespace Android.Net
{
    public sealed partial class Uri
    {
        /// <summary>The query part as written (after '?', before '#'), or null.</summary>
        public string EncodedQuery
        {
            get
            {
                var question = text.IndexOf('?');
                if (question < 0)
                    return null;
                var hash = text.IndexOf('#', question);
                return hash < 0 ? text.Substring(question + 1) : text.Substring(question + 1, hash - question - 1);
            }
        }

        public Builder BuildUpon() { return new Builder(text); }

        public sealed class Builder : Java.Lang.Object
        {
            private string start;
            private string query;

            internal Builder(string text)
            {
                var question = text.IndexOf('?');
                start = question < 0 ? text : text.Substring(0, question);
                query = question < 0 ? null : text.Substring(question + 1);
            }

            public Builder EncodedQuery(string query)
            {
                this.query = query;
                return this;
            }

            public Uri Build() { return new Uri(query == null ? start : start + "?" + query); }
        }
    }
}

namespace Android.OS
{
    public static partial class Environment
    {
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDcim = "DCIM";

        /// <summary>A public folder of the shared storage: DEVICE/sdcard/TYPE.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) { return new Java.IO.File(Application.Folder("sdcard", type)); }
    }
}

namespace Android.Content.Res
{
    public partial class Resources
    {
        /// <summary>An integer resource, from the app's Resources/values/integers.xml.</summary>
        public int GetInteger(int id)
        {
            var name = Android.Views.AppResources.Name("Integer", id);
            var file = Path.Combine(Android.Views.AppResources.Folder, "values", "integers.xml");
            var value = name != null && File.Exists(file)
                ? XDocument.Load(file).Root.Elements("integer").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value : null;
            return value != null ? int.Parse(value.Trim()) : throw new NotFoundException("Integer resource ID #0x" + id.ToString("x"));
        }
    }
}
