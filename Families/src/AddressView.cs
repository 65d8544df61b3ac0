/*
 * Shows one stored address as a page that switches between a read-only view and an edit form, and
 * writes each edit straight to the database. The constructor loads the address, pre-filling the
 * name from a person when the address is new, then builds the top toolbar and calls Layout. The
 * Edit/View toolbar button flips the editing flag and rebuilds both the toolbar and the page. In
 * edit mode each field's callback calls Save, which inserts a row on the first change to an
 * unsaved address, updates it, and notifies the caller's update delegate. View mode turns the
 * address, phone, email and home page cells into launchers for a geolocation page, the dialer,
 * mail and the browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Acr.UserDialogs;

using CustomExtensions;

using Families.Data;

using Rg.Plugins.Popup.Services;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Families
{
	public class AddressView : FamiliesContentPage
	{
		/// <summary>
		/// The record on screen. Save replaces it with the inserted row the first time an unsaved
		/// address is edited, and Trash replaces it with a blank Address.
		/// </summary>
		Data.Address address;
		/// <summary>
		/// Caller's callback. Save invokes it after each write, and Trash invokes it when
		/// unlinking.
		/// </summary>
		UpdateDelegate update;
		/// <summary>
		/// Written into the Kind column only when Save inserts a new row; existing rows keep their
		/// stored kind.
		/// </summary>
		Data.Address.AddressKind kind;
		/// <summary>
		/// Person id, used only by the constructor to pre-fill the name of a new address; 0 means
		/// no person.
		/// </summary>
		int idir;
		/// <summary>
		/// Shared database from AppContext. Its ReadOnly flag decides whether the Edit/View button
		/// is created at all.
		/// </summary>
		Database db = AppContext.DB;
		ToolbarItem editButton;
		/// <summary>
		/// False shows the read-only layout and true shows the edit form; only the toolbar toggle
		/// and the new-address case in the constructor change it.
		/// </summary>
		bool editing;

		string helpTitle = "AddressView";

		public AddressView(int idar, Data.Address.AddressKind kind, int idir, UpdateDelegate update)
		{
			this.update = update;
			this.kind = kind;
			this.idir = idir;

			address = db.GetAddress(idar);

			// An unsaved address linked to a person takes that person's name: given name G and
			// surname S give AddrName "G S" and AddrSort "S, G".
			if (address.IDAR == 0 && idir != 0)
			{
				Person person = db.GetPerson(idir);
				address.AddrName = person.GivenName + " " + person.Surname;
				address.AddrSort = person.Surname + ", " + person.GivenName;
			}

			this.Title = SR.Get("Address");

			AddTopToolbarAndMenu();

			// A new address opens straight in edit mode when the database is writable (editButton
			// exists only then). This runs after AddTopToolbarAndMenu, which built the button while
			// editing was still false, so its caption is corrected here.
			if (address.IDAR == 0 && editButton != null)
			{
				editing = true;
				editButton.Text = SR.Get("View");
			}

			Layout();
		}

		void AddTopToolbarAndMenu()
		{
			// Cleared first because the toggle calls this method again on every tap; without it,
			// Edit/View and help items would pile up.
			ToolbarItems.Clear();
			if (!db.ReadOnly)
			{
				// The caption names the mode a tap switches to: "Edit" while viewing, "View" while
				// editing.
				editButton = new ToolbarItem(SR.Get(editing ? "View" : "Edit"), null,
					() =>
					{
						editing = !editing;
						AddTopToolbarAndMenu();
						Layout();
					});

				ToolbarItems.Add(editButton);
			}

			AddHelp(helpTitle);
		}

		public override void Layout()
		{
			// True when the database is writable. Below, it lets the pictures editor show when no
			// images exist yet, and it is passed to the notes editor.
			bool b = !db.ReadOnly;

			// Every call builds a fresh table and replaces Content, so callbacks that change the
			// address call Layout again to refresh the displayed values.
			TableView table = new TableView
			{
				Intent = TableIntent.Data,
				HasUnevenRows = true,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin()
			};

			table.Root = new TableRoot();
			TableSection section = new TableSection();
			table.Root.Add(section);

			if (editing)
			{
				// In edit mode each entry writes its value into the address and calls Save at
				// once; there is no separate commit step.
				AddLabelValueEntry(section, SR.Get("Name"), address.AddrName, EntryPopup.EditType.Default, 0, 255, CapitalizationType.Words, true,
					delegate (string text)
					{
						address.AddrName = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("SortString"), address.AddrSort, EntryPopup.EditType.Default, 0, 255, CapitalizationType.Words, true,
					delegate (string text)
					{
						address.AddrSort = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("Address1"), address.Address1, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Words, true,
					delegate (string text)
					{
						address.Address1 = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("Address2"), address.Address2, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Words, true,
					delegate (string text)
					{
						address.Address2 = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("City"), address.City, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Words, true,
					delegate (string text)
					{
						address.City = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("StateProv"), address.State, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Words, true,
					delegate (string text)
					{
						address.State = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("PostalCode"), address.ZipCode, EntryPopup.EditType.Default, 0, 50, CapitalizationType.AllCharacters, true,
					delegate (string text)
					{
						address.ZipCode = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("Country"), address.Country, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Words, true,
					delegate (string text)
					{
						address.Country = text;
						Save();
					});

				LabelValueCell cell = new LabelValueCell(this, SR.Get("LatitudeLongitude"), address.GeoAddress.ToString(), 0, true);

				cell.Tapped += async delegate
				{					
					// After a new latitude/longitude is chosen, the address is saved and the page
					// is rebuilt so this cell shows the new coordinates.
					await PushPageAsync(new LatLongEditView(address.GeoAddress, geoData =>
					{
						address.GeoAddress = geoData;
						Save();
						Layout();
					}));
				};

				section.Add(cell);

				// The device-position cell is left out on devices whose model name contains
				// "kindle" or starts with "kf", compared in lower case.
				if (!AppContext.DeviceModel.ToLower().Contains("kindle") && !AppContext.DeviceModel.ToLower().StartsWith("kf"))
				{
					LabelValueCell geoCell = new LabelValueCell(this, SR.Get("GeoLocation"), "", 0, true);

					geoCell.Tapped += async delegate
					{
						// Latitude and longitude both exactly 0 count as not yet set, and the
						// geolocation page is told so.
						bool unspecifiedLatLon = address.GeoAddress.Latitude == 0 && address.GeoAddress.Longitude == 0;

						await PushPageAsync(new GeoLocationView(address.GeoAddress, unspecifiedLatLon, true, geoData =>
						{
							address.GeoAddress = geoData;
							Save();
							Layout();
						}));
					};

					section.Add(geoCell);
				}

				AddLabelValueEntry(section, SR.Get("Phone1"), address.Phone1, EntryPopup.EditType.Telephone, 0, 50, CapitalizationType.None, true,
					delegate (string text)
					{
						address.Phone1 = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("Phone2"), address.Phone2, EntryPopup.EditType.Telephone, 0, 50, CapitalizationType.None, true,
					delegate (string text)
					{
						address.Phone2 = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("Email"), address.Email, EntryPopup.EditType.Email, 0, 255, CapitalizationType.None, true,
					delegate (string text)
					{
						address.Email = text;
						Save();
					});

				AddLabelValueEntry(section, SR.Get("HomePage"), address.HomePage, EntryPopup.EditType.Url, 0, 50, CapitalizationType.None, true,
					delegate (string text)
					{
						address.HomePage = text;
						Save();
					});

				// Pictures need a stored row id, so they appear only after the address has been
				// saved, and then only if the database is writable or images already exist.
				if (address.IDAR != 0)
				{
					List<ImageInfo> imageInfoList = db.GetImages(address.IDAR, Database.MediaIdType.Address);

					if (b || imageInfoList.Count > 0)
					{
						AddLabelPicturesEditor(section, address.ToString(), address.IDAR, Database.MediaIdType.Address, imageInfoList, null);
					}
				}

				// Documents, audio and video cells each appear only when at least one item of that
				// type is attached. Each shows its count and opens a list of those items.
				List<ImageInfo> documentInfoList = db.GetMedia((int)Database.MediaType.Document, address.IDAR, Database.MediaIdType.Address);

				if (documentInfoList.Count > 0)
				{
					LabelValueCell documentsCell = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);

					documentsCell.Tapped += async delegate
					{
						await PushPageAsync(new MediaListView(Database.MediaType.Document, SR.Get("Documents"), address.AddrName, address.IDAR, Database.MediaIdType.Address, documentInfoList, null));
					};

					section.Add(documentsCell);
				}

				List<ImageInfo> audioInfoList = db.GetMedia((int)Database.MediaType.Audio, address.IDAR, Database.MediaIdType.Address);

				if (audioInfoList.Count > 0)
				{
					LabelValueCell audioCell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);

					audioCell.Tapped += async delegate
					{
						await PushPageAsync(new MediaListView(Database.MediaType.Audio, SR.Get("Audio"), address.AddrName, address.IDAR, Database.MediaIdType.Address, audioInfoList, null));
					};

					section.Add(audioCell);
				}

				List<ImageInfo> videoInfoList = db.GetMedia((int)Database.MediaType.Video, address.IDAR, Database.MediaIdType.Address);

				if (videoInfoList.Count > 0)
				{
					LabelValueCell videoCell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);

					videoCell.Tapped += async delegate
					{
						await PushPageAsync(new MediaListView(Database.MediaType.Video, SR.Get("Video"), address.AddrName, address.IDAR, Database.MediaIdType.Address, videoInfoList, null));
					};

					section.Add(videoCell);
				}

				AddLabelValueEditor(section, SR.Get("Notes"), address.AddrNotes ?? "", true, 0, 0, CapitalizationType.Sentences, b,
					delegate (object text, int extra)
					{
						address.AddrNotes = (string)text;
						Save();
					});

				// The private flag is stored as a byte, 1 for on and 0 for off. The switch is
				// offered only when the database is not flagged Gedcom.
				if (!db.Gedcom)
				{
					LabelSwitchCell privateCell = new LabelSwitchCell(SR.Get("Private"), address.Private == 1, false,
						delegate (object c, bool on)
						{
							address.Private = on ? (byte)1 : (byte)0;
							Save();
						});

					if (db.ReadOnly)
						privateCell.Enable(false);

					section.Add(privateCell);
				}
			}
			else
			{
				// In view mode the address cell shows the "mail" icon and reacts to taps only when
				// the formatted address is non-empty.
				string addr = address.ToString();
				LabelValueCell cell = new LabelValueCell(this, SR.Get("Address"), addr, Color.Black, 0, string.IsNullOrEmpty(addr) ? "" : "mail", 0);

				cell.Tapped += async delegate
				{
					if (!string.IsNullOrEmpty(address.ToString()))
					{
						bool unspecifiedLatLon = address.GeoAddress.Latitude == 0 && address.GeoAddress.Longitude == 0;

						// Unlike the edit path, a position chosen here is written with db.Update
						// directly, without Save's insert step or the update callback.
						await PushPageAsync(new GeoLocationView(address.GeoAddress, unspecifiedLatLon, false, g =>
						{
							address.GeoAddress = g;
							db.Update(address);
						}));
					}
				};

				section.Add(cell);

				LabelValueCell phone1Cell = new LabelValueCell(this, SR.Get("Phone1"), address.Phone1, Color.Black, 0, string.IsNullOrEmpty(address.Phone1) ? "" : "phone", 0);

				phone1Cell.Tapped += async delegate
				{
					if (!string.IsNullOrEmpty(address.Phone1))
					{
						// Spaces are stripped before dialing, so "12 34 56" becomes "tel:123456".
						await Xamarin.Essentials.Launcher.OpenAsync("tel:" + address.Phone1.Replace(" ",""));
					}
				};

				section.Add(phone1Cell);

				LabelValueCell phone2Cell = new LabelValueCell(this, SR.Get("Phone2"), address.Phone2, Color.Black, 0, string.IsNullOrEmpty(address.Phone2) ? "" : "phone", 0);

				phone2Cell.Tapped += async delegate
				{
					if (!string.IsNullOrEmpty(address.Phone2))
					{
						await Xamarin.Essentials.Launcher.OpenAsync("tel:" + address.Phone2.Replace(" ",""));
					}
				};

				section.Add(phone2Cell);

				LabelValueCell emailCell = new LabelValueCell(this, SR.Get("Email"), address.Email, Color.Black, 0, string.IsNullOrEmpty(address.Email) ? "" : "email", 0);

				emailCell.Tapped += async delegate
				{
					if (!string.IsNullOrEmpty(address.Email))
					{
						await Xamarin.Essentials.Launcher.OpenAsync("mailto:" + address.Email);
					}
				};

				section.Add(emailCell);

				LabelValueCell urlCell = new LabelValueCell(this, SR.Get("HomePage"), address.HomePage, Color.Black, 0, string.IsNullOrEmpty(address.HomePage) ? "" : "browser", 0);

				urlCell.Tapped += async delegate
				{
					if (!string.IsNullOrEmpty(address.HomePage))
					{
						string url = address.HomePage;
						if (!url.StartsWith("http"))
							url = "http://" + url;

						await Xamarin.Essentials.Launcher.OpenAsync(url);
					}
				};

				section.Add(urlCell);

				// The view branch has no IDAR check, so it also looks up images for an address
				// that has no row yet.
				List<ImageInfo> imageInfoList = db.GetImages(address.IDAR, Database.MediaIdType.Address);

				if (b || imageInfoList.Count > 0)
				{
					AddLabelPicturesEditor(section, address.ToString(), address.IDAR, Database.MediaIdType.Address, imageInfoList, null);
				}

				List<ImageInfo> documentInfoList = db.GetMedia((int)Database.MediaType.Document, address.IDAR, Database.MediaIdType.Address);

				if (documentInfoList.Count > 0)
				{
					LabelValueCell documentsCell = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);

					documentsCell.Tapped += async delegate
					{
						await PushPageAsync(new MediaListView(Database.MediaType.Document, SR.Get("Documents"), address.AddrName, address.IDAR, Database.MediaIdType.Address, documentInfoList, null));
					};

					section.Add(documentsCell);
				}

				List<ImageInfo> audioInfoList = db.GetMedia((int)Database.MediaType.Audio, address.IDAR, Database.MediaIdType.Address);

				if (audioInfoList.Count > 0)
				{
					LabelValueCell audioCell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);

					audioCell.Tapped += async delegate
					{
						await PushPageAsync(new MediaListView(Database.MediaType.Audio, SR.Get("Audio"), address.AddrName, address.IDAR, Database.MediaIdType.Address, audioInfoList, null));
					};

					section.Add(audioCell);
				}

				List<ImageInfo> videoInfoList = db.GetMedia((int)Database.MediaType.Video, address.IDAR, Database.MediaIdType.Address);

				if (videoInfoList.Count > 0)
				{
					LabelValueCell videoCell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);

					videoCell.Tapped += async delegate
					{
						await PushPageAsync(new MediaListView(Database.MediaType.Video, SR.Get("Video"), address.AddrName, address.IDAR, Database.MediaIdType.Address, videoInfoList, null));
					};

					section.Add(videoCell);
				}

				// Notes edited in view mode are written with db.Update directly rather than
				// through Save.
				AddLabelValueEditor(section, SR.Get("Notes"), address.AddrNotes ?? "", true, 0, 0, CapitalizationType.Sentences, b,
					delegate (object text, int extra)
					{
						address.AddrNotes = (string)text;
						db.Update(address);
					});
			}

			StackLayout stackLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };
			stackLayout.Children.Add(table);

			// The bottom toolbar with the trash button exists only in edit mode.
			if (editing)
				stackLayout.Children.Add(AddBottomToolbar(this));

			Content = stackLayout;
		}

		// Bottom Toolbar
		StackLayout AddBottomToolbar(ContentPage page)
		{
			// Builds the edit-mode bottom bar. An expanding empty label pushes the trash button to
			// the right end, and the bar is also kept in the toolbar member.
			ToolbarImageButton tiedButton = new ToolbarImageButton("trash");

			tiedButton.Up += (sender, e) =>
			{
				Trash();
			};

			toolbar = Util.BottomToolbar(this);
			toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
			toolbar.Children.Add(tiedButton);

			return toolbar;
		}

		async void Trash()
		{
			// On Unlink the stored row is left in place. The caller's delegate receives a blank
			// Address with update type 0, and then the page closes.
			bool ok = await DisplayAlert("", SR.Get("UnlinkFromMasterAddressList"), SR.Get("Unlink"), SR.Get("Cancel"));

			if (!ok)
				return;

			address = new Data.Address();
			update(address, 0);
			await Navigation.PopAsync();
		}

		void Save()
		{
			// On the first save of an unsaved address, a default row is inserted to obtain an id.
			// The kind and the edited fields are copied onto it, with coordinates carried by
			// Latitude and Longitude. It then replaces address, so later saves update the same
			// row.
			if (address.IDAR == 0)
			{
				Data.Address ad = db.InsertDefault<Data.Address>();
				ad.Kind = (byte)kind;
				ad.AddrName = address.AddrName;
				ad.AddrSort = address.AddrSort;
				ad.Address1 = address.Address1;
				ad.Address2 = address.Address2;
				ad.City = address.City;
				ad.State = address.State;
				ad.ZipCode = address.ZipCode;
				ad.Country = address.Country;
				ad.Phone1 = address.Phone1;
				ad.Phone2 = address.Phone2;
				ad.Email = address.Email;
				ad.HomePage = address.HomePage;
				ad.AddrNotes = address.AddrNotes;
				ad.Private = address.Private;
				ad.Latitude = address.Latitude;
				ad.Longitude = address.Longitude;

				address = ad;
			}

			// Runs for new and existing rows alike, so the values copied onto an inserted row are
			// written here; then the caller is told, with UpdateType.Rename.
			db.Update(address);

			if (update != null)
				update(address, UpdateType.Rename);
		}

		bool AddressSpecified()
		{
			// True once the address has a stored id or any text field is non-empty; Private and
			// the coordinates are not considered.
			return (address.IDAR != 0 ||
				!String.IsNullOrEmpty(address.Address1) ||
				!String.IsNullOrEmpty(address.Address2) ||
				!String.IsNullOrEmpty(address.AddrName) ||
				!String.IsNullOrEmpty(address.AddrNotes) ||
				!String.IsNullOrEmpty(address.City) ||
				!String.IsNullOrEmpty(address.Country) ||
				!String.IsNullOrEmpty(address.Email) ||
				!String.IsNullOrEmpty(address.HomePage) ||
				!String.IsNullOrEmpty(address.Phone1) ||
				!String.IsNullOrEmpty(address.Phone2) ||
				!String.IsNullOrEmpty(address.State) ||
				!String.IsNullOrEmpty(address.ZipCode));
		}
	}
}
