/*
 * Keeps a per-run text trace in run/trace.txt under AppContext.DocumentsRoot and forwards handled
 * errors to App Center Crashes. All state lives in the static writer and filename, so Initialize
 * must run before WriteLine or Reopen, and Close and Reopen let the file be released and later
 * appended to. Each Initialize moves the previous run's trace to savetrace.txt, which GetText
 * returns, and starts an empty trace.txt. WriteLine gives each line a millisecond timestamp and
 * flushes it at once, so the file holds everything written so far.
 */
using Android.App;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;

namespace Families
{
    public class TraceIt
    {
        #region Private Fields
        /// <summary>
        /// Null when no trace is open, and Close sets it back to null.
        /// </summary>
        static TextWriter writer;
        /// <summary>
        /// Set only by Initialize and reused by Reopen to append to the same file.
        /// </summary>
        static string filename;
        #endregion

        #region Constructor
        public TraceIt()
        {
            // No-op constructor
        }
        #endregion

        #region Initialize
        //-------------------------------------------------
        //  Initialize - opens a new trace file
        //-------------------------------------------------
        public static void Initialize(Activity activity)
        {
            // Make sure previous file is closed
            Close();

            // Create the run folder
            string runFolder = Path.Combine(AppContext.DocumentsRoot, "run");
            if (!Directory.Exists(runFolder))
                Directory.CreateDirectory(runFolder);

            // Create the trace file
            filename = Path.Combine(runFolder, "trace.txt");
            // Only one previous trace is kept: an older savetrace.txt is deleted before trace.txt
            // is moved onto its name, because File.Move does not overwrite an existing file.
            if (File.Exists(filename))
            {
                // Overwrite previous save
                string oldFilename = "";
                try
                {
                    oldFilename = Path.Combine(runFolder, "savetrace.txt");
                    if (File.Exists(oldFilename))
                        File.Delete(oldFilename);
                    File.Move(filename, oldFilename);
                }
                catch (Exception ex)
                {
                    // writer was closed at the start of Initialize, so WriteException writes
                    // nothing here and a failed rename is recorded only through Crashes.
                    WriteException(ex);
                    TrackError(ex, "TraceIt", "Rename", oldFilename);
                }
            }

            // FileMode.Create truncates trace.txt if the move failed, and FileShare.Read lets
            // other readers open the file while it is being written.
            writer = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.Read));
        }
        #endregion

        #region Write Header
        public static void WriteHeader()
        {
            // Header
            DateTime today = DateTime.Now;
            // Only the date part is kept and printed as day, abbreviated month and four-digit
            // year, and WriteLine adds its own time prefix.
            today = today.Date;
            WriteLine(today.ToString("dd-MMM-yyyy"));
            WriteLine(AppContext.AppName + " " + AppContext.AppVersion);
            WriteLine(Util.GetHardwareVersion());

            // These lines record the display and storage settings in effect, so the trace shows
            // the settings the run used.
            WriteLine("DateFormat = " + AppContext.AppSettings.DateFormat.ToString());
            WriteLine("SurnameInUppercase = " + AppContext.AppSettings.SurnameInUppercase.ToString());
            WriteLine("SurnameInSlashes = " + AppContext.AppSettings.SurnameInSlashes.ToString());
            WriteLine("ShowIdAfterName = " + AppContext.AppSettings.ShowIdAfterName.ToString());
            WriteLine("ShowHalfKids = " + AppContext.AppSettings.ShowHalfKids.ToString());
            WriteLine("MaxDescendantGenerations = " + AppContext.AppSettings.MaxDescendantGenerations.ToString());
            WriteLine("MaxCousinDistance = " + AppContext.AppSettings.MaxCousinDistance.ToString());
            WriteLine("UseExternalStorage = " + AppContext.AppSettings.UseExternalStorage.ToString());
            WriteLine("BaseFolder = " + AppContext.AppSettings.BaseFolder);

            Flush();
        }
        #endregion

        #region Open/Close Methods
        //-------------------------------------------------
        //  Open
        //-------------------------------------------------
        static void Open()
        {
        }

        //-------------------------------------------------
        //  Close - Closes the trace file
        //-------------------------------------------------
        public static void Close()
        {
            // Once writer is null, repeated calls do nothing.
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }

        //-------------------------------------------------
        //  Reopen - Reopens the trace file
        //-------------------------------------------------
        public static void Reopen()
        {
            // Appends to the file Initialize created and keeps its existing content. It does
            // nothing while a writer is already open, and it needs filename to have been set by
            // Initialize.
            if (writer == null)
            {
                writer = new StreamWriter(new FileStream(filename, FileMode.Append, FileAccess.Write, FileShare.Read));
            }
        }
        #endregion

        #region WriteLine methods
        //-------------------------------------------------
        //  WriteLine - write a timestamped line
        //-------------------------------------------------
        public static void WriteLine(string text)
        {
            // Null or empty text writes nothing, not even a timestamp.
            if (string.IsNullOrEmpty(text))
                return;

            Open();
            // Lines look like "14:05:09.123 text" using the local clock, and writer must already
            // be open because it is not checked here.
            writer.WriteLine(string.Format("{0} {1}",
                DateTime.Now.ToString("HH:mm:ss.fff"),
                text));
            Flush();
        }

        //-------------------------------------------------
        //  Flush
        //-------------------------------------------------
        public static void Flush()
        {
            if (writer != null)
                writer.Flush();
        }

        //-------------------------------------------------
        //  WriteException
        //-------------------------------------------------
        public static void WriteException(Exception ex)
        {
            // Unlike WriteLine, this writes nothing when no trace is open. The full ex.ToString(),
            // including the stack trace, follows a single timestamp.
            if (writer != null)
                writer.WriteLine(string.Format("{0} {1}",
                    DateTime.Now.ToString("HH:mm:ss.fff"),
                    ex.ToString()));
            Flush();
        }
        #endregion

        #region Memory Used
        //-------------------------------------------------
        //  Memory
        //-------------------------------------------------
        public static void Memory()
        {
        }
        public static void Memory(string message)
        {
        }
        #endregion

        #region GetText
        //-------------------------------------------------
        //  GetText - read the saved trace file
        //-------------------------------------------------
        public static string GetText()
        {
            string s = "";
            try
            {
                // Reads the rotated copy from the previous run, not the live trace.txt.
                string saveFilename = Path.Combine(Path.Combine(AppContext.DocumentsRoot, "run"), "savetrace.txt");

                // FileShare.ReadWrite lets the file be opened even while another handle may be
                // writing it.
                using (FileStream fs = new FileStream(saveFilename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (TextReader reader = new StreamReader(fs))
                {
                    s = reader.ReadToEnd();
                }

            }
            catch
            {
                // ignored
            }

            // Any failure, such as no saved trace existing yet, returns the empty string.
            return s;
        }
        #endregion

        #region Track Error
        public static void TrackError(Exception ex, string category, string instance, string value)
        {
            // The three values are attached as custom properties to the error report.
            var properties = new Dictionary<string, string>()
            {
                { "Category", category },
                { "Instance", instance },
                { "Value", value }
            };
            Crashes.TrackError(ex, properties);
        }

        public static void TrackError(Exception ex, string category)
        {
            // Instance and Value are filled with empty strings.
            TrackError(ex, category, "", "");
        }
        #endregion
    }
}
