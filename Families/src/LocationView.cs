/*
 * Each Layout rebuilds the whole table from locationInfo. Every field's callback writes into
 * locationInfo and calls Save, and the position callbacks also call Layout so the new values show.
 * The Edit/View button flips editing and rebuilds both the toolbar and the table.
 */
using System;
using Families.Data;
using Xamarin.Forms;

namespace Families
{
	/// <summary>
	/// Shows one master-list location and, in edit mode, edits it. An IDLR of 1 or less means a
	/// new location, which opens in edit mode and is stored on its first change. After every
	/// change the caller is told the location's IDLR.
	/// </summary>
	public class LocationView : FamiliesContentPage
	{
		LocationInfo locationInfo;
		UpdateDelegate update;
		Database db = AppContext.DB;
		bool editing;

		string helpTitle = "LocationView";

		public LocationView(int idlr, bool editing, UpdateDelegate update)
		{
			this.update = update;
			locationInfo = db.GetLocationInfo(idlr);
			// A read-only file never edits, even for a new location; on a writable file, idlr 0
			// with editing false still opens in edit mode.
			this.editing = (editing || idlr <= 1) && !db.ReadOnly;
			Title = SR.Get("Location");
			AddTopToolbarAndMenu();
			Layout();
		}

		void AddTopToolbarAndMenu()
		{
			// Clear is needed because the toggle calls this method again; without it, each toggle
			// would add another button.
			ToolbarItems.Clear();
			if (!db.ReadOnly)
			{
				ToolbarItems.Add(new ToolbarItem(SR.Get(editing ? "View" : "Edit"), null, () =>
				{
					editing = !editing;
					AddTopToolbarAndMenu();
					Layout();
				}));
			}
			AddHelp(helpTitle);
		}

		public override void Layout()
		{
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

			AddLabelValueEntry(section, SR.Get("Location"), locationInfo.Location, EntryPopup.EditType.Default, 1, 255, CapitalizationType.Words, editing,
				delegate (string text)
				{
					locationInfo.Location = text;
					Save();
				});
			AddLabelValueEntry(section, SR.Get("ShortName"), locationInfo.ShortName, EntryPopup.EditType.Default, 0, 255, CapitalizationType.Words, editing,
				delegate (string text)
				{
					locationInfo.ShortName = text;
					Save();
				});
			AddLabelValueEntry(section, SR.Get("LocationSort"), locationInfo.SortedLocation, EntryPopup.EditType.Default, 0, 255, CapitalizationType.Words, editing,
				delegate (string text)
				{
					locationInfo.SortedLocation = text;
					Save();
				});

			// Only in edit mode does this cell open LatLongEditView, whose callback saves and
			// redraws so the new coordinates show.
			LabelValueCell latLongCell = new LabelValueCell(this, SR.Get("LatitudeLongitude"), locationInfo.GeoAddress.ToString(), 0, editing);
			if (editing)
			{
				latLongCell.Tapped += async delegate
				{
					await PushPageAsync(new LatLongEditView(locationInfo.GeoAddress, geoData =>
					{
						locationInfo.GeoAddress = geoData;
						Save();
						Layout();
					}));
				};
			}
			section.Add(latLongCell);

			// This cell is always tappable, so the place can be seen in view mode too; editing
			// decides whether GeoLocationView offers the current location.
			LabelValueCell geoCell = new LabelValueCell(this, SR.Get("GeoLocation"), "", 0, true);
			geoCell.Tapped += async delegate
			{
				// A position of exactly 0, 0 counts as unset, so GeoLocationView hides the
				// coordinates.
				bool unspecifiedLatLon = locationInfo.GeoAddress.Latitude == 0 && locationInfo.GeoAddress.Longitude == 0;
				await PushPageAsync(new GeoLocationView(locationInfo.GeoAddress, unspecifiedLatLon, editing, geoData =>
				{
					locationInfo.GeoAddress = geoData;
					Save();
					Layout();
				}));
			};
			section.Add(geoCell);

			AddLabelValueEditor(section, SR.Get("Notes"), locationInfo.Notes ?? "", false, 0, 0, CapitalizationType.Sentences, editing,
				delegate (object text, int extra)
				{
					locationInfo.Notes = (string)text;
					Save();
				});

			Content = table;
		}

		/// <summary>
		/// Stores a new location on its first change and updates it afterwards.
		/// </summary>
		void Save()
		{
			// The next Save goes to Update only once Insert has left locationInfo with an IDLR
			// above 1.
			if (locationInfo.IDLR <= 1)
			{
				db.Insert(locationInfo);
			}
			else
			{
				db.Update(locationInfo);
			}
			// Callers may pass null; otherwise each save reports the IDLR as a Rename.
			if (update != null)
				update(locationInfo.IDLR, UpdateType.Rename);
		}
	}
}
