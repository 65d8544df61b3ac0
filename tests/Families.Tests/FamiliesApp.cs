using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// The app keeps its state in statics (AppContext, Forms, the main looper): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Families.Tests
{
    /// <summary>
    /// The genealogy app started as the example starts it, on a new device in a temporary folder,
    /// with a launch file (by default the sample family file, imported as family.sqlite); the test
    /// drives it through the text screen. Dispose leaves nothing for the next test.
    /// </summary>
    public sealed class FamiliesApp : IDisposable
    {
        /// <summary>Starts the app with the file <paramref name="write"/> makes (by default the sample) named <paramref name="launchName"/>.</summary>
        public FamiliesApp(string launchName = "family.sqlite", Action<string> write = null)
        {
            Folder = Path.Combine(Path.GetTempPath(), "families-" + Guid.NewGuid().ToString("N"));
            Android.App.Application.DeviceFolder = Path.Combine(Folder, "device");
            Android.App.Application.StartedIntents.Clear();
            var launchFile = Path.Combine(Folder, launchName);
            Directory.CreateDirectory(Folder);
            (write ?? (path => BuildSample(path)))(launchFile);
            Screen = Example.Program.Start(launchFile);
            Text = Screen.Render();
        }

        /// <summary>The temporary folder: the device is in its folder "device".</summary>
        public string Folder { get; }

        public TextScreen Screen { get; private set; }

        /// <summary>The screen as the last command left it.</summary>
        public string Text { get; private set; }

        /// <summary>The page shown.</summary>
        public Page Page { get { return Screen.TopPage(); } }

        /// <summary>Runs screen commands in turn and returns the screen after the last.</summary>
        public string Run(params string[] commands)
        {
            foreach (var command in commands)
                Text = Screen.Execute(command);
            return Text;
        }

        /// <summary>The number the screen gives the item shown with <paramref name="text"/>.</summary>
        public int Number(string text)
        {
            var line = Text.Split('\n').First(l => l.Contains(text));
            return int.Parse(Regex.Matches(line.Substring(0, line.IndexOf(text)), @"\[(\d+)\]").Last().Groups[1].Value);
        }

        /// <summary>Runs a command on the item shown with <paramref name="text"/>, e.g. Do("tap", "family").</summary>
        public string Do(string verb, string text, string typed = null)
        {
            return Run(verb + " " + Number(text) + (typed != null ? " " + typed : ""));
        }

        /// <summary>Answers the open dialog with the choice shown as <paramref name="choice"/>.</summary>
        public string Answer(string choice, string typed = null)
        {
            var number = Regex.Match(Text, @"\(answer (\d+)\) " + Regex.Escape(choice) + "(  |\r?\n)").Groups[1].Value;
            return Run("answer " + number + (typed != null ? " " + typed : ""));
        }

        /// <summary>Builds the sample family file (tests/data/family.sql) at <paramref name="path"/>.</summary>
        public static void BuildSample(string path)
        {
            using (var connection = new SQLiteConnection(path))
            {
                string error;
                if (SQLitePCL.raw.sqlite3_exec(connection.Handle, File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "family.sql")), out error) != 0)
                    throw new InvalidOperationException(error);
            }
        }

        /// <summary>Closes the app and starts it again from the launcher on the same device.</summary>
        public void Restart(string launchFile = null, Android.OS.Bundle bundle = null)
        {
            Close();
            Screen = Example.Program.Start(launchFile, bundle);
            Text = Screen.Render();
        }

        public void Dispose()
        {
            Close();
            Directory.Delete(Folder, true);
        }

        private void Close()
        {
            Screen.Dispose();
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            foreach (var dialog in UserDialogs.Open.Where(d => d.Choices.Count > 0))
                dialog.Answer(dialog.Choices.Count - 1);
            AppContext.DB?.Dispose();
            AppContext.DB = null;
            AppContext.DatabaseName = null;
            AppContext.ViewType = null;
            AppContext.SearchListIndex = -1;
            AppContext.SearchListSortBy = Database.SortBy.Surname;
            TraceIt.Close();
        }
    }
}
