using System;
using Xamarin.Forms;
using System.Collections.Generic;
using Families.Data;

namespace Families
{
	public class TimelineView : TopView
	{
        // A list of persons to show a time for
		private List<Person> currentPersons = new List<Person>();
		private Database db = AppContext.DB;
		private SegmentControl segmentControl;
		private List<TimelineEvent> timelineEvents = new List<TimelineEvent>();

		private const string helpTitle = "TimelineView";

		public TimelineView()
		{
			Title = AppContext.DatabaseName;
			AddTopToolbarAndMenu();
		}

		/// <summary>
		/// Add the toolbar at the top of the page and the menu option to open the page help documentation.
		/// </summary>
		public void AddTopToolbarAndMenu()
		{
			AddHelp(helpTitle);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			UpdateView();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			// if on iPhone, we want to make sure it is draw on page load, on rotation to landscape and back to portrait
			// we attempt to detect false starts by looking for height greater than width
			if ((DeviceInfo.IsOrientationPortrait() && width > height) || (!DeviceInfo.IsOrientationPortrait() && width < height))
			{
				DeviceInfo.SetSize(width, height);
				if (Content != null)
				{
					UpdateView();
				}
			}
		}

		/// <summary>
		/// Configure and layout the timeline view.
		/// </summary>
		private void UpdateView()
		{
			GenerateTimeline();
			Layout();
		}

		public override void Layout()
		{
			SetSegmentControl();

			ListView listView = new ListView
			{
				RowHeight = 65,
				ItemsSource = timelineEvents,
				ItemTemplate = new DataTemplate(typeof(TimelineCell)),
				BackgroundColor = Color.White
			};

			listView.BindingContext = timelineEvents;

			toolbar = AddBottomToolbar(this, UpdateView, helpTitle);

			StackLayout stackLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children =
				{
					segmentControl,
					listView,
					toolbar
				}
			};

			Content = stackLayout;
		}

