using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Families.Data;


namespace Families
{
	public class DescendantView : TopView
    {
		private List<DescendantEntry> descendantList = new List<DescendantEntry>();
		private int level;
		private Database db = AppContext.DB;
		private Person selectedPerson;
		private DescendantCell selectedCell;

		private const int rowHeight = 44;  // Magical decent size for labels.
		private const int leftMargin = 5;
		private const int inset = 12;

		private TableView tableView;
		private SegmentControl segmentControl;

		private string heading = "";

		private const string helpTitle = "DescendantView";

		public DescendantView()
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

		private void UpdateView()
		{
			// Generate the descendant list for viewing
			GenerateDescendantList();

			// The selected person is always the first one in the list
			selectedPerson = descendantList[0].PersonRecord;

			Layout();
		}

		public override void Layout()
		{
            // Add the spouse selection segment if necessary.
			SetSegmentControl();

            // Create a TableView and add to it a Tableview Column with a series of cells.  Add links between them as needed
            // to show parentage.
			tableView = new TableView
			{
				Intent = TableIntent.Form,
				BackgroundColor = Color.White
			};

			TableSection tableSection = new TableSection(heading);

			tableView.Root.Add(tableSection);

			List<DescendantCell> cellList = new List<DescendantCell>(); ;

			// Add the available descendants
			for (int i = 0; i < descendantList.Count; i++)
			{
				// Add the next person in the list
				DescendantEntry entry = descendantList[i];

				// Spouse rows are marked with "+" and carry no level number. Descendant rows show
				// their generation number, for example "2-".
				string s = (entry.Spouse ? "  +" : entry.Level.ToString() + "-") + Util.GetNameDate(entry.PersonRecord);

				Color backgroundColor = Util.GetPersonColor(entry.PersonRecord.Gender);
				Color textColor = (entry.PersonRecord.IDIR == selectedPerson.IDIR ? Color.Yellow : Color.White);

				// Each generation is indented by inset. Level 1 gets 5, and level 3 gets 2 * 12 +
				// 5 = 29.
				float indent = (entry.Level - 1) * inset + leftMargin;
				// The constructor takes its colour arguments in the order text colour, then
				// background colour. Here backgroundColor fills the text slot and textColor fills
				// the background slot.
				DescendantCell cell = new DescendantCell(s, indent, backgroundColor, textColor);
				// Reference comparison, so only the list entry whose record is the same object as
				// selectedPerson is matched. That object is descendantList[0]'s record.
				if (entry.PersonRecord == selectedPerson)
				{
					selectedCell = cell;
				}

				// Tapping a cell selects the cell, and tapping the selected cell again opens the person view window for the selected person.
				cell.Tapped += async (a, args) =>
				{
					// The handler captures the cell and entry of this iteration. A second tap on
					// the cell that is already selected opens the person page instead of
					// reselecting it.
					if (cell == selectedCell)
					{
						await PushPageAsync(new PersonView(selectedPerson, false));
					}
					else
					{
						selectedCell.SetBackgroundColor(Color.White);

						selectedPerson = entry.PersonRecord;
						selectedCell = cell;

						selectedCell.SetBackgroundColor(Color.Yellow);
					}
				};

				// Long-pressing a cell makes that person the current person and makes them and their spouse the current couple.  This is important
				// when a person has multiple spouses and spouses list.  It's for multiple spouses.
				cell.LongPressing += (a, args) =>
				{
					selectedPerson = entry.PersonRecord;

					AppContext.UpdateCurrentCouple(selectedPerson);

					// Rebuilds the whole list, because the current couple and the segment control
					// change with the new person.
					UpdateView();
				};

				cellList.Add(cell);
			}

			// Add the links between parents and children.
			AddLinks(descendantList, cellList);

			foreach (DescendantCell cell in cellList)
			{
				tableSection.Add(cell);
			}

			toolbar = AddBottomToolbar(this, UpdateView, helpTitle);

			StackLayout stackLayout = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Vertical,
				Children =
				{
					segmentControl,
					tableView,
					toolbar
				}
			};

			Content = stackLayout;
		}

		/// <summary>
		/// If there's a hisband and a wife then add selection buttons for them
		/// </summary>
		private void SetSegmentControl()
		{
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
				// Names longer than 20 characters fall back to given name plus surname so the
				// segment text fits.
				if (name.Length > 20)
				{
					name = pHus.GivenName + " " + pHus.Surname;
				}

				segmentControl.AddSegment(name);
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
				if (AppContext.CurrentCouple.IDIRWife == AppContext.CurrentPersonId)
				{
					segmentControl.SelectedSegment = index;
				}
			}

