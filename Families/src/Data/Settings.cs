using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
#if __IOS__
using Families.iOS;
#endif
#if __ANDROID__
using Families.Droid;
#endif
namespace Families.Data
{
    public class Settings
    {
        public static string[] IdTypeStrings = new string[] { "RIN", "User ID", "AFN", "FamilySearch ID", "Find A Grave ID" };

        public static string[] DateFormats = new string[] { "dd MMM yyyy", "dd. MMM. yyyy", "MMM dd, yyyy",
                                                            "dd/MM/yyyy", "MM/dd/yyyy", "yyyy/MM/dd"};
        public static string[] DisplayDateFormats = new string[] { "21 Jan 1910", "21. Jan. 1910", "Jan 21, 1910",
                                                            "21/01/1910", "01/21/1910", "1910/01/21"};
        public static Dictionary<string, Color> Colors = new Dictionary<string, Color>()
                                                            {
                                                            { "Aqua", Color.Aqua },
                                                            { "Black", Color.Black },
                                                            { "Blue", Color.Blue },
                                                            { "Blue Grey", Color.FromHex("#607D8B") },
                                                            { "Brown", Color.FromHex("#795548") },
                                                            { "Fuchsia", Color.Fuchsia },
                                                            { "Cyan", Color.FromHex("#00BCD4") },
                                                            { "Dark Orange", Color.FromHex("#FF5722") },
                                                            { "Dark Purple", Color.FromHex("#673AB7") },
                                                            { "Gray", Color.Gray },
                                                            { "Green", Color.Green },
                                                            { "Indigo", Color.FromHex("#3F51B5") },
                                                            { "Light Blue", Color.FromHex("#02A8F3") },
                                                            { "Light Green", Color.FromHex("#8AC249") },
                                                            { "Light Gray", Color.FromHex("#D3D3D3") },
                                                            { "Lime", Color.Lime },
                                                            { "Maroon", Color.Maroon },
                                                            { "Navy", Color.Navy },
                                                            { "Olive", Color.Olive },
                                                            { "Orange", Color.FromHex("#FF9800") },
                                                            { "Pink", Color.FromHex("#E91E63") },
                                                            { "Purple", Color.Purple },
                                                            { "Red", Color.Red },
                                                            { "Silver", Color.Silver },
                                                            { "Teal", Color.Teal },
                                                            { "White", Color.White },
                                                            };
        // Parameterless constructor for serialization only.
        public Settings()
        {

        }
        private bool orderEventsByDate = true;
        public bool SurnameInUppercase { get; set; }

        public bool SurnameInSlashes { get; set; }

        public bool ShowIdAfterName { get; set; }

        public enum IdType { Rin, UserId, AFN, FamilySearchId, FindAGrave };
        public IdType DisplayIdType { get; set; }

        public bool ShowHalfKids { get; set; }

        public bool ShowShortLocations { get; set; }

        public bool IncludeMarriedNames { get; set; }

        public bool IncludeAlternateNames { get; set; }

        public bool Lds { get; set; }

        public bool OrderEventsByDate
        {
            get
            {
                return orderEventsByDate;
            }
            set
            {
                orderEventsByDate = value;
            }
        }

        public enum DateFormatType { DDMMMYYYY, DDMMMYYYYDotted, MMMDDYYYY, DDMMYYYY, MMDDYYYY, YYYYMMDD }

        public DateFormatType DateFormat { get; set; }

        public string DateFormatString
        {
            get { return DateFormats[(int)DateFormat]; }
        }
        public string DisplayDateFormatString
        {
            get { return DisplayDateFormats[(int)DateFormat]; }
        }

        public int DateFormatInt
        {
            get { return (int)DateFormat; }
            set { DateFormat = (DateFormatType)value; }
        }

        public int IdTypeInt
        {
            get { return (int)DisplayIdType; }
            set { DisplayIdType = (IdType)value; }
        }
        public int MaxDescendantGenerations { get; set; }

        public int MaxCousinDistance { get; set; }

        // The max font size that can be used (used by PersonItem.ItemFontSizeSmall and PersonItem.ItemFontSizeMicro).
        public int MaxFontSize { get; set; }

        public int MaleColor { get; set; }
        public int FemaleColor { get; set; }
        public int UnknownColor { get; set; }
        public int ToolbarColor { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public int MaleColorIndex
        {
            get
            {
                Color color = Color.FromHex(string.Format("{0:X6}", MaleColor));
                return Colors.Values.ToList().IndexOf(color);
            }
            set { MaleColor = Util.ColorToHex(Colors.Values.ElementAt(value)); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int FemaleColorIndex
        {
            get
            {
                Color color = Color.FromHex(string.Format("{0:X6}", FemaleColor));
                return Colors.Values.ToList().IndexOf(color);
            }
            set { FemaleColor = Util.ColorToHex(Colors.Values.ElementAt(value)); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int UnknownColorIndex
        {
            get
            {
                Color color = Color.FromHex(string.Format("{0:X6}", UnknownColor));
                return Colors.Values.ToList().IndexOf(color);
            }
            set { UnknownColor = Util.ColorToHex(Colors.Values.ElementAt(value)); }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int ToolbarColorIndex
        {
            get
            {
                Color color = Color.FromHex(string.Format("{0:X6}", ToolbarColor));
                return Colors.Values.ToList().IndexOf(color);
            }
            set { ToolbarColor = Util.ColorToHex(Colors.Values.ElementAt(value)); }
        }

        public bool UseExternalStorage { get; set; }

        public string BaseFolder { get; set; }

        public string LocationSortOrder { get; set; }

        public List<string> ToDoCategories { get; set; }

        public List<string> ToDoLocalities { get; set; }

        public List<string> ToDoStatuses { get; set; }

        public List<string> ToDoTypes { get; set; }

        public List<string> ToDoTagged { get; set; }

        public List<string> ToDoPriorities { get; set; }

        public List<string> ToDoSortOrder { get; set; }

        public List<string> ReadOnlyFiles { get; set; }

        public string DropboxAccessToken { get; set; }

        public static Settings Read()
        {
#if WINDOWS_UWP
            return UWPUtilities.ConvertSettingsFileToSettings();
#endif
#if __IOS__
            return Preferences.ConvertPreferencesToSettings(MainActivity.Instance);
#endif
#if __ANDROID__
            return Util.ConvertPreferencesToSettings(MainActivity.Instance);
#endif
        }

        public static void Write(Settings settings)
        {
#if WINDOWS_UWP
            UWPUtilities.ConvertSettingsToSettingsFile();
#endif
            try
            {
#if __ANDROID__
                Util.ConvertSettingsToPreferences(MainActivity.Instance);
#endif
#if __IOS__
                Preferences.ConvertSettingsToPreferences(MainActivity.Instance);
#endif
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
    }
}