		/// <summary>
		/// Generate the list of events for the person.  The listview will display them from this list.
		/// </summary>
		private void GenerateTimeline()
		{
			timelineEvents.Clear();

			try
			{
				Person person = db.GetPerson(AppContext.CurrentPersonId);

				// Build the list of events for the person, including birth, death, burial, event group, and christening.
				List<Event> eList = new List<Event>
				{
					Event.GetSpecialEvent(Event.SpecialEventType.Birth, person),
					Event.GetSpecialEvent(Event.SpecialEventType.Chris, person),
					Event.GetSpecialEvent(Event.SpecialEventType.Death, person),
					Event.GetSpecialEvent(Event.SpecialEventType.Buried, person)
				};
				eList.AddRange(db.GetEvents(person.IDIR, Database.EventIdType.Individual));

				foreach (Event e in eList)
				{
					string type;
					bool shared;
					string label = PersonView.GetEventInfo(e, person, out type, out shared);

                    // Construct the identity for the event.
					string identity = person.ToString(false);
					if (shared)
					{
                        // A shared event belongs to the group (for now), so the identity is that of the first person to whom the event has been linked.
						EventLink link = db.GetEventLink(e.IDEX);

						int id = 0;
						int elType = 0;
                        int index = 0;
						// IDERType 0 or 20 takes the event's owner as the identity. In that case
						// IDType chooses between a person (0) and a marriage.
						if (link.IDERType == (int)Database.EventIdType.Individual || link.IDERType == (int)Database.EventIdType.Marriage)
						{
							id = e.IDIDOwner;
							if (e.IDType == (int)Database.EventIdType.Individual)
							{
								elType = 0;
								index = db.GetPersonById(id).IDIR;
							}
							else
							{
								elType = 20;
								index = db.GetMarriageById(id).IDMR;
							}
						}
						else if (link.IDERType == (int)Database.EventIdType.Birth || link.IDERType == (int)Database.EventIdType.Chris || link.IDERType == (int)Database.EventIdType.Death || link.IDERType == (int)Database.EventIdType.Buried)
						{
							elType = 0;
							id = link.IDER;
							index = db.GetPersonById(id).IDIR;
						}
						else if (link.IDERType == (int)Database.EventIdType.MarriageVitalEvent)
						{
							elType = 20;
							id = link.IDER;
							index = db.GetMarriageById(id).IDMR;
						}

						// elType stays 0 when IDERType matches no branch. In that case id is still
						// 0 and is passed to GetPersonById.
						if (elType == 0)
						{
							identity = db.GetPersonById(id).ToString(false);
						}
						else if (elType == 20)
						{
							identity = db.GetMarriageById(id).ToString(0);
						}
					}

					AddTimelineEvent(label, identity, e.EventD, e.EventSD, e.Location, shared);
				}

				// Add the death of the parents in this order: Father, Mother.
				Couple couple = db.GetMarriage(person.IDMRParents);
				if (couple != null)
				{
					if (couple.IDIRHusb != 0)
					{
						Person father = db.GetPerson(couple.IDIRHusb);
						if (father != null)
						{
							// Only parents whose Living value is 1 get a death entry. A parent
							// with no death date still drops out in AddTimelineEvent.
							if (father.Living == 1)
							{
								AddTimelineEvent(SR.GetForGender("XDeathOfParent", true), father.ToString(false), father.DeathD, father.DeathSD, father.LocationDeath);
							}
						}
					}

					if (couple.IDIRWife != 0)
					{
						Person mother = db.GetPerson(couple.IDIRWife);
						if (mother != null)
						{
							if (mother.Living == 1)
							{
								AddTimelineEvent(SR.GetForGender("XDeathOfParent", false), mother.ToString(false), mother.DeathD, mother.DeathSD, mother.LocationDeath);
							}
						}
					}
				}

				// Add the marriages with Marriage and EndOfMarriage, birth of spouse, death of spouse, and birth of child,
				// death of child.
				List<Couple> marriages = db.GetMarriages(person);
				foreach (Couple marriage in marriages)
				{
					// Get the spouse
					int spouseId = 0;
					int spouseOrder = 1;
					// Whichever side of the couple is not this person is the spouse. The order
					// shown is that spouse's own marriage order plus 1, so the first marriage is
					// #1.
					if (marriage.IDIRHusb != person.IDIR)
					{
						spouseId = marriage.IDIRHusb;
						spouseOrder = marriage.WifeOrder + 1;
					}
					else if (marriage.IDIRWife != person.IDIR)
					{
						spouseId = marriage.IDIRWife;
						spouseOrder = marriage.HusbOrder + 1;
					}

					Person spouse = db.GetPerson(spouseId);
					if (spouse != null)
					{
						string sup = "";
						// The "#n" ordinal is added only when the person has more than one
						// marriage.
						if (marriages.Count > 1)
						{
							sup = string.Format(" #{0}", spouseOrder);
						}

						// Add the marriage.  Use super in case of multiple spouses.  Super is an ordinal that orders the spouses numerically.
						AddTimelineEvent(string.Format(SR.Get("MarriageTo"), sup), spouse.ToString(false), marriage.MarD, marriage.MarSD, marriage.Location);

						// Add the ending of the marriage.
						if (marriage.MarEndSD != 0)
						{
							// The marriage Status is passed in the location slot, so it shows on
							// the location row.
							AddTimelineEvent(string.Format(SR.Get("EndOfMarriageTo"), sup), spouse.ToString(false), marriage.MarEndD, marriage.MarEndSD, marriage.Status);
						}

						AddTimelineEvent(SR.Get("BirthOfSpouse") + sup, spouse.ToString(false), spouse.BirthD, spouse.BirthSD, spouse.LocationBirth);

						if (spouse.Living == 1)
						{
							AddTimelineEvent(SR.Get("DeathOfSpouse") + sup, spouse.ToString(false), spouse.DeathD, spouse.DeathSD, spouse.LocationDeath);
						}
					}

					// Show the birth and death of all children, but not if they died after the person having their timeline computed did.
					List<Child> childOrders;
					List<Person> children = db.GetChildren(marriage.IDMR, out childOrders);
					foreach (Person child in children)
					{
						// Gender 0 is treated as male here. DescendantView matches its spouse on a
						// Gender value of 1.
						bool male = child.Gender == Person.MALE;

						AddTimelineEvent(SR.GetForGender("XBirthOfChild", male), child.ToString(false), child.BirthD, child.BirthSD, child.LocationBirth);

						if (child.Living == 1)
						{
							// The death of a child is shown when the person's Living value is 0,
							// or when the child died no later than the person.
							if (person.Living == 0 || child.DeathSD <= person.DeathSD)
							{
								AddTimelineEvent(SR.GetForGender("XDeathOfChild", male), child.ToString(false), child.DeathD, child.DeathSD, child.LocationDeath);
							}
						}
					}
				}

				// All events are added first and sorted by date once at the end. Parent, spouse
				// and child events end up mixed in with the person's own events.
				timelineEvents.Sort(CompareTimelineEvents);
			}
			catch (Exception ex)
			{
				// On an error the exception is logged and the partly built list is shown unsorted,
				// without any error report.
				TraceIt.WriteException(ex);
			}
		}

		public class TimelineEvent
		{
			public string EventName { get; set; }
			public string Identity { get; set; }
			public string DisplayDate { get; set; }
			public int SortableDate { get; set; }
			public string Location { get; set; }
			public FontAttributes FontAttributes { get; set; }
		}

		/// <summary>
		/// Comparison function using event date as the key for sorting.
		/// </summary>
		static public int CompareTimelineEvents(TimelineEvent x, TimelineEvent y)
		{
			// Subtraction gives the sign that Sort needs. The sort is not stable, so events with
			// equal dates may come out in any order.
			return(x.SortableDate - y.SortableDate);
		}

		/// <summary>
		/// Add an event to the timeline.
		/// </summary>
		private void AddTimelineEvent(string eventName, string identity, string date, int sortableDate, string location)
		{
			AddTimelineEvent(eventName, identity, date, sortableDate, location, false);
		}