			segmentControl.SelectedSegmentChanged += (sender, segmentIndex) =>
			{
				// Segment 0 is the husband, when there is one.
				AppContext.CurrentPersonId = (segmentIndex == 0 && AppContext.CurrentCouple.IDIRHusb != 0 ? AppContext.CurrentCouple.IDIRHusb : AppContext.CurrentCouple.IDIRWife);

				UpdateView();
			};
		}

		/// <summary>
		/// Create and use intermediate list of Descendants to allow finding the location of the children of a descendant when looking
		/// for where to draw parentage lines.
		/// </summary>
		private void GenerateDescendantList()
		{
			TraceIt.WriteLine("Generating Descendant List for " + AppContext.CurrentPersonId.ToString());

			Person person = db.GetPerson(AppContext.CurrentPersonId);

			heading = SR.Get("DescendantsOf") + " " + person.ToString(false);

			descendantList.Clear();

			level = 1;
			AddPerson(person, -1, false, false);
		}

		/// <summary>
		/// Add the current person and their spouses to the desccendant list.  Call AddChildren to add each spouse's children.
		/// </summary>
		private void AddPerson(Person person, int parentLine, bool firstChild, bool lastChild)
		{
			try
			{
				// Find the marriages for this person
				List<Couple> marriages = db.GetMarriages(person);

				// Add this person as the descendant base.
				descendantList.Add(new DescendantEntry()
				{
					Level = level,
					Spouse = false,
					PersonRecord = person,
					ParentLine = parentLine,
					FirstChild = firstChild,
					LastChild = lastChild,
				});

				// One entry for each marriage
				foreach (Couple marriage in marriages)
				{
					// Records the index of the base person's entry before spouses and children are
					// appended. Children of every marriage therefore link back to this row, not to
					// the spouse row.
					int childLine = descendantList.Count - 1;

					// Add the spouse
					Person spouse;
					// Gender 1 takes the husband as spouse and any other value takes the wife.
					// Only a Gender of 1 is tested here.
					if (person.Gender == Person.FEMALE)
					{
						spouse = db.GetPerson(marriage.IDIRHusb);
					}
					else
					{
						spouse = db.GetPerson(marriage.IDIRWife);
					}

					// A marriage with no spouse record still adds its children, and in that case
					// no spouse entry comes before them in the list.
					if (spouse != null)
					{
						descendantList.Add(new DescendantEntry()
						{
							Level = level,
							Spouse = true,
							PersonRecord = spouse
						});
					}

					// If not too many generations, add the children
					if (level < AppContext.AppSettings.MaxDescendantGenerations)
					{
						AddChildren(marriage, childLine);
					}
				}
			}
			catch (Exception exception)
			{
				TraceIt.WriteException(exception);
				TraceIt.WriteLine(String.Format("AddPerson {0}, Level = {1}", person.IDIR, level));
				// Rethrows after logging so the failure still reaches the caller. The person id
				// and level are written to help locate the record that caused it.
				throw;
			}
		}

		/// <summary>
		/// Given the base person and one spouse, get the set of children, if any.  Iterate through them and add them and
		/// the children to the descendant list.
		/// </summary>
		private void AddChildren(Couple couple, int parentLine)
		{
			// level is shared state. It must be raised before the recursion and lowered after it,
			// so that siblings and later marriages are added at the right depth.
			level++;

			List<Child> childrensOrder;
			List<Person> childrensList = db.GetChildren(couple.IDMR, out childrensOrder);

			for (int i = 0; i < childrensList.Count; i++)
			{
				Person child = childrensList[i];

				// FirstChild and LastChild mark a child's place among siblings. AddLinks relies on
				// LastChild to find where each group ends.
				AddPerson(child, parentLine, i == 0, i == (childrensList.Count - 1));
			}

			level--;
		}

		/// <summary>
		/// Add links between parents and children.
		/// </summary>
		public void AddLinks(List<DescendantEntry> descendantList, List<DescendantCell> cellList)
		{
			// Find the maximum depth of the list
			int depth = 1;
			foreach (DescendantEntry entry in descendantList)
			{
				if (entry.Level > depth)
				{
					depth = entry.Level;
				}
			}

			double right = 0;

			// Level 1 is the root person, who has no parent line, so the search starts at the
			// first generation that does.
			for (int levelSearched = 2; levelSearched <= depth; levelSearched++)
			{
				// Modifier: Look for the first spouse at the levelSearched - 1 level
				int searchStart = 1;   // Skip 0, the descendant searched for
				// Each pass finds one sibling group at levelSearched and draws its vertical line;
				// searchStart then moves past that group's last child.
				while (searchStart < descendantList.Count)
				{
					int parentIndex;

					// Look for a spouse at the previous level that is followed by children at the current level
					for (parentIndex = searchStart; parentIndex < descendantList.Count; parentIndex++)
					{
						DescendantEntry entry = descendantList[parentIndex];
						if (entry.Level == levelSearched - 1 && entry.Spouse == true &&
							 (parentIndex < descendantList.Count - 1 && descendantList[parentIndex+1].Level == levelSearched))
						{
							break;
						}

						// No spouse at the previous level found, so check for a child at the current level instead
						if (entry.Level == levelSearched && entry.Spouse == false)
						{
							break;
						}
					}

					if (parentIndex >= descendantList.Count)
					{
						break;
					}

					// Look for the last child
					int lastChild = parentIndex;
					// Stops at the child flagged LastChild. Children added deeper by AddPerson sit
					// between the first and last child, so the vertical line runs down through
					// their rows too.
					for (; lastChild < descendantList.Count; lastChild++)
					{
						DescendantEntry entry = descendantList[lastChild];
						if (entry.Level == levelSearched && entry.LastChild == true)
						{
							break;
						}
					}

					// Create the link rectangle
					const double quarterSpan = inset / 4;
					// Places the vertical line a quarter inset right of the parent's indent. For
					// levelSearched 3 it is 1 * 12 + 5 + 3 = 20.
					double linkX = (levelSearched - 2) * inset + leftMargin + quarterSpan;

					if (linkX + inset > right)
					{
						right = linkX + inset;
					}

					// Set the link(s) for this descendant, or none if it's a single parent/child instance
					if (lastChild > parentIndex || descendantList[parentIndex].Spouse == false)
					{
						// Set the link rectangles for all descendants in the range
						for (int i = parentIndex; i <= lastChild; i++)
						{
							DescendantEntry entry = descendantList[i];
							DescendantCell cell = cellList[i];

							if (i == lastChild)
							{
                                // Parent line for the last child is only half a row high.
								cell.AddLink(new Rectangle(linkX, 0, 1, rowHeight / 2));
							}
							else
							{
                                // All other lines are occupy the whole space
								cell.AddLink(new Rectangle(linkX, 0, 1, rowHeight));
							}

							// Add the connector lines between the parent lines and the cell label
							if (entry.Level == levelSearched && entry.Spouse == false)
							{
								// The horizontal connector joins the vertical line to the child's
								// label at mid-row and is 8 wide.
								cell.AddLink(new Rectangle(linkX, rowHeight / 2, 8, 1));
							}
						}
					}

					// Resumes after this group so the next sibling group at the same level is
					// found on the next pass.
					searchStart = lastChild + 1;
				}
			}
		}

		/// <summary>
		/// A ViewCell for the DescendantView list.  Contains only one label, but that label can have a link 
		/// layout behind it to show parenthage lines.
		/// </summary>
		public class DescendantCell : MR.Gestures.ViewCell
		{
			private Label label;
			private RelativeLayout relativeLayout;

			/// <summary>
			/// Create the cell.
			/// </summary>
			/// <param name="text">Label text</param>
			/// <param name="inset">Indent for the table cell</param>
			/// <param name="textColor">Text color</param>
			/// <param name="backgroundColor">Cell background color</param>
			public DescendantCell(string text, float inset, Color textColor, Color backgroundColor)
			{
				label = new Label
				{
					Text = text,
					VerticalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
					TextColor = textColor,
					BackgroundColor = backgroundColor,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
				};

				StackLayout stackLayout = new StackLayout
				{
					Padding = new Thickness(inset, 0, 0, 0),
					Spacing = 0,
					Children = { label }
				};

				// Create a relative layout to contain the label in the cell so 
				// we can draw lines under the label to indicate children links.
				relativeLayout = new RelativeLayout();

				relativeLayout.Children.Add(stackLayout,
					Constraint.Constant(0),
					Constraint.Constant(0),
					Constraint.RelativeToParent(parent => parent.Width),
					Constraint.RelativeToParent(parent => parent.Height));

				View = relativeLayout;
			}

			/// <summary>
			/// Add a link rectangle to the cell.  The rectangle is a block with with and width set to describe a line that is
			/// to be added to the cell.  For example, a cell with rectangle x = 10, y = 0, Widfht = 44, Height = 1 will add
			/// a horizontal line to the cell beginning at x coordinate 10 and extending to 10 + 44, or 54.  The line starts at y
			/// coordinate 0 and is 1 pixel high.
			/// </summary>
			public void AddLink(Rectangle link)
			{
				var children = relativeLayout.Children;
				// The line size is fixed through the Constant width and height constraints. The X
				// and Y lambdas ignore the parent and return the link's own coordinates.
				children.Add(new BoxView { WidthRequest = 1, HeightRequest = link.Height, Color = Color.Gray },
							 Constraint.RelativeToParent(parent => link.X),
							 Constraint.RelativeToParent(parent => link.Y),
							 Constraint.Constant(link.Width), Constraint.Constant(link.Height));
			}

			public void SetBackgroundColor(Color backgroundColor)
			{
				label.BackgroundColor = backgroundColor;
			}

			public override string ToString()
			{
				return (label.Text); ;
			}
		}

		/// <summary>
		/// An entry in the DescendantView list used for understanding parentage lines prior to creating
		/// cells for the TableCollumn
		/// </summary>
		public class DescendantEntry
		{
			public Person PersonRecord;
			public int Level;
			public bool Spouse;
			public int ParentLine;
			public bool FirstChild;
			public bool LastChild;

			public Rectangle[] Links;

			public DescendantEntry()
			{
			}
		}
	}
}
