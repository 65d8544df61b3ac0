/*
 * Builds the root navigation page unless a startup crash was flagged, and traces every push and
 * pop. Popped pages that implement ITrackedPage are told they are leaving. It then gathers the
 * trace text and the run/context.txt file from the documents folder into one buffer, and registers
 * it as the single text attachment on every App Center crash report.
 */
using Families.Data;
using System;
using System.IO;
using MR.Gestures;
using Xamarin.Forms;
using System.Text;
using Acr.UserDialogs;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using static Xamarin.Essentials.Permissions;

namespace Families
{
    public class App : Application
    {
        public static bool CrashedOnStartup = false;
        public App()
        {
            // When CrashedOnStartup is set, no MainPage is assigned and only the crash-report
            // wiring below runs.
            if (!CrashedOnStartup)
            {
                MainPage = new NavigationPage(new FamilyFilesView())
                {
                    BarBackgroundColor = Util.ColorFromInt(AppContext.AppSettings.ToolbarColor)
                };
                ((NavigationPage)MainPage).Pushed += (object sender, NavigationEventArgs e) =>
                {
                    TraceIt.WriteLine("+" + e.Page?.ToString());
                };
                ((NavigationPage)MainPage).Popped += (object sender, NavigationEventArgs e) =>
                {
                    TraceIt.WriteLine("-" + e.Page?.ToString());
                    // Only pages implementing ITrackedPage get the BeingPopped notice; other pages
                    // are just traced.
                    if (e.Page is ITrackedPage page)
                        page.BeingPopped();
                };
            }
            //
            // Below concatenates text from TraceIt.
            // that is later used in crash report.
            //
            // DO NOT REMOVE
            //
            StringBuilder sb = new StringBuilder();
            // Any exception while gathering the text is caught so the attachment callback is still
            // registered, possibly with partial or empty text.
            try
            {
                sb.Append(TraceIt.GetText());
                string fileName = Path.Combine(Path.Combine(AppContext.DocumentsRoot, "run"), "context.txt");
                if (File.Exists(fileName))
                    sb.Append(File.ReadAllText(fileName));
            }
            catch { }


            // The callback wraps sb in one attachment; sb is filled only in this constructor, so
            // reports carry the text as it stood then.
            Crashes.GetErrorAttachments = (ErrorReport report) =>
             {

                 return new ErrorAttachmentLog[] { ErrorAttachmentLog.AttachmentWithText(sb.ToString(), null) };
            };
        }
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