		/// <summary>
		/// Add an event to the timeline
		/// </summary>
		/// <param name="eventName">Name of the event: Birth, Death, Marriage, etc</param>
		/// <param name="identity">Person's or marriage's identity</param>
		/// <param name="date">Displayable date</param>
		/// <param name="sortableDate">A cached value so the list can be sorted</param>
		/// <param name="location">Where the event ocurred</param>
		/// <param name="shared">e.g., marriage events are shared between multiple people</param>
		private void AddTimelineEvent(string eventName, string identity, string date, int sortableDate, string location, bool shared)
		{
			// Events whose sortable date is below 10000 are dropped, which leaves out missing or
			// zero dates.
			if (sortableDate / 10000 > 0)
			{
				TimelineEvent te = new TimelineEvent
				{
					EventName = eventName,
					Identity = identity,
					DisplayDate = Date.FormatDate(date, false),
					SortableDate = sortableDate,
					Location = location,
					FontAttributes = (shared == true ? FontAttributes.Italic : FontAttributes.Bold)
				};

				timelineEvents.Add(te);
			}
		}

        /// <summary>
        /// If the couple has spouses, create a selection component that le5ts you swap between the events
        /// for each of them.
        /// </summary>
		private void SetSegmentControl()
		{
			// currentPersons holds the couple in segment order, so the segment index maps straight
			// to the person chosen.
			currentPersons.Clear();

			segmentControl = new SegmentControl(this)
			{
				FontSize = 12,
				TintColor = Color.FromRgb(46, 145, 254)
			};

            int index = 0;
			if (AppContext.CurrentCouple.IDIRHusb != 0)
			{
				Person pHus = db.GetPerson(AppContext.CurrentCouple.IDIRHusb);
				string name = pHus.ToString(false);
                if (name.Length > 20)
                {
                    name = pHus.GivenName + " " + pHus.Surname;
                }

                segmentControl.AddSegment(name);
                currentPersons.Add(pHus);
                if (AppContext.CurrentCouple.IDIRHusb == AppContext.CurrentPersonId)
                {
                    segmentControl.SelectedSegment = index;
                }

                index++;
			}

			if (AppContext.CurrentCouple.IDIRWife != 0)
			{
				Person pWife = db.GetPerson(AppContext.CurrentCouple.IDIRWife);
				string name = pWife.ToString(false);
                if (name.Length > 20)
                {
                    name = pWife.GivenName + " " + pWife.Surname;
                }

                segmentControl.AddSegment(name);
                currentPersons.Add(pWife);
                if (AppContext.CurrentCouple.IDIRWife == AppContext.CurrentPersonId)
                {
                    segmentControl.SelectedSegment = index;
                }
			}

			segmentControl.SelectedSegmentChanged += (sender, segmentIndex) =>
			{
				// Indexing by segment keeps the husband-or-wife mapping correct even when only one
				// of them exists.
				AppContext.CurrentPersonId = currentPersons[segmentIndex].IDIR;

				UpdateView();
			};
		}

		/// <summary>
		/// The contents of a TimelineCell.  First row shows event name and date, second row shows identity, and the third shows location.
		/// </summary>
		class TimelineCell : ViewCell
		{
			public TimelineCell()
			{
				Label eventLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1),
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    LineBreakMode = LineBreakMode.TailTruncation,
				};
				// Shared events are set in italics and all others in bold, through the
				// FontAttributes property of each TimelineEvent.
				eventLabel.SetBinding(Label.FontAttributesProperty, "FontAttributes");
				eventLabel.SetBinding(Label.TextProperty, "EventName");

				Label dateLabel = new Label
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					TextColor = Color.Black,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					FontAttributes = FontAttributes.Bold,
					LineBreakMode = LineBreakMode.TailTruncation,
				};
				dateLabel.SetBinding(Label.TextProperty, "DisplayDate");

				Label identity = new Label
				{
					Margin = new Thickness(20, 0, 0, 0),
					HorizontalOptions = LayoutOptions.StartAndExpand,
					TextColor = Color.Black,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					LineBreakMode = LineBreakMode.TailTruncation,
				};
				identity.SetBinding(Label.TextProperty, "Identity");

				Label location = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					TextColor = Color.Black,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					LineBreakMode = LineBreakMode.TailTruncation,
				};
				location.SetBinding(Label.TextProperty, "Location");

				ContentView locationContent = new ContentView
				{
					Padding = new Thickness(20, 0, 0, 0),
					Content = location
				};

				// Shove the first row labels side-by-side
				StackLayout firstRow = new StackLayout
				{
					Padding = new Thickness(10, 3, 10, 0),
					Orientation = StackOrientation.Horizontal,
					Children =
					{
						eventLabel,
						dateLabel
					}
				};

				StackLayout allRows = new StackLayout
				{
					Spacing = 0,
					Orientation = StackOrientation.Vertical,
					Children =
					{
						firstRow,
						identity,
						locationContent
					}
				};

				View = allRows;
			}
		}
	}
}
