/*
 * Shows one genealogy event as an editable form, or as the list of people who share that event,
 * and writes every edit back through the shared database object. The first constructor pages
 * through a caller's list of event ids and reports renames and deletions through a delegate; the
 * second opens the sharer list for a single event. Each Layout call reloads the event with
 * GetEvent and then rebuilds the whole table, so edits made on pages pushed from here show up when
 * the page reappears. Negative ids stand for vital events (birth, christening, death, burial,
 * marriage) stored on person or couple records, so every save is routed to the event, couple or
 * person row.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;
using DeviceOrientation.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using Rg.Plugins.Popup.Pages;

namespace Families
{
	public class EventView : FamiliesContentPage
	{
		/// <summary>
		/// Set by GetEventLinks to the display name of the event's owner when the event has at
		/// least one sharer link; left unchanged when it has none.
		/// </summary>
		public string OwnerText { get; set; }

		Database db = AppContext.DB;

		string title;
		/// <summary>
		/// Same list object the caller passed in, so DeleteEvent's RemoveAt also shrinks the
		/// caller's list; null in shared mode, which is why the paging toolbar is built only when
		/// sharedWith is false.
		/// </summary>
		List<int> eventIds;
		/// <summary>
		/// Position in eventIds of the event on screen; moved by the back and forward buttons and
		/// clamped after a delete.
		/// </summary>
		int index;
		Database.IdType idType;
		/// <summary>
		/// Id of the person or couple whose events are shown; compared with evt.IDIR and link IDIR
		/// values to pick the layout and to leave that record out of the "shared with" text.
		/// </summary>
		int idimr;
		/// <summary>
		/// Called with (evt, UpdateType.Rename) after a description, date or place edit, and with
		/// (index, UpdateType.Delete) after a delete; null in shared mode, where LayoutEvent is not
		/// reached.
		/// </summary>
		UpdateDelegate update;

		/// <summary>
		/// Event link id opened in shared mode; GetEvent uses it instead of eventIds[index].
		/// </summary>
		int id;
		bool sharedWith;

		/// <summary>
		/// Current event, replaced on every Layout; for a marriage it is built in memory from the
		/// couple record, not read from an event table.
		/// </summary>
		Data.Event evt;
		/// <summary>
		/// Kept as a field so DeleteEvent can put the type name in its confirmation title;
		/// LayoutSharerList uses its own local of the same name and leaves this one unchanged.
		/// </summary>
		string eventTypeName;

		TableView tableView;

		/// <summary>
		/// Owner fields are filled by GetIds from the first sorted sharer link and read by
		/// LayoutSharerList to label the owner's row.
		/// </summary>
		int ownerIDIMD;
		int ownerIDIMR;
		int ownerIDType;
		string helpTitle;

		public EventView(string title, List<int> eventIds, int index, Database.IdType idType, int idimr, UpdateDelegate update)
		{
			this.title = title;
			this.eventIds = eventIds;
			this.index = index;
			this.idType = idType;
			this.idimr = idimr;
			this.update = update;
			sharedWith = false;

			Title = SR.Get("EventsFacts");
			helpTitle = "EventView";
			AddTopToolbarAndMenu();
		}

		public EventView(int id, Database.IdType idType, int idimr)
		{
			this.id = id;
			this.idType = idType;
			this.idimr = idimr;
			sharedWith = true;

			Title = SR.Get("SharedEvent");
			helpTitle = "SharedEventView";
			AddTopToolbarAndMenu();
		}

#region Layout
		void AddTopToolbarAndMenu()
		{
			if (sharedWith && !db.ReadOnly)
			{
				// The add button appears only in shared mode on a writable database, because
				// adding a sharer needs the sharer-list layout to show the new row.
				ToolbarItem addItem = new ToolbarItem(string.Format(SR.Get("Add"), ""), "add", () => { AddSharer(); });
				ToolbarItems.Add(addItem);
			}

			AddHelp(helpTitle);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Re-layout on every device rotation while the page is visible; OnDisappearing removes
			// the subscription so a page that is hidden or popped no longer rebuilds.
			MessagingCenter.Subscribe<DeviceOrientationChangeMessage>(this, DeviceOrientationChangeMessage.MessageId, (message) =>
			{
				Layout();
			});

			// Also builds the content on each appearance, so changes saved on a child page
			// (editors, sources, media) are reloaded from the database.
			Layout();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			MessagingCenter.Unsubscribe<DeviceOrientationChangeMessage>(this, DeviceOrientationChangeMessage.MessageId);
		}

		public override void Layout()
		{
			// Must run first: both layouts and the bottom toolbar read evt.
			GetEvent();

			if (sharedWith)
			{
				LayoutSharerList();
			}
			else if (db.Legacy8Plus && (idType == Database.IdType.IndividualEvent) && (evt.IDIR != idimr))
			{
				LayoutSharerList();
			}
			else
			{
				LayoutEvent();
			}

			StackLayout layout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Vertical };
			layout.Children.Add(tableView);

			// The bottom toolbar reads eventIds, which only the list constructor sets, so it is
			// added only outside shared mode.
			if (!sharedWith)
			{
				layout.Children.Add(AddBottomToolbar(this));
			}

			Content = layout;
		}

		public StackLayout AddBottomToolbar(ContentPage page)
		{
			ToolbarImageButton backButton = new ToolbarImageButton("backward") { HorizontalOptions = LayoutOptions.CenterAndExpand };
			// Paging only moves index and calls Layout, which reloads evt and rebuilds the whole
			// page, toolbar included.
			backButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
			{
				if (index > 0)
				{
					index--;
					Layout();
				}
				backButton.Opacity = (index > 0) ? 1.0 : 0.5;
			};
			// Dims a button to half opacity at its end of the list; with 3 ids and index 0 the
			// back button is 0.5 and forward is 1.0, and at index 2 it is the other way round.
			backButton.Opacity = (index > 0) ? 1.0 : 0.5;

			Label countLabel = new Label
			{
				Text = string.Format("{0} {1} {2}", index + 1, SR.Get("of"), eventIds.Count),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				VerticalTextAlignment = TextAlignment.Center
			};

			ToolbarImageButton forwardButton = new ToolbarImageButton("forward") { HorizontalOptions = LayoutOptions.CenterAndExpand };
			forwardButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
			{
				if (index < eventIds.Count - 1)
				{
					index++;
					Layout();
				}
				forwardButton.Opacity = (index < eventIds.Count - 1) ? 1.0 : 0.5;
			};
			forwardButton.Opacity = (index < eventIds.Count - 1) ? 1.0 : 0.5;

			// Empty labels and an invisible button pad the row so the arrows and the "n of m"
			// count stay centred whether or not the trash button follows.
			toolbar = Util.BottomToolbar(this);
			toolbar.Children.Add(new Label());
			toolbar.Children.Add(new ToolbarImageButton("invisible"));
			toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });
			toolbar.Children.Add(backButton);
			toolbar.Children.Add(new Label());
			toolbar.Children.Add(countLabel);
			toolbar.Children.Add(new Label());
			toolbar.Children.Add(forwardButton);
			toolbar.Children.Add(new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

			// Only user-created events (positive IDER) can be deleted here; vital events and
			// marriages get an invisible placeholder of the same size.
			if (!db.ReadOnly && evt.IDER > 0)
			{
				ToolbarImageButton deleteButton = new ToolbarImageButton("trash");
				deleteButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) => { DeleteEvent(); };
				toolbar.Children.Add(deleteButton);
			}
			else
			{
				toolbar.Children.Add(new ToolbarImageButton("invisible"));
			}

			toolbar.Children.Add(new Label());

			return toolbar;
		}

		void LayoutEvent()   // Non-shared event
		{
			bool allowChanges = !db.ReadOnly;

			bool showDescription = true;
			bool showDate = true;
			bool showPlace = true;

			Data.Person person = null;
			Data.Couple couple = null;

			Data.EvtType eventType = null;
			// Vital and marriage events have no event type row, so description is hidden and date
			// and place are always shown.
			if (evt.IDER < 0)  // event type rules don't apply to special events
			{
				showDescription = false;
				showDate = true;
				showPlace = true;
			}
			else
			{
				eventType = db.GetEventType(evt.IDET);
				if (eventType != null)
				{
					// For user-created events the type's 1/0 flags decide which of the three rows
					// appear; if the type is not found, all three stay visible.
					showDescription = eventType.ShowDescription == 1;
					showDate = eventType.ShowDate == 1;
					showPlace = eventType.ShowPlace == 1;
				}
			}

			eventTypeName = "";
			var specialType = Data.Event.SpecialEventType.None;
			if (evt.IDER < 0)
			{
				// Special individual or marriage event
				if (evt.IDER == -1)
				{
					specialType = Data.Event.SpecialEventType.Marriage;
					eventTypeName = SR.Get("Marriage");
					// For the marriage event GetEvent put the couple's IDMR into evt.IDIR, so this
					// loads the same couple that later receives the date, place, notes and address
					// edits.
					couple = db.GetMarriage(evt.IDIR);
				}
				else
				{
					// Unary minus binds before %, so this is (-IDER) % 4: IDER -6 gives 2, and
					// IDER -2 gives 2 as well, so ids four apart map to the same kind.
					specialType = (Data.Event.SpecialEventType)(-evt.IDER % 4);
					if (specialType == Data.Event.SpecialEventType.Birth)
					{
						eventTypeName = SR.Get("Birth");
					}
					else if (specialType == Data.Event.SpecialEventType.Chris)
					{
						eventTypeName = SR.Get("Christening");
					}
					else if (specialType == Data.Event.SpecialEventType.Death)
					{
						eventTypeName = SR.Get("Death");
					}
					else if ((specialType == Data.Event.SpecialEventType.Buried) && (evt.Cremated == 0))
					{
						eventTypeName = SR.Get("Buried");
					}
					else if ((specialType == Data.Event.SpecialEventType.Buried) && (evt.Cremated != 0))
					{
						eventTypeName = SR.Get("Cremated");
					}

					person = db.GetPerson(evt.IDIR);
				}
			}
			else
			{
				// eventType can only be null here if GetEventType found nothing, in which case
				// this line throws.
				eventTypeName = eventType.EventType;
				person = db.GetPerson(evt.IDIR);
			}

			tableView = new TableView
			{
				Intent = TableIntent.Form,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin(),
				HasUnevenRows = true
			};

			tableView.Root = new TableRoot();
			TableSection section = new TableSection(title);
			tableView.Root.Add(section);

			section.Add(new LabelValueCell(this, SR.Get("Type"), eventTypeName, 0, false));

			if (specialType == Data.Event.SpecialEventType.Death)
			{
				// The cause is shown from the event but saved on the person record, since the
				// death event's data lives on the person.
				LabelValueCell causeCell = new LabelValueCell(this, SR.Get("Cause"), evt.DeathCause, 0, allowChanges);
				if (allowChanges)
				{
					causeCell.Tapped += async (a, c) =>
					{
						await PushPageAsync(new EditorView(SR.Get("Cause"), evt.DeathCause, true, CapitalizationType.Sentences, 0, 255, (text) =>
						{
							person.DeathCause = text;
							db.UpdatePerson(person);
							causeCell.SetText(text);
						}));
					};
				}
				section.Add(causeCell);
			}
			else if (specialType == Data.Event.SpecialEventType.Buried)
			{
				// The switch starts from person.Cremated, not evt.Cremated, and saves straight to
				// the person; the heading is not refreshed until the next Layout.
				LabelSwitchCell crematedCell = new LabelSwitchCell(SR.Get("Cremated"), person.Cremated == 1, false, (cell, on) =>
				{
					person.Cremated = on ? 1 : 0;
					db.UpdatePerson(person);
				});
				crematedCell.Enable(allowChanges);
				section.Add(crematedCell);
			}

			if (showDescription)
			{
				// In read-only mode an empty description row is shown but not tappable; with
				// changes allowed it is always tappable so a value can be added.
				bool haveDescription = allowChanges || (!string.IsNullOrEmpty(evt.Description));
				LabelValueCell descriptionCell = new LabelValueCell(this, SR.Get("Description"), evt.Description, 0, haveDescription);
				if (haveDescription)
				{
					descriptionCell.Tapped += async (a, c) =>
					{
						await PushPageAsync(new EditorView(SR.Get("Description"), evt.Description, true, CapitalizationType.Sentences, 0, 255, (text) =>
						{
							evt.Description = text;
							db.Update(evt);
							descriptionCell.SetText(text);
							// The cell is updated in place, and the page is rebuilt only when the
							// new text makes the cell taller.
							if (Util.CellHeightIncreased(this, descriptionCell, text)) Layout();
							update(evt, UpdateType.Rename);
						}));
					};
				}
				section.Add(descriptionCell);
			}

			if (showDate)
			{
				// The callback copies the date into evt in every case, but persists it to the
				// event row, the couple row or the person row depending on which kind of event
				// this is.
				AddLabelValueDateEntry(section, SR.Get("Date"), evt.EventD, 0, 100, allowChanges, (dateD, dateSD) =>
				{
					evt.EventD = (string)dateD;
					evt.EventSD = dateSD;
					if (specialType == Data.Event.SpecialEventType.None)
					{
						db.Update(evt);
					}
					else if (specialType == Data.Event.SpecialEventType.Marriage)
					{
						couple.MarD = (string)dateD;
						couple.MarSD = dateSD;
						db.UpdateMarriage(couple);
					}
					else
					{
						if (specialType == Data.Event.SpecialEventType.Birth)
						{
							person.BirthD = (string)dateD;
							person.BirthSD = dateSD;
						}
						else if (specialType == Data.Event.SpecialEventType.Chris)
						{
							person.ChrisD = (string)dateD;
							person.ChrisSD = dateSD;
						}
						else if (specialType == Data.Event.SpecialEventType.Death)
						{
							person.DeathD = (string)dateD;
							person.DeathSD = dateSD;
							// A non-empty death or burial date sets person.Living to 1; clearing
							// the date leaves Living as it was.
							if (!string.IsNullOrEmpty(person.DeathD))
							{
								person.Living = 1;
							}
						}
						else if (specialType == Data.Event.SpecialEventType.Buried)
						{
							person.BuriedD = (string)dateD;
							person.BuriedSD = dateSD;
							if (!string.IsNullOrEmpty(person.BuriedD))
							{
								person.Living = 1;
							}
						}
						db.UpdatePerson(person);
					}
					update(evt, UpdateType.Rename);
				});
			}

			if (showPlace)
			{
				// Read-only pages show the place row only when IDLREvent is above 1.
				bool havePlace = allowChanges || (evt.IDLREvent > 1);
				AddLabelLocationEditor(section, SR.Get("Place"), evt.IDLREvent, havePlace, (idlr, a) =>
				{
					// As with dates, evt takes the new place id and the row that really stores it
					// is chosen by the special type; a non-zero death or burial place also sets
					// person.Living to 1.
					evt.IDLREvent = (int)idlr;
					if (specialType == Data.Event.SpecialEventType.None)
					{
						db.Update(evt);
					}
					else if (specialType == Data.Event.SpecialEventType.Marriage)
					{
						couple.IDLRMar = (int)idlr;
						db.Update(couple);
					}
					else
					{
						if (specialType == Data.Event.SpecialEventType.Birth)
						{
							person.IDLRBirth = (int)idlr;
						}
						else if (specialType == Data.Event.SpecialEventType.Chris)
						{
							person.IDLRChris = (int)idlr;
						}
						else if (specialType == Data.Event.SpecialEventType.Death)
						{
							person.IDLRDeath = (int)idlr;
							if (person.IDLRDeath != 0)
							{
								person.Living = 1;
							}
						}
						else if (specialType == Data.Event.SpecialEventType.Buried)
						{
							person.IDLRBuried = (int)idlr;
							if (person.IDLRBuried != 0)
							{
								person.Living = 1;
							}
						}
						db.UpdatePerson(person);
					}
					update(evt, UpdateType.Rename);
				});
			}

			bool haveNotes = allowChanges || (!string.IsNullOrEmpty(evt.Desc));
			// HTML is stripped only for the cell display; the editor receives and returns the raw
			// evt.Desc text.
			LabelValueCell notesCell = new LabelValueCell(this, SR.Get("Notes"), Util.StripHtml(evt.Desc), 0, haveNotes);
			if (haveNotes)
			{
				notesCell.Tapped += async (a, c) =>
				{
					await PushPageAsync(new EditorView(SR.Get("Notes"), evt.Desc, true, CapitalizationType.Sentences, 0, 0, (text) =>
					{
						// For vital and marriage events the notes are saved to the person or
						// couple note field and evt.Desc is left as loaded.
						if (specialType == Data.Event.SpecialEventType.None)
						{
							evt.Desc = text;
							db.Update(evt);
						}
						else if (specialType == Data.Event.SpecialEventType.Marriage)
						{
							couple.Notes = text;
							db.UpdateMarriage(couple);
						}
						else
						{
							if (specialType == Data.Event.SpecialEventType.Birth)
							{
								person.BirthNote = text;
							}
							else if (specialType == Data.Event.SpecialEventType.Chris)
							{
								person.ChrisNote = text;
							}
							else if (specialType == Data.Event.SpecialEventType.Death)
							{
								person.DeathNote = text;
							}
							else if (specialType == Data.Event.SpecialEventType.Buried)
							{
								person.BuriedNote = text;
							}
							db.UpdatePerson(person);
						}
						notesCell.SetText(text);
					}));
				};
			}
			section.Add(notesCell);

			Data.Address address = db.GetAddress(evt.IDAR);
			bool haveAddress = allowChanges || (evt.IDAR > 0);
			// The address follows the same routing as notes: the event, couple or person field
			// that matches the special type.
			AddLabelAddressEditor(section, SR.Get("Address"), evt.IDAR, Data.Address.AddressKind.Event, 0, haveAddress, (idar, a) =>
			{
				if (specialType == Data.Event.SpecialEventType.None)
				{
					evt.IDAR = (int)idar;
					db.Update(evt);
				}
				else if (specialType == Data.Event.SpecialEventType.Marriage)
				{
					couple.IDAR = (int)idar;
					db.UpdateMarriage(couple);
				}
				else
				{
					if (specialType == Data.Event.SpecialEventType.Birth)
					{
						person.IDARBirth = (int)idar;
					}
					else if (specialType == Data.Event.SpecialEventType.Chris)
					{
						person.IDARChris = (int)idar;
					}
					else if (specialType == Data.Event.SpecialEventType.Death)
					{
						person.IDARDeath = (int)idar;
					}
					else if (specialType == Data.Event.SpecialEventType.Buried)
					{
						person.IDARBuried = (int)idar;
					}
					db.UpdatePerson(person);
				}
			});

			// Media for vital and marriage events is keyed by the owner's IDIR plus a media kind;
			// user-created events are keyed by their own IDER.
			Data.ImageIdInfo imageIdInfo;
			if (specialType == Data.Event.SpecialEventType.Birth)
			{
				imageIdInfo = new Data.ImageIdInfo(evt.IDIR, Database.MediaIdType.Birth);
			}
			else if (specialType == Data.Event.SpecialEventType.Chris)
			{
				imageIdInfo = new Data.ImageIdInfo(evt.IDIR, Database.MediaIdType.Baptism);
			}
			else if (specialType == Data.Event.SpecialEventType.Death)
			{
				imageIdInfo = new Data.ImageIdInfo(evt.IDIR, Database.MediaIdType.Death);
			}
			else if (specialType == Data.Event.SpecialEventType.Buried)
			{
				imageIdInfo = new Data.ImageIdInfo(evt.IDIR, Database.MediaIdType.Burial);
			}
			else if (specialType == Data.Event.SpecialEventType.Marriage)
			{
				imageIdInfo = new Data.ImageIdInfo(evt.IDIR, Database.MediaIdType.Marriage);
			}
			else
			{
				imageIdInfo = new Data.ImageIdInfo(evt.IDER, Database.MediaIdType.Event);
			}

			List<Data.ImageInfo> imageList = db.GetImages(imageIdInfo.ID, imageIdInfo.IDType);
			// In read-only mode the pictures row appears only when at least one picture exists.
			if (allowChanges || imageList.Count > 0)
			{
				// After picture changes the owning couple or person row is saved again; for
				// user-created events person was loaded from evt.IDIR, so it is the person that
				// gets saved.
				AddLabelPicturesEditor(section, title, imageIdInfo.ID, imageIdInfo.IDType, imageList, (o, a) =>
				{
					if (specialType == Data.Event.SpecialEventType.Marriage)
					{
						db.UpdateMarriage(couple);
					}
					else
					{
						db.UpdatePerson(person);
					}
				});
			}

			// Documents, audio and video rows are shown only when that media type has entries, in
			// both read-only and editable mode.
			List<Data.ImageInfo> docInfoList = db.GetMedia((int)Database.MediaType.Document, imageIdInfo.ID, imageIdInfo.IDType);
			if (docInfoList.Count > 0)
			{
				LabelValueCell docCell = new LabelValueCell(this, SR.Get("Documents"), "", docInfoList.Count, true);
				docCell.Tapped += async (a, c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Document, SR.Get("Documents"), title, imageIdInfo.ID, imageIdInfo.IDType, docInfoList, null));
				};
				section.Add(docCell);
			}

			List<Data.ImageInfo> audioInfoList = db.GetMedia((int)Database.MediaType.Audio, imageIdInfo.ID, imageIdInfo.IDType);
			if (audioInfoList.Count > 0)
			{
				LabelValueCell audioCell = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);
				audioCell.Tapped += async (a, c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Audio, SR.Get("Audio"), title, imageIdInfo.ID, imageIdInfo.IDType, audioInfoList, null));
				};
				section.Add(audioCell);
			}

			List<Data.ImageInfo> videoInfoList = db.GetMedia((int)Database.MediaType.Video, imageIdInfo.ID, imageIdInfo.IDType);
			if (videoInfoList.Count > 0)
			{
				LabelValueCell videoCell = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);
				videoCell.Tapped += async (a, c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Video, SR.Get("Video"), title, imageIdInfo.ID, imageIdInfo.IDType, videoInfoList, null));
				};
				section.Add(videoCell);
			}

			// Source citations use the same owner-and-kind keying as media; user-created events
			// use IDER with the page's idType.
			Data.SourceIdInfo sourceIdInfo;
			if (specialType == Data.Event.SpecialEventType.Birth)
			{
				sourceIdInfo = new Data.SourceIdInfo(evt.IDIR, Database.IdType.Birth);
			}
			else if (specialType == Data.Event.SpecialEventType.Chris)
			{
				sourceIdInfo = new Data.SourceIdInfo(evt.IDIR, Database.IdType.Baptism);
			}
			else if (specialType == Data.Event.SpecialEventType.Death)
			{
				sourceIdInfo = new Data.SourceIdInfo(evt.IDIR, Database.IdType.Death);
			}
			else if (specialType == Data.Event.SpecialEventType.Buried)
			{
				sourceIdInfo = new Data.SourceIdInfo(evt.IDIR, Database.IdType.Burial);
			}
			else if (specialType == Data.Event.SpecialEventType.Marriage)
			{
				sourceIdInfo = new Data.SourceIdInfo(evt.IDIR, Database.IdType.Marriage);
			}
			else
			{
				sourceIdInfo = new Data.SourceIdInfo(evt.IDER, idType);
			}

			List<Data.DetailSource> sources = db.GetDetailSources(sourceIdInfo.ID, sourceIdInfo.IDType);
			bool haveSources = allowChanges || (sources.Count > 0);
			LabelValueCell sourcesCell = new LabelValueCell(this, SR.Get("Sources"), "", sources.Count, haveSources);
			if (haveSources)
			{
				sourcesCell.Tapped += async (a, c) =>
				{
					await PushPageAsync(new DetailSourceListView(title, sourceIdInfo.ID, (int)sourceIdInfo.IDType, false,
						() =>
						{
							// On return from the source list the owning row is saved, null-checked
							// because a marriage or a missing person can leave one of them unset,
							// then the count is re-read so the cell shows the current number.
							if ((specialType == Data.Event.SpecialEventType.Marriage) && (couple != null))
							{
								db.UpdateMarriage(couple);
							}
							else if (person != null)
							{
								db.UpdatePerson(person);
							}
							sources = db.GetDetailSources(sourceIdInfo.ID, sourceIdInfo.IDType);
							sourcesCell.Update(SR.Get("Sources"), "", Color.Black, sources.Count, "forward");
						}));
				};
			}
			section.Add(sourcesCell);

			// The private flag lives on the event link row, so it exists only on newer non-GEDCOM
			// databases and only for positive link ids; vital and marriage rows use negative ids
			// and get no switch.
			if (db.Legacy8Plus && !db.Gedcom)
			{
				int eventLinkId = eventIds[index];
				if (eventLinkId > 0)
				{
					Data.EventLink eventLink = db.GetEventLink(eventLinkId);
					LabelSwitchCell privateCell = new LabelSwitchCell(SR.Get("Private"), eventLink.Private == 1, false, (cell, on) =>
					{
						if (specialType == Data.Event.SpecialEventType.Marriage)
						{
							db.UpdateMarriage(couple);
						}
						else
						{
							db.UpdatePerson(person);
						}

						// The owning row is saved before the link's Private flag is flipped and
						// stored.
						eventLink.Private = on ? 1 : 0;
						db.Update(eventLink);
					});
					if (db.ReadOnly)
					{
						privateCell.Enable(false);
					}
					section.Add(privateCell);
				}
			}

			if (db.Legacy8Plus && !db.Gedcom)
			{
				StringBuilder sharedWithString = new StringBuilder();

				// Names are copied from linked person records onto the links first, so that
				// CompareNames sorts linked and typed-in sharers together.
				List<Data.EventLink> eventLinks = db.GetEventSharerLinks(evt, (idType == Database.IdType.MarriageEvent) ? Database.EventIdType.Marriage : Database.EventIdType.Individual);
				foreach (Data.EventLink eventLink in eventLinks)
				{
					if (eventLink.IDIR != 0)
					{
						Data.Person eventLinkPerson = db.GetPerson(eventLink.IDIR);
						if (eventLinkPerson != null)
						{
							eventLink.Surname = eventLinkPerson.Surname;
							eventLink.Given = eventLinkPerson.GivenName;
						}
					}
				}
				eventLinks.Sort(CompareNames);

				foreach (Data.EventLink eventLink in eventLinks)
				{
					// Only individual links are listed, and the person being viewed is skipped so
					// the text names only the other sharers.
					if ((eventLink.IDType == (int)Database.EventIdType.Individual) && (eventLink.IDIR != idimr))
					{
						if (eventLink.IDIR == 0)
						{
							// A link with IDIR 0 is a name typed in without a person record; it is
							// formatted from the link's own fields using the surname display
							// settings, e.g. Given "Ann", Surname "Lee" with slashes and uppercase
							// on gives "Ann /LEE/".
							StringBuilder name = new StringBuilder();

							if (eventLink.Given.Length > 0)
							{
								name.Append(eventLink.Given);
							}

							if (eventLink.Surname.Length > 0)
							{
								if (name.Length > 0)
								{
									name.Append(" ");
								}

								if (AppContext.AppSettings.SurnameInSlashes)
								{
									name.Append("/");
								}

								if (AppContext.AppSettings.SurnameInUppercase)
								{
									name.Append(eventLink.Surname.ToUpper());
								}
								else
								{
									name.Append(eventLink.Surname);
								}

								if (AppContext.AppSettings.SurnameInSlashes)
								{
									name.Append("/");
								}
							}

							if (sharedWithString.Length > 0)
							{
								sharedWithString.Append(", ");
							}

							sharedWithString.Append(name);
						}
						else
						{
							Data.Person person2 = db.GetPerson(eventLink.IDIR);
							if (person2 != null)
							{
								if (sharedWithString.Length > 0)
								{
									sharedWithString.Append(", ");
								}

								// Linked people are written through the person's own formatting
								// instead of the link's copied name fields.
								sharedWithString.Append(person2.ToString(true));
							}
						}
					}
				}

				bool haveSharers = allowChanges || (sharedWithString.Length > 0);
				var sharers = new LabelValueCell(this, SR.Get("SharedWith"), sharedWithString.ToString(), 0, haveSharers);
				if (haveSharers)
				{
					sharers.Tapped += async (a, c) =>
					{
						int eventSharer;
						// On newer databases a user-created event is opened in the sharer view
						// through evt.IDEX; otherwise IDER is passed, which is the marriage or
						// vital event id.
						if (db.Legacy8Plus && evt.IDER > 0)
						{
							eventSharer = evt.IDEX;
						}
						else
						{
							eventSharer = evt.IDER;
						}
						await PushPageAsync(new EventView(eventSharer, idType, idimr));
					};
				}
				
				section.Add(sharers);
			}
		}

		void GetEvent()
		{
			int eventLinkId;
			// Shared mode opens one fixed link id; list mode reads the id at the current paging
			// position.
			if (sharedWith)
			{
				eventLinkId = id;
			}
			else
			{
				eventLinkId = eventIds[index];
			}

			if (eventLinkId < 0)
			{
				// -1 stands for the couple's marriage; a fresh Event is filled from the couple
				// record each time, so editing it saves nothing until a layout callback writes the
				// couple.
				if (eventLinkId == -1)
				{
					Data.Couple couple = db.GetMarriage(idimr);
					evt = new Data.Event();
					evt.IDER = -1;
					evt.IDType = (int)Database.EventIdType.MarriageVitalEvent;
					evt.IDIR = couple.IDMR;
					evt.IDET = 0;
					evt.OrderX = -1;
					evt.EventSD = couple.MarSD;
					evt.EventD = couple.MarD;
					evt.IDLREvent = couple.IDLRMar;
					evt.Desc = couple.Notes;
					evt.IDAR = couple.IDAR;
				}
				else
				{
					// Other negative ids are decoded into a vital event by
					// Data.Event.GetSpecialEvent.
					evt = Data.Event.GetSpecialEvent(eventLinkId);
				}
			}
			else
			{
				// Newer databases keep events behind link rows, so the id is resolved to a link
				// and then to the event; older ones treat it as the event id itself.
				if (AppContext.DB.Legacy8Plus)
				{
					Data.EventLink eventLink = db.GetEventLink(eventLinkId);
					evt = db.GetEventEx(eventLink);
				}
				else
				{
					evt = db.GetEvent(eventLinkId);
				}
			}
		}	

		int CompareNames(Data.EventLink x, Data.EventLink y)
		{
			// Case-insensitive order by surname, then by given name when surnames are equal.
			int result = string.Compare(x.Surname, y.Surname, true);
			if (result == 0)
			{
				result = string.Compare(x.Given, y.Given, true);
			}
			return result;
		}

		async void DeleteEvent()
		{
			bool choice = await DisplayAlert(title + ": " + eventTypeName, SR.Get("Delete") + "?", SR.Get("Yes"), SR.Get("No"));
			if (!choice)
			{
				return;
			}

			// The row is deleted before the id leaves the list, and the callback gets the index of
			// the removed item so the caller can drop its own entry.
			db.DeleteEvent(evt);
			eventIds.RemoveAt(index);
			update(index, UpdateType.Delete);

			// Keeps index in range after the list shrinks: with 3 ids at index 2 the list becomes
			// 2 long and index moves to 1; with 1 id at index 0 the list empties, index becomes -1
			// and the page is popped.
			if (index > eventIds.Count - 1)
			{
				index--;
			}

			if (index < 0)
			{
				await Navigation.PopAsync();
			}
			else
			{
				Layout();
			}
		}
#endregion Layout

#region SharedEvent
		void LayoutSharerList()
		{
			bool allowChanges = !db.ReadOnly;

			tableView = new TableView
			{
				Intent = TableIntent.Form,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin(),
				HasUnevenRows = true
			};

			// Local title shadows the field, which keeps the caption the caller supplied for the
			// edit layout.
			string title;
			if (idType == Database.IdType.MarriageEvent)
			{
				// The section heading names the marriage or person that evt.IDIR points to, chosen
				// by the page's idType.
				title = SR.Get("MarriageEventSharers") + " " + db.GetMarriage(evt.IDIR).ToString(0);
			}
			else
			{
				title = SR.Get("IndividualEventSharers") + " " + db.GetPerson(evt.IDIR).ToString(true);
			}
			TableSection tableSection = new TableSection(title);
			tableView.Root.Add(tableSection);

			string eventTypeName = "";
			var specialType = Data.Event.SpecialEventType.None;
			if (evt.IDER < 0)
			{
				if (evt.IDER == -1) // marriage event
				{
					eventTypeName = SR.Get("Marriage");
				}
				else // individual special event
				{
					// Same (-IDER) % 4 mapping as LayoutEvent; here only the label is needed, so
					// no person is loaded.
					specialType = (Data.Event.SpecialEventType)(-evt.IDER % 4);
					if (specialType == Data.Event.SpecialEventType.Birth)
					{
						eventTypeName = SR.Get("Birth");
					}
					else if (specialType == Data.Event.SpecialEventType.Chris)
					{
						eventTypeName = SR.Get("Christening");
					}
					else if (specialType == Data.Event.SpecialEventType.Death)
					{
						eventTypeName = SR.Get("Death");
					}
					else if ((specialType == Data.Event.SpecialEventType.Buried) && (evt.Cremated == 0))
					{
						eventTypeName = SR.Get("Buried");
					}
					else if ((specialType == Data.Event.SpecialEventType.Buried) && (evt.Cremated != 0))
					{
						eventTypeName = SR.Get("Cremated");
					}
				}
			}
			else
			{
				Data.EvtType et = db.GetEventType(evt.IDET);
				eventTypeName = et.EventType;
			}

			var infoCell = new ShareInfoCell(eventTypeName, evt.Description, Date.FormatDate(evt.EventD, false), evt.Location);
			// 66 fits the info grid exactly: four rows of 15 plus three row gaps of 2.
			infoCell.Height = 66;
			tableSection.Add(infoCell);

			// GetEventLinks also sets the owner fields read just below, so it must run before any
			// row is built.
			foreach (Data.EventLink eventLink in GetEventLinks(evt))
			{
				if (eventLink.IDType == (int)Database.EventIdType.Individual)
				{
					Data.Person person = null;
					if (eventLink.IDIR != 0)
					{
						person = db.GetPerson(eventLink.IDIR);
					}

					string role = "";
					// The owner's row is labelled "Owner" instead of showing its stored role.
					if ((eventLink.IDType == ownerIDType) && (eventLink.IDIR == ownerIDIMR))
					{
						role = "Owner";
					}
					else
					{
						Data.EventRole eventRole = db.GetEventRole(eventLink.IDRO);
						if (eventRole != null)
						{
							role = eventRole.Role;
						}
					}

					StringBuilder sb = new StringBuilder();
					sb.Append(eventLink.Surname);
					sb.Append(", ");
					sb.Append(eventLink.Given);
					// The record id is appended in brackets only when the setting is on, the link
					// has a person, and GetPersonId returns a non-empty string.
					if (AppContext.AppSettings.ShowIdAfterName && (eventLink.IDIR != 0))
					{
						string extractedId = GetPersonId(eventLink.IDIR);
						if (extractedId.Length > 0)
						{
							sb.Append(string.Format(" [{0}]", extractedId));
						}
					}

					Color textColor = Color.Black;
					if (person != null)
					{
						textColor = Util.GetPersonColor(person.Gender);
					}

					var sharerCell = new LabelValueCell(this, role, sb.ToString(), textColor, allowChanges);

					if (allowChanges)
					{
						sharerCell.Tapped += async (a, c) =>
						{
							List<Data.EventRole> roles = db.GetRolesForEventType(eventTypeName);

							// Role names are offered in sorted order; if two roles share a name,
							// the last IDRO read wins.
							var roleDictionary = new SortedDictionary<string, int>();
							foreach (Data.EventRole roleInfo in roles)
							{
								roleDictionary[roleInfo.Role] = roleInfo.IDRO;
							}

							var roleNames = roleDictionary.Keys.ToArray();
							var roleDefaultIndex = Util.GetDictionaryNameIndex(roleDictionary, eventLink.IDRO);
							await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Role"), roleNames, roleDefaultIndex,
								(roleIndex) =>
								{
									// The popup returns a position in roleNames, which is mapped
									// back to the role id through the same dictionary before the
									// link is saved.
									eventLink.IDRO = roleDictionary[roleNames[roleIndex]];
									db.Update(eventLink);
									sharerCell.SetHeading(db.GetEventRole(eventLink.IDRO).Role);
								}));
						};
					}

					// Long-press removal is offered only in shared mode; it deletes the link row
					// and removes just this cell, without a full re-layout.
					if (sharedWith && allowChanges)
					{
						sharerCell.LongPressing += async (a, c) =>
						{
							string result = await DisplayActionSheet(sb.ToString(), SR.Get("Cancel"), SR.Get("Delete"));
							if (result == SR.Get("Delete"))
							{
								db.Delete(eventLink);
								tableSection.Remove(sharerCell);
							}
						};
					}

					tableSection.Add(sharerCell);
				}
			}
		}

		/// <summary>
		/// Read-only header row for the sharer list, laid out as four label/value pairs.
		/// </summary>
		public class ShareInfoCell : MR.Gestures.ViewCell
		{
			public ShareInfoCell(string eventName, string description, string date, string place)
			{
				// A fixed 70-unit label column and a star value column that takes the rest of the
				// width, in four 15-unit rows at font size 10.
				Grid grid = new Grid { BackgroundColor = Color.FromHex("#F0F0F0"), RowSpacing = 2, ColumnSpacing = 2 };
				grid.ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition { Width = new GridLength(70, GridUnitType.Absolute) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				};
				grid.RowDefinitions = new RowDefinitionCollection
				{				
					new RowDefinition { Height = new GridLength(15) },
					new RowDefinition { Height = new GridLength(15) },
					new RowDefinition { Height = new GridLength(15) },
					new RowDefinition { Height = new GridLength(15) }
				};

				int fontSize = 10;

				Label label = new Label { Text = "   " + SR.Get("Event") + ":", FontSize = fontSize };
				grid.Children.Add(label, 0, 0);

				label = new Label { Text = eventName, FontSize = fontSize };
				grid.Children.Add(label, 1, 0);

				label = new Label { Text = "   " + SR.Get("Description") + ":", FontSize = fontSize };
				grid.Children.Add(label, 0, 1);

				label = new Label { Text = description, FontSize = fontSize };
				grid.Children.Add(label, 1, 1);

				label = new Label { Text = "   " + SR.Get("Date") + ":", FontSize = fontSize };
				grid.Children.Add(label, 0, 2);

				label = new Label { Text = date, FontSize = fontSize };
				grid.Children.Add(label, 1, 2);

				label = new Label { Text = "   " + SR.Get("Place") + ":", FontSize = fontSize };
				grid.Children.Add(label, 0, 3);

				label = new Label { Text = place, FontSize = fontSize };
				grid.Children.Add(label, 1, 3);

				View = grid;
			}
		}

		public List<Data.EventLink> GetEventLinks(Data.Event evt)
		{
			List<Data.EventLink> eventLinks;
			// Marriage links are looked up by the couple's ID, vital events by their negative
			// IDER, and user-created events by IDER with the event's own IDType.
			if (evt.IDER == -1) // marriage event
			{
				Data.Couple couple = db.GetMarriage(evt.IDIR);
				eventLinks = db.GetEventSharerLinksById(couple.ID, Database.EventIdType.MarriageVitalEvent);
			}
			else if (evt.IDER < 0) // special individual event
			{
				eventLinks = db.GetEventSharerLinks(evt.IDER, Database.IdType.IndividualEvent);
			}
			else // user-created event
			{
				eventLinks = db.GetEventSharerLinks(evt.IDER, (Database.IdType)evt.IDType);
			}

			foreach (Data.EventLink eventLink in eventLinks)
			{
				// Only individual links with a person record get names copied in; typed-in names
				// keep their own.
				if ((eventLink.IDType == (int)Database.EventIdType.Individual) && (eventLink.IDIR != 0))
				{
					Data.Person eventLinkPerson = db.GetPerson(eventLink.IDIR);
					eventLink.Surname = eventLinkPerson.Surname;
					eventLink.Given = eventLinkPerson.GivenName;
				}
			}

			eventLinks.Sort(CompareNames);

			if (eventLinks.Count > 0)
			{
				// The owner is taken from the first link after sorting, and ownerIDIMR must be set
				// before the removal loop below.
				GetIds(evt, eventLinks[0]);

				OwnerText = "";
				if (ownerIDType == (int)Database.EventIdType.Individual)
				{
					Data.Person owner = db.GetPersonById(ownerIDIMD);
					OwnerText = owner.ToString(true);
				}
				else if (ownerIDType == (int)Database.EventIdType.Marriage)
				{
					Data.Couple owner = db.GetMarriageById(ownerIDIMD);
					OwnerText = owner.ToString(0);
				}

				// Removes only the first link whose IDIR matches the owner, then stops.
				for (int k = 0; k < eventLinks.Count; k++)
				{
					if (eventLinks[k].IDIR == ownerIDIMR)
					{
						eventLinks.RemoveAt(k);
						break;
					}
				}
			}

			return eventLinks;
		}

		void GetIds(Data.Event evt, Data.EventLink eventLink)
		{
			// Owner id
			if ((eventLink.IDERType == (int)Database.EventIdType.Individual) || (eventLink.IDERType == (int)Database.EventIdType.Marriage))
			{
				// evt.IDType picks whether the owner id is resolved through the person table or
				// the marriage table.
				ownerIDIMD = evt.IDIDOwner;
				if (evt.IDType == (int)Database.EventIdType.Individual)
				{
					ownerIDType = (int)Database.EventIdType.Individual;
					ownerIDIMR = db.GetPersonById(ownerIDIMD).IDIR;
				}
				else
				{
					ownerIDType = (int)Database.EventIdType.Marriage;
					ownerIDIMR = db.GetMarriageById(ownerIDIMD).IDMR;
				}
			}
			else if ((eventLink.IDERType == (int)Database.EventIdType.Birth) || (eventLink.IDERType == (int)Database.EventIdType.Chris) || (eventLink.IDERType == (int)Database.EventIdType.Death) || (eventLink.IDERType == (int)Database.EventIdType.Buried))
			{
				ownerIDType = (int)Database.EventIdType.Individual;
				ownerIDIMD = eventLink.IDER;
				ownerIDIMR = db.GetPersonById(ownerIDIMD).IDIR;
			}
			else if (eventLink.IDERType == (int)Database.EventIdType.MarriageVitalEvent)
			{
				ownerIDType = (int)Database.EventIdType.Marriage;
				ownerIDIMD = eventLink.IDER;
				ownerIDIMR = db.GetMarriageById(ownerIDIMD).IDMR;
			}
		}
#endregion SharedEvent

#region Actions
		async void AddSharer()
		{
			string[] selections = { SR.Get("SelectFromNameList"), SR.Get("JustEnterName") };
			// A sharer either comes from an existing person chosen in the name index, or is a new
			// unsaved Person whose names the user types in.
			string selection = await DisplayActionSheet(SR.Get("AddSharer"), SR.Get("Cancel"), null, selections);

			if (selection == SR.Get("SelectFromNameList"))
			{
				await PushPageAsync(new SurnameIndexView(Database.PersonFilter.All, null, GetType(), (person) =>
				{
					AddSharer(person);
				}));
			}
			else if (selection == SR.Get("JustEnterName"))
			{
				// Name fields start as empty strings rather than null before going to the editor.
				var person = new Data.Person();
				person.GivenName = "";
				person.Surname = "";
				person.Prefix = "";
				person.Title = "";
				await PushPageAsync(new PersonEditView(person, Data.Person.Action.Edit, (a, b) =>
				{
					AddSharer((Data.Person)a);
				}));
			}
		}

		void AddSharer(Data.Person person)
		{
			// Both callers may pass null, in which case nothing is inserted.
			if (person == null)
			{
				return;
			}

			// A default link row is inserted first and then filled in; it is saved again after all
			// fields are set.
			var eventLink = CustomExtensions.CustomExtensions.InsertDefault<Data.EventLink>(db);
			if (evt.IDER == -1) // marriage event
			{
				eventLink.IDERType = (int)Database.EventIdType.MarriageVitalEvent;
				Data.Couple couple = db.GetMarriage(evt.IDIR);
				eventLink.IDER = couple.ID;
			}
			else if (evt.IDER < 0) // individual special event
			{
				// For positive n, (n & 3) + 1 equals n % 4 + 1: IDER -6 gives 6 & 3 = 2, so
				// IDERType becomes 3.
				eventLink.IDERType = (-evt.IDER & 3) + 1;
				Data.Person personEvt = db.GetPerson(evt.IDIR);
				eventLink.IDER = personEvt.ID;
			}
			else // user-created event
			{
				// User-created events link by their own IDER, with IDERType 0 for individual
				// events and 20 for marriage events.
				eventLink.IDERType = (idType == Database.IdType.MarriageEvent) ? 20 : 0; // 0 = individual event, 20 = marriage event
				Data.Person personEvt = db.GetPerson(evt.IDIR);
				eventLink.IDER = evt.IDER;
			}

			// A person with IDIR 0 has no record, so the link stores the typed names itself; a
			// real person gets the next event order in their own list.
			if (person.IDIR == 0)
			{
				eventLink.IDIR = 0;
				eventLink.Given = person.GivenName;
				eventLink.Surname = person.Surname;
			}
			else
			{
				eventLink.IDIR = person.IDIR;
				eventLink.OrderX = db.GetNextEventOrder(person.IDIR, Database.EventIdType.Individual);
			}

			eventTypeName = GetEventTypeName(evt);
			// The default role is looked up by type name, so GetEventTypeName must return the same
			// name that the role tables use.
			eventLink.IDRO = db.GetDefaultRoleForEventType(eventTypeName).IDRO;
			eventLink.IDType = (int)Database.EventIdType.Individual;

			List<Data.EventRole> roles = db.GetRolesForEventType(eventTypeName);

			var roleDictionary = new SortedDictionary<string, int>();
			foreach (Data.EventRole roleInfo in roles)
			{
				roleDictionary[roleInfo.Role] = roleInfo.IDRO;
			}

			var roleNames = roleDictionary.Keys.ToArray();
			var roleDefaultIndex = Util.GetDictionaryNameIndex(roleDictionary, eventLink.IDRO);

			// The link is saved with its default role and shown before the role popup opens, so
			// cancelling the popup keeps the default.
			db.Update(eventLink);
			Layout();

			Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Role"), roleNames, roleDefaultIndex,
				(roleIndex) =>
				{
					// Picking a role saves the link again and rebuilds the page so the new role
					// heading appears.
					eventLink.IDRO = roleDictionary[roleNames[roleIndex]];
					db.Update(eventLink);
					Layout();
				}));
		}

		string GetEventTypeName(Data.Event evt)
		{
			string eventTypeName = "";
			// Positive IDER means a user-created event named by its type; IDType 21 is treated as
			// the marriage; any other case is a vital event decoded by (-IDER) % 4.
			if (evt.IDER > 0)
			{
				Data.EvtType et = db.GetEventType(evt.IDET);
				eventTypeName = et.EventType;
			}
			else if (evt.IDType == 21)
			{
				eventTypeName = SR.Get("Marriage");
			}
			else
			{
				var specialType = (Data.Event.SpecialEventType)(-evt.IDER % 4);
				if (specialType == Data.Event.SpecialEventType.Birth)
				{
					eventTypeName = SR.Get("Birth");
				}
				else if (specialType == Data.Event.SpecialEventType.Chris)
				{
					eventTypeName = SR.Get("Christening");
				}
				else if (specialType == Data.Event.SpecialEventType.Death)
				{
					eventTypeName = SR.Get("Death");
				}
				else if (specialType == Data.Event.SpecialEventType.Buried)
				{
					// Unlike the layouts, a burial is always named Buried here, whatever its
					// Cremated flag, so role lookups use that name.
					eventTypeName = SR.Get("Buried");
				}
			}
			return eventTypeName;
		}
#endregion Actions
	}
}
