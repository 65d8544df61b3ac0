/*
 * Settings page that edits AppContext.AppSettings through a TableView whose cells bind to settings
 * properties by name. Layout throws away and rebuilds the whole table when the page appears and
 * whenever a change alters what should be shown, such as turning the ID option on or off. Numeric
 * entries are saved as soon as they are confirmed, and all settings are written again when the
 * page disappears. The external storage switch picks the base folder, either a removable volume or
 * the app's own external files folder, and copies it into AppContext.DocumentsRoot.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Families.Data;
using Acr.UserDialogs;
using System;
using System.IO;

using Rg.Plugins.Popup.Extensions;
using MR.Gestures;
using Android.OS;
using Android.Content;
using Families.Droid;
using Xamarin.Essentials;
using Android.Net;

namespace Families
{
    public class SettingsView : FamiliesContentPage
    {
        /// <summary>
        /// Last switch state seen, so Toggled rebuilds only on a real change.
        /// </summary>
        bool showIdAfterName;
        /// <summary>
        /// These cells are held as fields so the handlers can reach the cells made by the latest
        /// Layout.
        /// </summary>
        SettingSwitchCell showIdSwitchCell, useExternalStorageSwitchCell;
        SettingValueCell baseFolderLabelValueCell;
        /// <summary>
        /// Guards ExternalStorageToggled against re-entry when it sets the switch value itself.
        /// </summary>
        bool changing = false;

        string helpTitle = "SettingsView";
        public SettingsView()
        {
            Title = SR.Get("Settings");

            AddTopToolbarAndMenu();
        }

        void AddTopToolbarAndMenu()
        {
            AddHelp(helpTitle);
        }

        /// <summary>
        /// Rebuilding on each appearance makes the page reflect settings changed elsewhere or while
        /// another page was open.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            Layout();
        }

        /// <summary>
        /// Replaces Content entirely; handlers call it again to add or remove rows and to show new
        /// values.
        /// </summary>
        public override void Layout()
        {
            SortedDictionary<string, int> maleSorted = new SortedDictionary<string, int>();
            for (int i = 0; i < Settings.DisplayDateFormats.Length; i++)
            {
                maleSorted[Settings.DisplayDateFormats[i]] = i;
            }

            //
            // LayOut Content
            //
            TableView tableView = new TableView
            {
                Margin = Util.GetOuterLayoutMargin(),
                Root = new TableRoot(),
                BindingContext = AppContext.AppSettings,
                BackgroundColor = Color.White,
                Intent = Xamarin.Forms.TableIntent.Form
            };


            //
            // Help & About
            //
            TableSection aboutSection = new TableSection(SR.Get("About"));
            tableView.Root.Add(aboutSection);

            SettingValueCell valueCell = new SettingValueCell
            {
                Text = SR.Get("Version"),
                CellValue = AppContext.AppName + " " + AppContext.AppVersion,
                Expand = false
            };
            aboutSection.Add(valueCell);

            valueCell = new SettingValueCell
            {
                Text = SR.Get("Copyright"),
                CellValue = "© SyleVio Limited " + DateTime.Now.Year.ToString(),
                Expand = false
            };
            aboutSection.Add(valueCell);

            valueCell = new SettingValueCell
            {
                Text = SR.Get("Credits"),
                CellValue = "",
                Expand = true
            };
            // Reads credits.txt from the Android assets; if reading throws, text stays empty and
            // the editor still opens.
            valueCell.Tapped += async (object sender, TapEventArgs e) =>
            {
                string text = "";
                try
                {
                    string filename = "credits.txt";
                    using (Stream stream = MainActivity.Instance.Resources.Assets.Open(filename))
                    {
                        text = new StreamReader(stream).ReadToEnd();
                    }
                }
                catch (Exception ex)
                {

                }

                EditorView creditsView = new EditorView(SR.Get("Credits"), text, true, CapitalizationType.None, 0, 0, null);
                await PushPageAsync(creditsView);
            };

            aboutSection.Add(valueCell);

            //
            // Data format selection
            //
            TableSection dataSection = new TableSection(SR.Get("DataFormats"));
            tableView.Root.Add(dataSection);

            // The current enum value, cast to int, serves as the preselected position, so
            // DateFormatType values must match positions in DisplayDateFormats.
            SearchPopupCell maleValueCell = new SearchPopupCell(SR.Get("DateFormat"), Settings.DisplayDateFormats.ToList<string>(), (int)AppContext.AppSettings.DateFormat);
            dataSection.Add(maleValueCell);
            // The chosen position is cast back to the enum, and the rebuild shows the new format.
            maleValueCell.Selected1 = (int selection) =>
            {
                AppContext.AppSettings.DateFormat = (Families.Data.Settings.DateFormatType)selection;
                Layout();
            };

            SettingSwitchCell switchCell = new SettingSwitchCell
            {
                Text = SR.Get("SurnamesInUppercase")
            };
            // The binding path names a property on AppSettings, found through the table's
            // BindingContext.
            switchCell.SetBinding(SettingSwitchCell.ValueProperty, "SurnameInUppercase");
            dataSection.Add(switchCell);

            switchCell = new SettingSwitchCell
            {
                Text = SR.Get("SurnamesWithinSlashes")
            };
            switchCell.SetBinding(SettingSwitchCell.ValueProperty, "SurnameInSlashes");
            dataSection.Add(switchCell);

            string temp = SR.Get("IncludeIDWithName");
            showIdSwitchCell = new SettingSwitchCell
            {
                Text = SR.Get(temp)
            };
            // Runs on the main thread and rebuilds only when the switch differs from the last seen
            // state, so the ID row below appears or disappears.
            showIdSwitchCell.Toggled = (object sender, bool on) => 
            {
                Device.BeginInvokeOnMainThread(()=>
                {
                    if (showIdAfterName != showIdSwitchCell.CellValue)
                    {
                        Layout();
                        // By now showIdSwitchCell is the new cell from the rebuilt layout, so its
                        // value becomes the new baseline.
                        showIdAfterName = showIdSwitchCell.CellValue;
                    }
                });
            };
            // Sets the baseline from the newly created cell, so the first Toggled has a value to
            // compare against.
            showIdAfterName = showIdSwitchCell.CellValue;
            showIdSwitchCell.SetBinding(SettingSwitchCell.ValueProperty, "ShowIdAfterName");
            dataSection.Add(showIdSwitchCell);

            // The ID type row exists only while ShowIdAfterName is on.
            if (AppContext.AppSettings.ShowIdAfterName)
            {
                // IdType values must match positions in IdTypeStrings, as with the date format.
                SearchPopupCell idValueCell = new SearchPopupCell(SR.Get("ID"), Families.Data.Settings.IdTypeStrings.ToList<String>(), (int)AppContext.AppSettings.DisplayIdType);
                dataSection.Add(idValueCell);
                idValueCell.Selected1 = (int selection) =>
                {
                    AppContext.AppSettings.DisplayIdType = (Families.Data.Settings.IdType)selection;
                    Layout();
                };
            }

            //
            // Options Selection
            //
            TableSection optionsSection = new TableSection(SR.Get("Options"));
            tableView.Root.Add(optionsSection);

            switchCell = new SettingSwitchCell
            {
                Text = SR.Get("ShowHalfChildren")
            };
            switchCell.SetBinding(SettingSwitchCell.ValueProperty, "ShowHalfKids");
            optionsSection.Add(switchCell);

            switchCell = new SettingSwitchCell
            {
                Text = SR.Get("ShowShortLocations")
            };
            switchCell.SetBinding(SettingSwitchCell.ValueProperty, "ShowShortLocations");
            optionsSection.Add(switchCell);

            valueCell = new SettingValueCell
            {
                Text = SR.Get("MaximumDescendantGenerations"),
                Expand = true
            };
            valueCell.SetBinding(SettingValueCell.ValueProperty, "MaxDescendantGenerations");
            valueCell.Tapped += async (object sender, TapEventArgs e) =>
            {
                // The callback ignores action; int.Parse throws on text that is not a whole
                // number. The value is saved at once and the table rebuilt to show it.
                EntryPopup popup = new EntryPopup(SR.Get("MaximumDescendantGenerations"), AppContext.AppSettings.MaxDescendantGenerations.ToString(),
                    EntryPopup.EditType.Numeric, 5, 15, (object text, int action) =>
                    {
                        AppContext.AppSettings.MaxDescendantGenerations = int.Parse((string)text);
                        Settings.Write(AppContext.AppSettings);
                        Layout();
                    });
                await Navigation.PushPopupAsync(popup);
            };
            optionsSection.Add(valueCell);

            valueCell = new SettingValueCell
            {
                Text = SR.Get("MaximumCousinDistance"),
                Expand = true
            };
            valueCell.SetBinding(SettingValueCell.ValueProperty, "MaxCousinDistance");
            valueCell.Tapped += async (object sender, TapEventArgs e) =>
            {
                // Same flow as the descendant-generations entry, with its own limits passed to the
                // popup.
                EntryPopup popup = new EntryPopup(SR.Get("MaximumCousinDistance"), AppContext.AppSettings.MaxCousinDistance.ToString(),
                    EntryPopup.EditType.Numeric, 2, 99, (object text, int action) =>
                    {
                        AppContext.AppSettings.MaxCousinDistance = int.Parse((string)text);
                        Settings.Write(AppContext.AppSettings);
                        Layout();
                    });
                await Navigation.PushPopupAsync(popup);
            };
            optionsSection.Add(valueCell);

            useExternalStorageSwitchCell = new SettingSwitchCell
            {
                Text = SR.Get("UseExternalStorage")
            };
            // With no removable volume, the base folder is forced to the app's external files
            // folder, the option is turned off and the switch is disabled.
            if (string.IsNullOrEmpty(GetExternalBaseFolder()))
            {
                AppContext.AppSettings.BaseFolder = MainActivity.Instance.GetExternalFilesDir(null).AbsolutePath;
                AppContext.AppSettings.UseExternalStorage = false;
                useExternalStorageSwitchCell.IsEnabled = false;
            }
            // The handler is set on the fresh cell of each layout; the label cell field below
            // still refers to the previous layout's cell until it is reassigned.
            useExternalStorageSwitchCell.Toggled = ExternalStorageToggled;
            useExternalStorageSwitchCell.SetBinding(SettingSwitchCell.ValueProperty, "UseExternalStorage");
            optionsSection.Add(useExternalStorageSwitchCell);

            baseFolderLabelValueCell = new SettingValueCell
            {
                Text = SR.Get("BaseFolder"),
                Expand = false
            };
            baseFolderLabelValueCell.SetBinding(Xamarin.Forms.Label.TextProperty, "BaseFolder");
            optionsSection.Add(baseFolderLabelValueCell);

            //
            // Colors
            //

            TableSection colorsSection = new TableSection(SR.Get("Colors"));
            tableView.Root.Add(colorsSection);

            // The int color is formatted as six hex digits, for example 0x3366CC becoming
            // "3366CC", then looked up among Settings.Colors values. A color not in the table
            // gives index -1.
            Color maleColor = Color.FromHex(string.Format("{0:X6}", AppContext.AppSettings.MaleColor));
            var maleSelectCell = new SettingColorPickerCell
            {
                Text = SR.Get("Male") + " " + SR.Get("Color"),
                Colors = Settings.Colors,
                SelectedIndex = Settings.Colors.Values.ToList<Color>().IndexOf(maleColor)
            };
            // After the initial index is set, the picker binds to the matching color-index
            // property on the settings.
            maleSelectCell.SetBinding(SettingColorPickerCell.SelectedIndexProperty, "MaleColorIndex");
            colorsSection.Add(maleSelectCell);

            Color femaleColor = Color.FromHex(string.Format("{0:X6}", AppContext.AppSettings.FemaleColor));
            var femaleSelectCell = new SettingColorPickerCell
            {
                Text = SR.Get("Female") + " " + SR.Get("Color"),
                Colors = Settings.Colors,
                SelectedIndex = Settings.Colors.Values.ToList<Color>().IndexOf(femaleColor)
            };
            femaleSelectCell.SetBinding(SettingColorPickerCell.SelectedIndexProperty, "FemaleColorIndex");
            colorsSection.Add(femaleSelectCell);

            Color unknownColor = Color.FromHex(string.Format("{0:X6}", AppContext.AppSettings.UnknownColor));
            var unknownSelectCell = new SettingColorPickerCell
            {
                Text = SR.Get("Unknown") + " " + SR.Get("Color"),
                Colors = Settings.Colors,
                SelectedIndex = Settings.Colors.Values.ToList<Color>().IndexOf(unknownColor)
            };
            unknownSelectCell.SetBinding(SettingColorPickerCell.SelectedIndexProperty, "UnknownColorIndex");
            colorsSection.Add(unknownSelectCell);

            //
            // Put it all together on the StackLayout...
            //
            Xamarin.Forms.StackLayout stack = new Xamarin.Forms.StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Children = { tableView }
            };

            Content = stack;

        }

        /// <summary>
        /// Picks the base folder: the app's external files folder by default, or the removable
        /// volume's folder when the switch is on and one exists. If none exists, the setting and
        /// the switch are turned back off. The label cell and DocumentsRoot are updated to match.
        /// </summary>
        void ExternalStorageToggled(object sender, bool on)
        {
            // Setting CellValue below may raise Toggled again; the flag makes that nested call
            // return at once.
            if (changing)
                return;
            changing = true;
            string baseFolder = MainActivity.Instance.GetExternalFilesDir(null).AbsolutePath;
            if (on)
            {
                string extBase = GetExternalBaseFolder();
                if (string.IsNullOrEmpty(extBase))
                {
                    AppContext.AppSettings.UseExternalStorage = false;
                    useExternalStorageSwitchCell.CellValue = false;
                }
                else
                    baseFolder = extBase;
            }
            AppContext.AppSettings.BaseFolder = baseFolder;
            // On the first layout this handler is attached before the label cell exists, so the
            // field can still be null.
            if (baseFolderLabelValueCell != null)
                baseFolderLabelValueCell.CellValue = baseFolder;
            // DocumentsRoot follows BaseFolder, so paths built from it, such as the crash context
            // file, use the new folder.
            AppContext.DocumentsRoot = AppContext.AppSettings.BaseFolder;
            changing = false;
        }

        /// <summary>
        /// Returns the first app files folder that does not lie under the primary external storage
        /// path, meaning it is on another volume, or an empty string if there is none.
        /// </summary>
        string GetExternalBaseFolder()
        {
            string baseFolder = "";
            // From KitKat on, Android lists one app files folder per volume, and an entry is null
            // when its volume is unavailable.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                var dirs = MainActivity.Instance.GetExternalFilesDirs(null);
                foreach (var dir in dirs)
                {
                    if (dir != null)
                    {
                        var str = dir.AbsolutePath;
                        if (!str.StartsWith(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath))
                        {
                            baseFolder = dir.AbsolutePath;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Before KitKat, the app-specific path is built under the SD card root found by
                // Util.FindExternalSdCard; a null root leaves the empty string.
                string rootPath = Util.FindExternalSdCard();
                if (rootPath != null)
                    baseFolder = rootPath + "/Android/data/uk.co.sylevio." + AppContext.AppName.ToLower() + "/files";
            }
            return baseFolder;
        }

        /// <summary>
        /// Saving here covers switch and color changes made through bindings, which are not written
        /// anywhere else on this page.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Settings.Write(AppContext.AppSettings);
        }
    }
}
