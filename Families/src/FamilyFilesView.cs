using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Families.Data;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace Families
{
	/// <summary>
	/// The start page: the family files in DocumentsRoot, each with its context actions (see
	/// FamilyFileCell), the one open last in bold. Tapping a file opens it in the current view.
	/// Its toolbar leads to the settings and to Sync.
	/// </summary>
	public class FamilyFilesView : FamiliesContentPage
	{
		const string helpTitle = "FamilyFilesView";

		public FamilyFilesView()
		{
			Title = AppContext.AppName;
			ToolbarItems.Add(new ToolbarItem(SR.Get("Settings"), null, async () => await PushPageAsync(new SettingsView())));
			ToolbarItems.Add(new ToolbarItem(SR.Get("Sync"), null, async () => await PushPageAsync(new SyncView())));
			AddHelp(helpTitle);
		}

		/// <summary>
		/// The list is read again each time the page shows, so files added, renamed or opened
		/// meanwhile show as they are.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			Layout();
		}

		public override void Layout()
		{
			var files = new List<FamilyFileInfo>();
			if (Directory.Exists(AppContext.DocumentsRoot))
			{
				foreach (string path in Directory.GetFiles(AppContext.DocumentsRoot, "*.sqlite").OrderBy(p => p))
				{
					// A file Database refuses is listed too, so opening it tells why.
					FamilyFileInfo info = Database.GetFileStatus(path) ?? new FamilyFileInfo { Filename = path, DisplayName = Path.GetFileNameWithoutExtension(path) };
					info.LogoSource = ImageSource.FromFile("icon.png");
					info.FontAttributes = info.DisplayName == AppContext.DatabaseName ? FontAttributes.Bold : FontAttributes.None;
					info.EnableText = SR.Get(info.ReadOnly ? "EnableUpdates" : "DisableUpdates");
					files.Add(info);
				}
			}
			var listView = new ListView
			{
				ItemTemplate = new DataTemplate(typeof(FamilyFileCell)),
				ItemsSource = files,
				BackgroundColor = Color.White
			};
			listView.ItemTapped += (sender, e) => Open((FamilyFileInfo)e.Item);
			Content = listView;
		}

		async void Open(FamilyFileInfo info)
		{
			Database db;
			try
			{
				db = new Database(info.Filename, false);
			}
			catch (Exception ex)
			{
				await DisplayAlert(SR.Get("InvalidFamilyFile"), ex.Message, SR.Get("OK"));
				return;
			}
			AppContext.DB = db;
			AppContext.DatabaseName = info.DisplayName;
			AppContext.Initialize();
			DisplayView(false);
		}

		public void DeleteFamilyFile(FamilyFileInfo info)
		{
			File.Delete(info.Filename);
			AppContext.AppSettings.ReadOnlyFiles.Remove(info.DisplayName);
			Settings.Write(AppContext.AppSettings);
			Layout();
		}

		/// <summary>
		/// Asks for the new name; a name another file has already is refused.
		/// </summary>
		public async Task RenameFamilyFile(FamilyFileInfo info)
		{
			await Navigation.PushPopupAsync(new EntryPopup(SR.Get("RenameFamilyFile"), info.DisplayName, EntryPopup.EditType.Default, 1, 100, CapitalizationType.None,
				async (text, action) =>
				{
					string name = ((string)text).Trim();
					string path = Path.Combine(Path.GetDirectoryName(info.Filename), name + Path.GetExtension(info.Filename));
					if (name == info.DisplayName)
						return;
					if (name.Length == 0)
					{
						await DisplayAlert(SR.Get("InvalidFilename"), SR.Get("EnterNewFamilyFileName"), SR.Get("OK"));
						return;
					}
					if (File.Exists(path))
					{
						await DisplayAlert(SR.Get("DuplicateFilename"), SR.Get("FilenameExists"), SR.Get("OK"));
						return;
					}
					File.Move(info.Filename, path);
					if (AppContext.AppSettings.ReadOnlyFiles.Remove(info.DisplayName))
						AppContext.AppSettings.ReadOnlyFiles.Add(name);
					Settings.Write(AppContext.AppSettings);
					Layout();
				}));
		}

		/// <summary>
		/// Marks the file read-only in the settings, or lets it be changed again.
		/// </summary>
		public void ToggleReadonly(FamilyFileInfo info)
		{
			if (!AppContext.AppSettings.ReadOnlyFiles.Remove(info.DisplayName))
				AppContext.AppSettings.ReadOnlyFiles.Add(info.DisplayName);
			Settings.Write(AppContext.AppSettings);
			Layout();
		}
	}
}
