/*
 * Shows one couple's marriage record as a Xamarin.Forms table page and writes each edit straight
 * back to the database. The constructor takes the couple from AppContext.CurrentCouple, first
 * creating and linking a marriage record when it has no ID, and then builds the page. Layout
 * throws away and rebuilds the whole table on every change; the Edit toggle, orientation messages
 * and many save callbacks call it, and the editing flag decides which empty rows appear. GetEvents
 * fills Events and displayedEvents before the event rows are added, and DisplayEvent relies on
 * that same order when it hands EventView its ID list.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Families.Data;

namespace Families
{
	public class MarriageView : FamiliesContentPage
	{
		/// <summary>
		/// Taken once, when the page is created, from AppContext.DB.
		/// </summary>
		private Database db = AppContext.DB;

		/// <summary>
		/// The record this page shows and edits. Every save callback changes a field on it and then
		/// calls db.UpdateMarriage with the whole object.
		/// </summary>
		private Couple couple;
		/// <summary>
		/// When true, Layout also adds rows for empty fields, so the user can fill them in. The
		/// Edit/Done toolbar button flips it.
		/// </summary>
		private bool editing = false;

		private ToolbarItem showHideButton;
		TableView tableView;

		/// <summary>
		/// Holds every event for the couple after GetEvents runs, including the built-in marriage
		/// event in Legacy8Plus databases. Events hidden from the table stay in this list.
		/// </summary>
		public List<Event> Events = new List<Event>();
		/// <summary>
		/// One more than the highest OrderX found by GetEvents, or 0 when there are no events. The
		/// built-in event has OrderX -1, so it never raises this value.
		/// </summary>
		public int NextEventOrder { get; set; }
		/// <summary>
		/// The subset of Events that gets rows, kept in row order. AddEvent's indexes and
		/// DisplayEvent's ID list both depend on that order.
		/// </summary>
		private List<Event> displayedEvents = new List<Event>();

		private const string helpTitle = "MarriageView";

		public MarriageView()
		{
			couple = AppContext.CurrentCouple;

			Title = SR.Get("Marriage");

			// An IDMR of 0 means the couple has no marriage row yet. Opening the page creates one,
			// so the edit callbacks have a record to update.
			if (couple.IDMR == 0)
			{
				//automatically register the new relationship
				var marriage = db.GetDefaultMarriage();
				marriage.IDIRHusb = couple.IDIRHusb;
				marriage.HusbGivenName = couple.HusbGivenName;
				marriage.HusbSurname = couple.HusbSurname;
				marriage.IDIRWife = couple.IDIRWife;
				marriage.WifeGivenName = couple.WifeGivenName;
				marriage.WifeSurname = couple.WifeSurname;
				// AddMarriage returns the stored couple, so later code uses its new IDMR. It is
				// also put back into AppContext so AddChild reads the same record.
				this.couple = db.AddMarriage(marriage);
				AppContext.CurrentCouple = couple;

				if (couple.IDIRHusb != 0)
				{
					var male = db.GetPerson(couple.IDIRHusb);
					// A spouse with no preferred marriage gets this one. HusbPrefMar is set only
					// on the couple object, so it is saved by the UpdateMarriage call at the end
					// of this block.
					if (male.IDMRPref == 0)
					{
						couple.HusbPrefMar = 1;
						male.IDMRPref = couple.IDMR;
						db.UpdatePerson(male);
					}

					// Being linked to a marriage contradicts the NeverMarried flag, so the flag is
					// cleared.
					if (male.NeverMarried == 1)
					{
						male.NeverMarried = 0;
						db.UpdatePerson(male);
					}
				}

				if (couple.IDIRWife != 0)
				{
					var female = db.GetPerson(couple.IDIRWife);
					if (female.IDMRPref == 0)
					{
						couple.WifePrefMar = 1;
						female.IDMRPref = couple.IDMR;
						db.UpdatePerson(female);
					}

					if (female.NeverMarried == 1)
					{
						female.NeverMarried = 0;
						db.UpdatePerson(female);
					}
				}

				// Saves the HusbPrefMar/WifePrefMar flags, which were set after AddMarriage had
				// already written the row.
				db.UpdateMarriage(couple);
			}

			AddTopToolbarAndMenu();

			Layout();
		}

		private void AddTopToolbarAndMenu()
		{
			// No Edit button is added for read-only databases, so editing stays false and only
			// filled-in rows are shown.
			if (!db.ReadOnly)
			{
				showHideButton = new ToolbarItem(SR.Get("Edit"), null, () =>
				{
					editing = !editing;
					showHideButton.Text = SR.Get(editing ? "Done" : "Edit");
					Layout();
				});
				showHideButton.Order = ToolbarItemOrder.Primary;
				ToolbarItems.Add(showHideButton);
			}

			AddHelp(helpTitle);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Orientation changes rebuild the page, which picks up the new margins from
			// Util.GetOuterLayoutMargin. OnDisappearing removes the subscription, so a hidden page
			// does not keep rebuilding.
			Xamarin.Forms.MessagingCenter.Subscribe<DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage>(this, DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage.MessageId, (message) =>
			{
				Layout();
			});
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			Xamarin.Forms.MessagingCenter.Unsubscribe<DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage>(this, DeviceOrientation.Forms.Plugin.Abstractions.DeviceOrientationChangeMessage.MessageId);
		}


		/// <summary>
		/// Builds a new TableView and replaces Content each time it runs, so the data is read from
		/// the database again. The cells it creates close over the local lists and the couple, and
		/// callbacks that change row visibility call Layout again.
		/// </summary>
		public override void Layout()
		{
			bool canEdit = !db.ReadOnly;

			List<Child> crs;
			var male = db.GetPerson(couple.IDIRHusb);
			var female = db.GetPerson(couple.IDIRWife);
			var children = db.GetChildren(couple.IDMR, out crs);


			tableView = new TableView
			{
				Intent = TableIntent.Settings,
				HasUnevenRows = true,
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin()
			};


			tableView.Root = new TableRoot();

			TableSection section = new TableSection(SR.Get("Couple"));
			tableView.Root.Add(section);

			LabelValueCell valueCell;
			LabelSwitchCell switchCell;
			string phrase;

            phrase = couple.HPhrase;
            if (String.IsNullOrEmpty(phrase))
            {
                phrase = SR.GetForGender("XSpouse", true);
            }

            // A missing spouse still gets a row with the label and an empty value. Otherwise the
            // name is shown in the colour for that gender.
            valueCell = male == null ? new LabelValueCell(this, phrase, "") : new LabelValueCell(this, phrase, male.ToString(true), Util.GetPersonColor(male.Gender), false);
			section.Add(valueCell);

            phrase = couple.WPhrase;
            if (String.IsNullOrEmpty(phrase))
            {
                phrase = SR.GetForGender("XSpouse", false);
            }
            valueCell = female == null ? new LabelValueCell(this, phrase, "") : new LabelValueCell(this, phrase, female.ToString(true), Util.GetPersonColor(female.Gender), false);
			section.Add(valueCell);


			section = new TableSection(SR.Get("Marriage"));
			tableView.Root.Add(section);

			valueCell = new LabelValueCell(this, SR.Get("ID"), couple.IDMR.ToString());
			section.Add(valueCell);

			AddLabelValueDateEntry(section, SR.Get("Date"), couple.MarD, 0, 100, canEdit, (object dateD, int dateSD) =>
			{
				couple.MarD = (string)dateD;
				couple.MarSD = dateSD;
				db.UpdateMarriage(couple);
			});

			AddLabelLocationEditor(section, SR.Get("Place"), couple.IDLRMar, canEdit, (object idlr, int a) =>
			{
				couple.IDLRMar = (int)idlr;
				db.UpdateMarriage(couple);
			});

			// Optional rows follow one rule: show them when editing or when the field has a value.
			// This keeps read-only viewing short.
			if (editing || !string.IsNullOrEmpty(couple.Status))
			{
				LabelValueCell statusCell = new LabelValueCell(this, SR.Get("Status"), couple.Status, 0, canEdit);
				if (canEdit)
				{
					statusCell.Tapped += async (a, c) =>
					{
						// The dictionary maps status names to IDs. The popup shows the names, and
						// the chosen index is turned back into an ID through items, so the name
						// order must stay the same between these two lines.
						var statuses = db.GetMarriageStatuses();
						var items = statuses.Keys.ToArray();
						int current = Util.GetDictionaryNameIndex(statuses, couple.IDMS);
						await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("Status"), items, current, (s) =>
						{
							couple.IDMS = statuses[items[s]];
							db.UpdateMarriage(couple);
							// Only this cell's text is refreshed. The table is not rebuilt.
							statusCell.SetText(couple.Status);
						}));
					};
				}
				section.Add(statusCell);
			}

			if (!db.Gedcom)
			{
				// The end date is tested after formatting, so a stored value that formats to empty
				// text counts as empty.
				if (editing || !string.IsNullOrEmpty(Date.FormatDate(couple.MarEndD, false)))
				{
					AddLabelValueDateEntry(section, SR.Get("EndDate"), couple.MarEndD, 0, 100, canEdit, (object dateD, int dateSD) =>
					{
						couple.MarEndD = (string)dateD;
						couple.MarEndSD = dateSD;
						db.UpdateMarriage(couple);
					});
				}
			}


			if (editing || !string.IsNullOrEmpty(couple.Notes))
			{
				AddLabelValueEditor(section, SR.Get("Notes"), couple.Notes, true, 0, 0, CapitalizationType.Sentences, canEdit, (object text, int extra) =>
				{
					couple.Notes = (string)text;
					db.UpdateMarriage(couple);
				});
			}

			// Address text decides whether the row appears when not editing. An address with no
			// text is hidden, just like a missing one.
			string addressText = db.GetAddress(couple.IDAR).ToString();
			if (editing || !string.IsNullOrEmpty(addressText))
			{
				AddLabelAddressEditor(section, SR.Get("Address"), couple.IDAR, Address.AddressKind.Event, 0, canEdit, (object idar, int a) =>
				{
					couple.IDAR = (int)idar;
					db.UpdateMarriage(couple);
				});
			}



			List<ImageInfo> imageInfoList = db.GetImages(couple.IDMR, Database.MediaIdType.Marriage);
			if (editing || imageInfoList.Count > 0)
			{
				AddLabelPicturesEditor(section, couple.ToString(0), couple.IDMR, Database.MediaIdType.Marriage, imageInfoList, (object o, int a) =>
				{
					db.UpdateMarriage(couple);
				});
			}
			List<ImageInfo> documentInfoList = db.GetMedia((int)Database.MediaType.Document, couple.IDMR, Database.MediaIdType.Marriage);
			// The document, audio and video rows appear only when media exists, even while
			// editing, unlike the pictures row above.
			if (documentInfoList.Count > 0)
			{
				var cell3 = new LabelValueCell(this, SR.Get("Documents"), "", documentInfoList.Count, true);
				cell3.Tapped += async (a, c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Document, SR.Get("Documents"), couple.ToString(0), couple.IDMR, Database.MediaIdType.Marriage,
						documentInfoList, null));
				};
				section.Add(cell3);
			}
			List<ImageInfo> audioInfoList = db.GetMedia((int)Database.MediaType.Audio, couple.IDMR, Database.MediaIdType.Marriage);
			if (audioInfoList.Count > 0)
			{
				var cell3 = new LabelValueCell(this, SR.Get("Audio"), "", audioInfoList.Count, true);
				cell3.Tapped += async (a, c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Audio, SR.Get("Audio"), couple.ToString(0), couple.IDMR, Database.MediaIdType.Marriage,
						audioInfoList, null));
				};
				section.Add(cell3);
			}
			List<ImageInfo> videoInfoList = db.GetMedia((int)Database.MediaType.Video, couple.IDMR, Database.MediaIdType.Marriage);
			if (videoInfoList.Count > 0)
			{
				var cell3 = new LabelValueCell(this, SR.Get("Video"), "", videoInfoList.Count, true);
				cell3.Tapped += async (a, c) =>
				{
					await PushPageAsync(new MediaListView(Database.MediaType.Video, SR.Get("Video"), couple.ToString(0), couple.IDMR, Database.MediaIdType.Marriage,
						videoInfoList, null));
				};
				section.Add(cell3);
			}

			var sources = db.GetDetailSources(couple.IDMR, Database.SourceCategory.Marriage);
			if (editing || sources.Count > 0)
			{
				var cell1 = new LabelValueCell(this, SR.Get("Sources"), "", sources.Count, true);
				cell1.Tapped += async (a, c) =>
				{
					await PushPageAsync(new DetailSourceListView(couple.ToString(0), couple.IDMR, 1, true,
					new CallbackDelegate(() =>
					{
						db.UpdateMarriage(couple);
						sources = db.GetDetailSources(couple.IDMR, Database.SourceCategory.Marriage);
						cell1.Update(SR.Get("Sources"), "", Color.Black, sources.Count, "forward");
					})));
				};
				section.Add(cell1);
			}

			if (!db.Gedcom)
			{
				if (editing || couple.NotMarried == 1)
				{
					switchCell = new LabelSwitchCell(SR.Get("CoupleNeverMarried"), couple.NotMarried == 1, false, (object cell, bool on) =>
					{
						couple.NotMarried = on ? 1 : 0;
						db.UpdateMarriage(couple);
					});
					switchCell.Enable(canEdit);
					section.Add(switchCell);
				}

				if (editing || couple.NoChildren == 1)
				{
					switchCell = new LabelSwitchCell(SR.Get("CoupleHadNoChildren"), couple.NoChildren == 1, false, (object cell, bool on) =>
					{
						couple.NoChildren = on ? 1 : 0;
						db.UpdateMarriage(couple);
					});
					switchCell.Enable(canEdit);
					section.Add(switchCell);
				}

				if (editing || !string.IsNullOrEmpty(couple.UserRef))
				{
					AddLabelValueEntry(section, SR.Get("UserID"), couple.UserRef, EntryPopup.EditType.Default, 0, 50, CapitalizationType.Sentences, canEdit, (string text) =>
					{
						couple.UserRef = text;
						db.UpdateMarriage(couple);
					});
				}

				if (!db.Gedcom)
				{
					// The Private switch is always shown, whether or not editing. In read-only
					// databases it is shown but disabled.
					switchCell = new LabelSwitchCell(SR.Get("Private"), couple.Private == 1, false, (object cell, bool on) =>
					{
						couple.Private = on ? (byte)1 : (byte)0;
						db.UpdateMarriage(couple);
					});
					if (db.ReadOnly)
					{
						switchCell.Enable(false);
					}
					section.Add(switchCell);
				}

				string tagStr = Util.FormatTags(couple.Tags);
				if (editing || !string.IsNullOrEmpty(tagStr))
				{
					var cell3 = new LabelValueCell(this, SR.Get("Tags"), tagStr, 0, true);
					cell3.Tapped += async (a, c) =>
					{
						await PushPageAsync(new TagsView(couple.ToString(0), couple.Tags, (o, d) =>
						{
							couple.Tags = (bool[])o;
							db.UpdateMarriage(couple);
							cell3.SetText(Util.FormatTags(couple.Tags));
						}));
					};
					section.Add(cell3);
				}
			}

			// A couple marked NoChildren with no children gets no Children section at all.
			if (children.Count > 0 || couple.NoChildren == 0)
			{
				section = new TableSection(SR.Get("Children"));
				tableView.Root.Add(section);
				if (children.Count > 0 || (editing && couple.NoChildren == 0))
				{
					// children and crs are read by the same index. This assumes GetChildren
					// returns the two lists in the same order and of the same length.
					for (int i = 0; i < crs.Count; i++)
					{
						var child = children[i];
						var childRel = crs[i];
						var cell3 = new LabelValueCell(this, SR.GetForGender("XChild", child.Gender == (byte)Person.GenderType.Male), Util.GetNameDate(child), Util.GetPersonColor(child.Gender), true);
						// A copy of i is made so each tap handler keeps its own row. The for loop
						// variable itself is shared by all iterations in C#.
						int y = i;
						cell3.Tapped += async (a, c) =>
						{
							await PushPageAsync(new ChildView(couple.ToString(0), crs, y, new CallbackDelegate(Layout)));
						};
						section.Add(cell3);
					}

					if (editing && children.Count > 1)
					{
						string title = SR.Get("SortChildren");
						var sortCell = new ButtonCell(title, Constants.ICONCOLOUR, async () =>
						{
							// Each item pairs a child's display text with its Child relation
							// record, so the sort result can be written back to the relations.
							NameItem[] items = new NameItem[crs.Count];
							for (int j = 0; j < crs.Count; j++)
							{
								var child = children[j];
								var childRel = crs[j];
								items[j] = new NameItem(Util.GetNameDate(child), childRel);
							}

							await PushPageAsync(new SortListView(title, items, "Child Sort View", (i, o) =>
							{
								items = (NameItem[])i;
								// OrderX becomes the new zero-based position, and only the
								// relations whose position changed are written. For example,
								// swapping the first two of three children updates two records.
								for (int j = 0; j < items.Length; j++)
								{
									var rel = (Child)items[j].Item;
									if (rel.OrderX != j)
									{
										rel.OrderX = j;
										db.Update(rel);
									}
								}
								Layout();
							}));
						});
						section.Add(sortCell);
					}
				}
			}

			section = new TableSection(SR.Get("EventsFacts"));
			tableView.Root.Add(section);
			GetEvents();
			foreach (var evt in displayedEvents)
			{
				AddEvent(section, evt);
			}

			var stack = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};
			stack.Children.Add(tableView);
			var content = stack;


			// The setting is parsed with 0 as the fallback. The bottom toolbar is hidden only when
			// not editing and this couple is already the startup family, because then the add menu
			// would offer nothing.
			int startupID = Util.StringToInt(db.GetSetting("IDMRHead"), 0);
			if (editing || couple.IDMR != startupID)
			{
				content.Children.Add(AddBottomToolbar(this));
			}

			Content = content;
		}

		private StackLayout AddBottomToolbar(ContentPage page)
		{
			var addButton = new ToolbarImageButton("add");
			addButton.Up += async (a, c) =>
			{
				// Add actions appear only in edit mode, and Set Startup Family only for a couple
				// that is not the startup family yet. The menu is never empty, because the toolbar
				// exists only when one of these holds.
				var actions = new List<string>();
				if (editing)
				{
					actions.Add(SR.Get("AddChild"));
					actions.Add(SR.Get("AddEvent"));
				}
				int startupID = Util.StringToInt(db.GetSetting("IDMRHead"), 0);
				if (couple.IDMR != startupID)
				{
					actions.Add(SR.Get("SetStartupFamily"));
				}
				// The result is matched against localized strings. A dismissed sheet matches none
				// of them, so nothing happens.
				string action = await DisplayActionSheet("", SR.Get("Cancel"), null, actions.ToArray());
				if (action == SR.Get("Cancel"))
				{
					// do nothing
				}
				else if (action == SR.Get("AddChild"))
				{
					await AddChild();
				}
				else if (action == SR.Get("AddEvent"))
				{
					await AddNewEvent();
				}
				else if (action == SR.Get("SetStartupFamily"))
				{
					// don't need to check for existing record since it must exist, it's our current displayed record!
					AppContext.DB.SetSetting("IDMRHead", couple.IDMR.ToString());
					// The startup person is the husband when there is one; otherwise it is the
					// wife's ID, which may itself be 0.
					if (couple.IDIRHusb != 0)
					{
						AppContext.DB.SetSetting("IDIRHead", couple.IDIRHusb.ToString());
					}
					else
					{
						AppContext.DB.SetSetting("IDIRHead", couple.IDIRWife.ToString());
					}
				}
			};
			toolbar = Util.BottomToolbar(this);
			toolbar.Children.Add(addButton);

			var label = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
			toolbar.Children.Add(label);
			return toolbar;
		}


		private void AddEvent(TableSection tableSection, Event evt)
		{
			string desc;
			string info = GetEventInfo(evt, out desc);
			var cell = new LabelValueCell(this, info, desc, 0, true);
			// Read before this cell is added, so the value is the event's zero-based position
			// among the event rows. That matches its position in displayedEvents, because this
			// section holds only event cells.
			int index = tableSection.Count;
			cell.Tapped += async (a, c) =>
			{
				await DisplayEvent(evt, index, (updatedEvt, action) =>
				{
					Layout();
				});
			};
			tableSection.Add(cell);
		}

		private string GetEventInfo(Event evt, out string eventDescription)
		{
			StringBuilder builder = new StringBuilder();
			// The date and place are joined with a comma, and the description goes on a new line.
			// For example, a date with no place but with Desc gives the date, then a line break,
			// then Desc. Desc is used in preference to Description.
			if (!string.IsNullOrEmpty(evt.EventD))
			{
				builder.Append(Date.FormatDate(evt.EventD, false));
			}
			if (!string.IsNullOrEmpty(evt.Location))
			{
				if (builder.Length > 0)
				{
					builder.Append(", ");
				}
				builder.Append(evt.Location);
			}
			if (!string.IsNullOrEmpty(evt.Desc))
			{
				if (builder.Length > 0)
				{
					builder.Append("\r\n");
				}
				builder.Append(evt.Desc);
			}
			else if (!string.IsNullOrEmpty(evt.Description))
			{
				if (builder.Length > 0)
				{
					builder.Append("\r\n");
				}
				builder.Append(evt.Description);
			}

			string title;
			// A negative IDER marks the built-in marriage event that GetEvents creates, which has
			// no EventType of its own.
			if (evt.IDER < 0)
			{
				title = SR.Get("Marriage");
			}
			else
			{
				title = evt.EventType.EventType;
			}
			eventDescription = builder.ToString();
			return title;
		}

		private void GetEvents()
		{
			Events = new List<Event>();

			// Legacy8Plus databases show the marriage itself as the first event. Its values are
			// copied from the couple's own fields and given IDER -1.
			if (db.Legacy8Plus)
			{
				Event evt = new Event();
				evt.IDER = -1;
				evt.IDType = (byte)Database.IdType.MarriageEvent;
				evt.IDIR = couple.IDMR;
                evt.IDET = 0; 
				evt.OrderX = -1;
				evt.EventD = couple.MarD;
				evt.EventSD = couple.MarSD;
				evt.IDLREvent = couple.IDLRMar;
				evt.Desc = couple.Notes;
				evt.IDAR = couple.IDAR;
				Events.Add(evt);
			}

			Events.AddRange(db.GetEvents(this.couple.IDMR, Database.EventIdType.Marriage));

			// Sorting happens before the display list is built, so the row order, AddEvent's
			// indexes and DisplayEvent's IDs all follow the sorted order.
			if (AppContext.AppSettings.OrderEventsByDate)
			{
				Events.Sort(CompareEvents);
			}

			displayedEvents = new List<Event>();
			NextEventOrder = 0;
			foreach (var evt in Events)
			{
				string eventDescription;
				GetEventInfo(evt, out eventDescription);
				if (evt.OrderX >= NextEventOrder)
				{
					NextEventOrder = evt.OrderX + 1;
				}
				// Stored events are always listed. The built-in one appears only when it has date,
				// place or notes text, or while editing.
				if (evt.IDER >= 0 || eventDescription.Length != 0 || editing)
				{
					displayedEvents.Add(evt);
				}
			}
		}

		private async Task DisplayEvent(Event evt, int index, UpdateDelegate update)
		{
			var idList = new List<int>();
			if (db.Legacy8Plus)
			{
				// In Legacy8Plus, a nonzero IDEX is sent to EventView in place of IDER, so the
				// list lines up one for one with the displayed rows.
				foreach (var e in displayedEvents)
				{
					if (e.IDEX == 0)
					{
						idList.Add(e.IDER);
					}
					else
					{
						idList.Add(e.IDEX);
					}
				}
			}
			else
			{
				foreach (var e in displayedEvents)
				{
					idList.Add(e.IDER);
				}
			}

			await PushPageAsync(new EventView(this.couple.ToString(0), idList,
								index, Database.IdType.MarriageEvent, this.couple.IDMR,
								update));
		}

		public static int CompareEvents(Event x, Event y)
		{
			// Events are ordered first by their sort-date values, with smaller values first.
			if (x.EventSD != y.EventSD)
			{
				return x.EventSD - y.EventSD;
			}
			else if (x.IDER < 0 && y.IDER < 0)
			{
				// When both are built-in events, C#'s remainder keeps the sign, so -1 gives -1 and
				// -2 gives -2. Then y minus x is -2 - (-1) = -1, which puts IDER -1 first.
				int eventTypeX = x.IDER % 4;
				int eventTypeY = y.IDER % 4;
				return eventTypeY - eventTypeX;
			}
			else
			{
				// All other ties compare as equal. List.Sort is not stable, so tied events may
				// come out in any order.
				return 0;
			}
		}

		private async Task AddNewEvent()
		{
			var eventTypes = db.GetEventTypes();
			var items = eventTypes.Keys.ToArray();
			// The popup starts with the first type selected. The chosen name is mapped back to its
			// type, the event is added, and then the page is rebuilt so the new row appears.
			await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("EventType"), items, 0, (s) =>
			{
				db.AddEvent(eventTypes[items[s]], couple.IDMR, Database.EventIdType.Marriage, couple.ID);
				Layout();
			}));
		}

		private async Task AddChild()
		{
			Person.Action action = Person.Action.AddChild;
			string title = SR.Get("AddChild");
			string[] actions = new string[] { SR.Get("AddNewSon"), SR.Get("AddNewDaughter"), SR.Get("LinkExistingSon"), SR.Get("LinkExistingDaughter") };
			string result = await DisplayActionSheet(title, SR.Get("Cancel"), null, actions);
			// Both the new-child and link-existing choices reduce to a son or daughter action for
			// the current couple's marriage. Layout is passed in to refresh the Children section
			// afterwards, and a cancelled sheet matches neither branch.
			if (result == SR.Get("AddNewSon") || result == SR.Get("AddNewDaughter"))
			{
				var actionn = result == SR.Get("AddNewDaughter") ? Person.Action.AddDaughter : Person.Action.AddSon;
				AddNewChild(actionn, AppContext.CurrentCouple.IDMR, Layout);
			}
			else if (result == SR.Get("LinkExistingSon") || result == SR.Get("LinkExistingDaughter"))
			{
				action = result == SR.Get("LinkExistingDaughter") ? Person.Action.AddDaughter : Person.Action.AddSon;
				LinkExistingChild(action, AppContext.CurrentCouple.IDMR, Layout);
			}
		}
	}
}
