/*
 * Builds and rebuilds the main family screen for the current couple, laying out husband's and
 * wife's parents, the spouses, their relationship labels, birth and death lines, marriage summary
 * and children on one scrollable grid. Layout rebuilds the family field from
 * AppContext.CurrentCouple, then fills the grid row by row. Taps and long presses either open
 * detail pages or change which couple or parent set is current. Each change runs through
 * UpdateCurrentCouple, UpdateView, NextParents or the parent updaters, and each of these ends by
 * calling Layout again. The parentList and marriages fields carry the list shown in a selection
 * popup over to the callback that applies the user's choice.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Text;
using FFImageLoading.Forms;
using Families.Data;
using Rg.Plugins.Popup.Extensions;
using Data = Families.Data;

namespace Families
{
	/// <summary>
	/// Page that draws the family grid and routes taps on people, parents, marriage and children to
	/// navigation or editing actions; it holds no data of its own beyond the rebuilt family and the
	/// lists kept for popups.
	/// </summary>
	public class FamilyView : TopView
	{
		/// <summary>
		/// Key passed both to the top help entry and to the bottom toolbar so both show the same
		/// help topic.
		/// </summary>
		private const string helpTitle = "FamilyView";
		private const bool SpousesMk2 = true;

		/// <summary>
		/// Database handle taken once from AppContext when the page is created; every lookup and
		/// update below goes through it.
		/// </summary>
		Database db = AppContext.DB;

		/// <summary>
		/// Width of the down-arrow column used to cycle parents or marriages: 32 on tablet idioms,
		/// 24 otherwise, whatever the screen size.
		/// </summary>
		int arrowButtonWidth = Device.Idiom == TargetIdiom.Tablet ? 32 : 24;
        /// <summary>
        /// List shown in the most recent parent-selection popup; UpdateHusbandsParents and
        /// UpdateWifesParents index into it with the chosen position, so it must not change between
        /// showing the popup and handling the choice.
        /// </summary>
        List<Data.Couple> parentList;
		/// <summary>
		/// Marriages listed in the most recent husband or wife selection popup; the popup callback
		/// indexes this list with the user's choice.
		/// </summary>
		List<Data.Couple> marriages;
		Grid grid;
		/// <summary>
		/// True only for a tablet idiom whose display is wider than 550 and taller than 750; picks
		/// the wider layout with separate photo columns.
		/// </summary>
		bool tablet;
		/// <summary>
		/// Base row height used for most grid rows and, with small offsets, for buttons and images;
		/// Layout sets it to 50.
		/// </summary>
		int cellHeight;

		public FamilyView() : base()
		{
			// The page title shows the open database's name rather than a person or couple.
			Title = AppContext.DatabaseName;
			AddTopToolbarAndMenu();
			// Computed once here, so a later size change does not switch between the tablet and
			// phone layouts.
			tablet = Device.Idiom == TargetIdiom.Tablet && Util.GetDisplayWidth(this) > 550 && Util.GetDisplayHeight(this) > 750;
		}

		/// <summary>
		/// Adds the top toolbar entries; the Info item reads the family field when tapped, so it
		/// shows whatever couple is on screen at that time.
		/// </summary>
		public void AddTopToolbarAndMenu()
		{
            // The Info page is offered only when the database is not a Gedcom one.
            if (!db.Gedcom)
            {
                ToolbarItem toolbarItem = new ToolbarItem("Info", "info.png", async () =>
                {
                    await PushPageAsync(new InfoView(family));
                });
                toolbarItem.Order = ToolbarItemOrder.Secondary;
                ToolbarItems.Add(toolbarItem);
            }
            // Help is added in every case, with or without the Info item.
            AddHelp(helpTitle);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The grid is rebuilt each time the page appears, so edits made on pushed pages show
			// on return.
			Layout();
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Re-layout happens only when the stored orientation disagrees with the new size, that
			// is on a rotation: for example portrait stored with width 800 and height 480 triggers
			// it, while a same-orientation resize does not.
			if (DeviceInfo.IsOrientationPortrait() && width > height || !DeviceInfo.IsOrientationPortrait() && width < height)
			{
				DeviceInfo.SetSize(width, height);	
				// Content is still null before the first Layout, so a size event that arrives
				// before the page appears only records the size.
				if (Content != null)  
                {
					Layout();
				}
			}
		}

		/// <summary>
		/// Rebuilds the whole page from AppContext.CurrentCouple. The grid has six columns, husband
		/// side 0-2 and wife side 3-5, and rows: 0 fathers, 1 mothers, 2 relationship labels, 3
		/// spouses, 4 birth and death lines, 5 marriage, 6 spacer, then one row per child and one
		/// for the Add Child button.
		/// </summary>
		public override void Layout()
		{
			// A fresh FamilyGroup each time; with no current couple both spouses are null and the
			// screen shows only "add" prompts, or blanks when the database is read-only.
			family = new FamilyGroup();
			family.Husband = AppContext.CurrentCouple == null ? null : db.GetPerson(AppContext.CurrentCouple.IDIRHusb);
			family.Wife = AppContext.CurrentCouple == null ? null : db.GetPerson(AppContext.CurrentCouple.IDIRWife);
			// Must run after Husband and Wife are set; everything below reads family's parent,
			// marriage and child members.
			GetParentsAndChildren();

			cellHeight = 50;

			// Two-pixel spacing on the light grey background shows as thin separators between
			// cells.
			grid = new Grid { BackgroundColor = Color.FromHex("#F0F0F0"), RowSpacing = 2, ColumnSpacing = 2 };
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 45 });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 45 });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 45 });
			grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 45 });
			// Rows 0 and 1 hold fathers and mothers; AddWithImage places them using these indices.
			grid.RowDefinitions.Add(new RowDefinition() { Height = cellHeight });
			grid.RowDefinitions.Add(new RowDefinition() { Height = cellHeight });
			// Short row 2 holds only the relationship labels.
			grid.RowDefinitions.Add(new RowDefinition() { Height = 16 });
			grid.RowDefinitions.Add(new RowDefinition() { Height = cellHeight });
			grid.RowDefinitions.Add(new RowDefinition() { Height = cellHeight });
			grid.RowDefinitions.Add(new RowDefinition() { Height = cellHeight });
			// Thin spacer row 6 separates the couple block from the child rows that start at row
			// 7.
			grid.RowDefinitions.Add(new RowDefinition() { Height = 10 });

			// Runs Children.Count + 1 times, giving one row per child plus one for the Add Child
			// button; with 3 children rows 7-9 are children and row 10 is the button.
			for (int row = 0; row <= family.Children.Count; row++)
			{
				grid.RowDefinitions.Add(new RowDefinition() { Height = cellHeight });
			}
            
			grid.BindingContext = family;

			// Husband's parents

			string text = "";
			// A known parent shows name plus "+" when that parent's own parents are recorded; an
			// unknown parent shows an add prompt only when the database is writable, otherwise the
			// button is left blank.
			if (family.HusbandsFather != null)
			{
				text = family.HusbandsFather.DisplayName + GetParentSuffix(family.HusbandsFather);
			}
			else if (!db.ReadOnly)
			{
				text = SR.GetForGender("XAddParent", true);
			}

			// The AutomationId set here lets the tap handler tell the father button from the
			// mother button.
			CustomButton button = GetCustomButton(family.HusbandsFather, "HusbandsFather", text, Util.GetPersonColor(family.HusbandsFather));
			button.Clicked += LeftParentTapped;
			button.LongPressing += LeftParentLongPressed;
			// Left 0 places the cell on the husband's side; top 0 is the fathers' row, the only
			// row that can carry the parent-cycling arrow.
			AddWithImage(0, 0, button, family.HusbandsFather);

			// Wife's parents

			text = "";
			if (family.WifesFather != null)
			{
				text = family.WifesFather.DisplayName + GetParentSuffix(family.WifesFather);
			}
			else if (!db.ReadOnly)
			{
				text = SR.GetForGender("XAddParent", true);
			}

			button = GetCustomButton(family.WifesFather, "WifesFather", text, Util.GetPersonColor(family.WifesFather));
			button.Clicked += RightParentTapped;
			button.LongPressing += RightParentLongPressed;
			AddWithImage(1, 0, button, family.WifesFather);

			text = "";
			if (family.HusbandsMother != null)
			{
				text = family.HusbandsMother.DisplayName + GetParentSuffix(family.HusbandsMother);
			}
			else if (!db.ReadOnly)
			{
				text = SR.GetForGender("XAddParent", false);
			}

			button = GetCustomButton(family.HusbandsMother, "HusbandsMother", text, Util.GetPersonColor(family.HusbandsMother));
			button.Clicked += LeftParentTapped;
			button.LongPressing += LeftParentLongPressed;
			AddWithImage(0, 1, button, family.HusbandsMother);

			text = "";
			if (family.WifesMother != null)
			{
				text = family.WifesMother.DisplayName + GetParentSuffix(family.WifesMother);
			}
			else if (!db.ReadOnly)
			{
				text = SR.GetForGender("XAddParent", false);
			}

			button = GetCustomButton(family.WifesMother, "WifesMother", text, Util.GetPersonColor(family.WifesMother));
			button.Clicked += RightParentTapped;
			button.LongPressing += RightParentLongPressed;
			AddWithImage(1, 1, button, family.WifesMother);

			// Husband's relationship

			text = family.Husband == null ? "" : Data.Relationship.GetRelationship(family.Husband.IDIR);
			int displayWidth = Util.GetDisplayWidth(this);
			// Font drops from 10 to 8 only when the text is 24 characters or longer and the
			// display is 360 wide or less; for example a 30-character label on a 320-wide screen
			// gets 8.
			Label label = new Label { Text = text, TextColor = Color.Black, FontSize = text.Length < 24 || displayWidth > 360 ? 10 : 8,
				Margin = new Thickness(1, 0, 0, 0), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
			// Spans columns 0-2 of row 2, above the husband's button.
			grid.Children.Add(label, 0, 3, 2, 3);

			// Wife's relationship

			text = family.Wife == null ? "" : Data.Relationship.GetRelationship(family.Wife.IDIR);
			label = new Label
			{ Text = text, TextColor = Color.Black, FontSize = text.Length < 24 || displayWidth > 360 ? 10 : 8,
				Margin = new Thickness(0, 0, 1, 0), HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
			// Spans columns 3-5 of row 2, above the wife's button.
			grid.Children.Add(label, 3, 6, 2, 3);

			// Husband

			text = "";
			if (family.Husband != null)
			{
				text = family.Husband.ToString(true);
			}
			else if (!db.ReadOnly)
			{
				text = SR.GetForGender("XAddSpouse", true);
			}

			button = GetCustomButton(family.Husband, "Husband", text, Util.GetPersonColor(family.Husband));
			// Bold marks a spouse whose gender is NO_GENDER.
			button.FontAttributes = family.Husband != null && family.Husband.Gender == Person.NO_GENDER ? FontAttributes.Bold : FontAttributes.None;
			button.Clicked += async (sender, e) =>
			{
				// While AppContext.Selecting is set, taps on the spouse button do nothing.
				if (!AppContext.Selecting)
				{
                    // An empty husband slot offers adding a new person or linking an existing one;
                    // Cancel or any other choice changes nothing except the refresh below.
                    if (family.Husband == null)
                    {
                        Person.Action action = Person.Action.AddHusband;
                        string gender = SR.GetForGender("XAddSpouse", true);
                        string result = await DisplayActionSheet(gender, SR.Get("Cancel"), null, Util.GetAddButtons());
                        if (result == SR.Get("AddNewPerson"))
                        {
                            AddNewPerson(action, null, UpdateView);
                        }
                        else if (result == SR.Get("LinkExistingPerson"))
                        {
                            LinkExistingPerson(action, null, UpdateView);
                        }
                        // Refreshes right after the action sheet closes, in addition to the
                        // UpdateView callback passed to the add or link call.
                        UpdateView();
                    }
                    else
					{
						await PushPageAsync(new PersonView(family.Husband, true));
					}
				}
			};
			button.LongPressing += HusbandLongPressed;

			CachedImage cachedHusbandImage = null;
			// On tablets the photo spans two rows (50 * 2 - 1 = 99); on phones it fits one row (50
			// - 2 = 48).
			int imageL = tablet ? cellHeight * 2 - 1 : cellHeight - 2;
			if (family.Husband != null)
			{
				cachedHusbandImage = new CachedImage { Margin = 1, Aspect = Aspect.AspectFit, BackgroundColor = Color.White, BitmapOptimizations = true, DownsampleWidth = Util.GetMaxSize(this), DownsampleHeight = Util.GetMaxSize(this), WidthRequest = imageL, HeightRequest = imageL};
				
				// With no stored image a placeholder head is shown, and tapping it offers to add a
				// picture instead of opening the gallery.
				ImageInfo imageInfo = db.GetImageForPerson(family.Husband.IDIR);
				if (imageInfo != null) 
				{
					Picture pictureHusband = new Picture { Info = imageInfo, Source = Util.GetImageSourceFF(imageInfo) };
					cachedHusbandImage.Source = pictureHusband.Source;
					cachedHusbandImage.CacheKeyFactory = new Families.CacheKeyFactory(pictureHusband);
				}
				else
				{
					cachedHusbandImage.Source = ImageSource.FromFile("head.png");
				}

				var tapGestureRecognizer = new TapGestureRecognizer();
				cachedHusbandImage.GestureRecognizers.Add(tapGestureRecognizer);
				// imageInfo is captured from this Layout pass, so the tap acts on the picture
				// state found when the grid was built.
				tapGestureRecognizer.Tapped += async (object sender, EventArgs e) => {
					if (imageInfo != null)
					{
						ShowPersonPicture(family.Husband);
					}
					else if (!db.ReadOnly)
					{
						await AddPicture(family.Husband.IDIR, Database.MediaIdType.Person, 0, -1, delegate { Layout(); });
					}
				};
			}

			// Tablet: button in column 0 row 3, photo in columns 1-2 across rows 3-4. Phone:
			// button across columns 0-2, with the photo placed later beside the info grid.
			if (tablet)
			{
				// Passing true makes the spouse grid offer an arrow that cycles the wife's
				// marriages, which changes the husband shown.
				grid.Children.Add(GetSpouseGrid(button, true), 0, 1, 3, 4);
				if (cachedHusbandImage != null)
				{
					StackLayout imageStackLayout = new StackLayout { Margin = new Thickness(1, 1, 1, 0), BackgroundColor = Color.Black };
					imageStackLayout.Children.Add(cachedHusbandImage);
					grid.Children.Add(imageStackLayout, 1, 3, 3, 5);
				}
			}
			else
			{
				grid.Children.Add(GetSpouseGrid(button, true), 0, 3, 3, 4);
			}

			// Wife

			text = "";
			if (family.Wife != null)
			{
				text = family.Wife.ToString(true);
			}
			else if (!db.ReadOnly)
			{
				text = SR.GetForGender("XAddSpouse", false);
			}

			button = GetCustomButton(family.Wife, "Wife", text, Util.GetPersonColor(family.Wife));
			button.FontAttributes = family.Wife != null && family.Wife.Gender == Person.NO_GENDER ? FontAttributes.Bold : FontAttributes.None;
			// Same flow as the husband button, with the wife actions and strings.
			button.Clicked += async (sender, e) =>
			{
				if (!AppContext.Selecting)
				{
                    if (family.Wife == null)
                    {
                        Person.Action action = Person.Action.AddWife;
                        string gender = SR.GetForGender("XAddSpouse", false);
                        string result = await DisplayActionSheet(gender, SR.Get("Cancel"), null, Util.GetAddButtons());
                        if (result == SR.Get("AddNewPerson"))
                        {
                            AddNewPerson(action, null, UpdateView);
                        }
                        else if (result == SR.Get("LinkExistingPerson"))
                        {
                            LinkExistingPerson(action, null, UpdateView);
                        }
                        UpdateView();
                    }
                    else
					{
						await PushPageAsync(new PersonView(family.Wife, true));
					}
				}
			};
			button.LongPressing += WifeLongPressed;

			CachedImage cachedWifeImage = null;
			if (family.Wife != null)
			{
				cachedWifeImage = new CachedImage { Margin = 1, Aspect = Aspect.AspectFit, BackgroundColor = Color.White, BitmapOptimizations = true, DownsampleWidth = Util.GetMaxSize(this), DownsampleHeight = Util.GetMaxSize(this), WidthRequest = imageL, HeightRequest = imageL };
				
				ImageInfo imageInfo = db.GetImageForPerson(family.Wife.IDIR);
				if (imageInfo != null) 
				{
					Picture pictureWife = new Picture { Info = imageInfo, Source = Util.GetImageSourceFF(imageInfo) };
					cachedWifeImage.Source = pictureWife.Source;
					cachedWifeImage.CacheKeyFactory = new Families.CacheKeyFactory(pictureWife);
				}
				else
				{
					cachedWifeImage.Source = ImageSource.FromFile("head.png");
				}

				var tapGestureRecognizer = new TapGestureRecognizer();
				cachedWifeImage.GestureRecognizers.Add(tapGestureRecognizer);
				tapGestureRecognizer.Tapped += async (object sender, EventArgs e) => {
					if (imageInfo != null)
					{
						ShowPersonPicture(family.Wife);
					}
					else if (!db.ReadOnly)
					{
						await AddPicture(family.Wife.IDIR, Database.MediaIdType.Person, 0, -1, delegate { Layout(); }); 
					}
				};
			}

			// Mirrors the husband placement on columns 3-5.
			if (tablet)
			{
				grid.Children.Add(GetSpouseGrid(button, false), 3, 4, 3, 4);
				if (cachedWifeImage != null)
				{
					StackLayout imageStackLayout = new StackLayout { Margin = new Thickness(1, 1, 1, 0), BackgroundColor = Color.Black };
					imageStackLayout.Children.Add(cachedWifeImage);
					grid.Children.Add(imageStackLayout, 4, 6, 3, 5);
				}
			}
			else
			{
				grid.Children.Add(GetSpouseGrid(button, false), 3, 6, 3, 4);
			}

			if (family.Husband != null)
			{
				// The delegate passed here is handed to GetInfoGrid, which builds the grid from
				// GetInfoGridMk2 alone.
				Grid infoGrid = GetInfoGrid(family.Husband, true, delegate(object item, int action)
				{
					if (action == 0)
					{
						NextMarriage(family.Husband);
					}
					else
					{
						NextParents(family.Husband);
					}
				});

                StackLayout infoLayout = new StackLayout { Margin = new Thickness(1, 0, 1, 0), BackgroundColor = Color.Black };
                infoLayout.Children.Add(infoGrid);

                // Tablet keeps the info lines in column 0 because the photo already fills columns
                // 1-2; phones use columns 0-1 and put the photo in column 2 of the same row.
                if (tablet)
				{
					grid.Children.Add(infoLayout, 0, 1, 4, 5);
				}
				else
				{
					grid.Children.Add(infoLayout, 0, 2, 4, 5);

					if (family.Husband != null)
					{
						StackLayout stackLayout2 = new StackLayout { Margin = new Thickness(1, 0, 1, 0) };
						// cachedHusbandImage is non-null here because it was created whenever the
						// husband exists.
						stackLayout2.Children.Add(cachedHusbandImage);
						grid.Children.Add(stackLayout2, 2, 3, 4, 5);
					}
				}
			}

			if (family.Wife != null)
			{
				Grid infoGrid = GetInfoGrid(family.Wife, false, delegate(object item, int action)
				{
					if (action == 0)
					{
						NextMarriage(family.Wife);
					}
					else
					{
						NextParents(family.Wife);
					}
				});

                StackLayout infoLayout = new StackLayout { Margin = new Thickness(1, 0, 1, 0), BackgroundColor = Color.Black };
                infoLayout.Children.Add(infoGrid);

				if (tablet)
				{
					grid.Children.Add(infoLayout, 3, 4, 4, 5);
				}
				else
				{
					grid.Children.Add(infoLayout, 3, 5, 4, 5);

					if (family.Wife != null)
					{
						StackLayout stackLayout2 = new StackLayout { Margin = new Thickness(1, 0, 1, 0) };
						stackLayout2.Children.Add(cachedWifeImage);
						grid.Children.Add(stackLayout2, 5, 6, 4, 5);
					}
				}
			}

			// Grey prompt text when there is no marriage or it has no display text; with a
			// read-only database the prompt reads "Marriage" rather than asking to add
			// information.
			if (family.Marriage == null || String.IsNullOrEmpty(family.Marriage.DisplayText))
			{
				text = SR.Get(db.ReadOnly ? "Marriage" : "AddMarriageInformation");
				button = GetCustomButton(family.Marriage, "Marriage", text, Color.FromHex("#AAAAAA"));
			}
			else
			{
				text = family.Marriage.DisplayText;
				button = GetCustomButton(family.Marriage, "Marriage", text, Color.Black);
			}

			button.FontSize = 13;
			button.Clicked += MarriageTapped;

			StackLayout stackLayoutMarriage = new StackLayout { Margin = 1, BackgroundColor = Color.Black };
			stackLayoutMarriage.Children.Add(button);
			// The marriage button spans all six columns of row 5.
			grid.Children.Add(stackLayoutMarriage, 0, 6, 5, 6);

			// Children are placed from row 7 on; the index ii is also used to read ChildList, so
			// that list is expected to follow Children's order.
			for (int ii = 0; ii < family.Children.Count; ii++)
			{
				Person child = family.Children[ii];
				var sb = new StringBuilder(child.DisplayName);
				// Only one marker is added, checked in order: "+" when the child has children,
				// else "§" when IDMRPref is set, else "!" when NeverMarried is set.
				if (db.HasChildren(child))
				{
					sb.Append("+");
				}
				else if (child.IDMRPref != 0)
				{
					sb.Append("§");
				}
				else if (child.NeverMarried != 0)
				{
					sb.Append("!");
				}

				// A half sibling is prefixed with "½" and followed by the other parent in
				// brackets, for example "½Ann (John)".
				if (child.HalfKid)
				{
					sb.Insert(0, "½");
					sb.Append(String.Format(" ({0})", child.OtherParent));
				}
				button = GetCustomButton(child, "Child", sb.ToString(), Util.GetPersonColor(child));

				// Italic marks a child whose ChildList entry has PrefChild set, except half
				// siblings.
				if (family.ChildList[ii].PrefChild != 0 && !child.HalfKid)
				{
					button.FontAttributes = FontAttributes.Italic;
				}

				button.Clicked += ChildTapped;
				// Left 2 is the full-width child layout in AddWithImage.
				AddWithImage(2, ii + 7, button, family.Children[ii]);
			}

			// Add Child

			if (!db.ReadOnly)
			{
				text = SR.Get("AddChild");
				button = GetCustomButton(null, "AddChild", text, Color.FromHex("#AAAAAA"));
				button.FontSize = 13;
				button.Clicked += ChildTapped;

				StackLayout stackLayoutChild = new StackLayout { Margin = 1, BackgroundColor = Color.Black };
				stackLayoutChild.Children.Add(button);
				// Uses the extra row added by the row loop, just below the last child.
				grid.Children.Add(stackLayoutChild, 0, 6, family.Children.Count + 7, family.Children.Count + 8);
			}

			// Only the grid scrolls; the bottom toolbar stays below the scroll view.
			ScrollView scrollView = new ScrollView { VerticalOptions = LayoutOptions.StartAndExpand, Content = grid, Margin = Util.GetOuterLayoutMargin() };

			// The bottom toolbar is rebuilt with each Layout and refreshes through UpdateView.
			toolbar = AddBottomToolbar(this, UpdateView, helpTitle);
            var stackLayout = new MR.Gestures.StackLayout();
            stackLayout.Children.Add(scrollView);
            stackLayout.Children.Add(toolbar);

            Content = stackLayout;
		}

        /// <summary>
        /// Returns "+" when the person's parents' couple exists in the database, "" otherwise.
        /// </summary>
        private string GetParentSuffix(Person person)
		{
            var couple = db.GetMarriage(person.IDMRParents);
            return couple == null ? "" : "+";
        }

		/// <summary>
		/// Creates the flat white button used for every cell. CommandParameter carries the person,
		/// couple or null that tap handlers read back, and AutomationId names the slot.
		/// </summary>
		private CustomButton GetCustomButton(object param, string automationId, string text, Color color)
		{
			// Height 50 - 4 = 46 fits inside a 50 row with margins; width is capped at half the
			// display minus one.
			CustomButton button = new CustomButton
			{
				CommandParameter = param,
				AutomationId = automationId,
				Margin = 1,
				BorderWidth = 0,
				CornerRadius = 0,
				Text = text,
				TextAlignment = TextAlignment.Center,
				TextColor = color,
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = cellHeight - 4,
				MaximumHeight = cellHeight - 4,
				MaximumWidth = Util.GetDisplayWidth(this) / 2 - 1
			};

            // The press highlight also recolours the button's parent, cast to StackLayout; every
            // caller here wraps the button in a StackLayout before it is shown.
            button.Down += (object sender, MR.Gestures.DownUpEventArgs e) =>
			{ 
				button.BackgroundColor = Color.Gainsboro;
				((StackLayout)(button.Parent)).BackgroundColor = Color.Gainsboro;
			};

			button.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
			{
				button.BackgroundColor = Color.White;
				((StackLayout)(button.Parent)).BackgroundColor = Color.White;
			};

			return button;
		}

		/// <summary>
		/// Wraps a spouse button in a one-row grid and, when the other spouse has more than one
		/// marriage, adds an arrow column that cycles that spouse's marriages.
		/// </summary>
		private Grid GetSpouseGrid(CustomButton button, bool husband)
		{
            var grid = new Grid { ColumnSpacing = 0, BackgroundColor = Color.White };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid.RowDefinitions.Add(new RowDefinition { Height = cellHeight});
			// The arrow belongs to the other spouse: on the husband's cell it steps through the
			// wife's marriages.
			var spouse = husband ? family.Wife : family.Husband; 

			// A second column is added only when the arrow is needed, so a single-marriage
			// spouse's button fills the full width.
			if (spouse != null && db.GetMarriages(spouse).Count > 1)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = arrowButtonWidth });
                var arrowButton = new MR.Gestures.Image
				{
					Source = ImageSource.FromFile("arrow_down.png"),
					BackgroundColor = Color.White,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HeightRequest = cellHeight - 4,
					Margin = 1,
				};

				arrowButton.Down += (object sender, MR.Gestures.DownUpEventArgs e) =>
				{
					arrowButton.BackgroundColor = Color.Silver;
				};

				arrowButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) =>
				{
					arrowButton.BackgroundColor = Color.White;
				};

				// Tapping the arrow moves straight to the next marriage; the long-press popup
				// offers a direct choice instead.
				arrowButton.Tapping += (object sender, MR.Gestures.TapEventArgs e) =>
				{
					NextMarriage(spouse);
				};
				var stackLayout = new StackLayout { Margin = 1, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.Black };
				stackLayout.Children.Add(arrowButton);
				grid.Children.Add(stackLayout, 1, 0);
			}

            var button2 = new StackLayout { Margin = 1, BackgroundColor = Color.Black };
            button2.Children.Add(button);
			grid.Children.Add(button2, 0, 0);
			return grid;
		}

		/// <summary>
		/// Places a parent or child button. Left 0 and 1 are husband and wife sides, each three
		/// columns wide starting at left * 3; left 2 spans the full width. Tablets reserve the last
		/// column of the span for a photo.
		/// </summary>
		private void AddWithImage(int left, int top, CustomButton button, Person person)
		{
			Grid grid2 = new Grid { ColumnSpacing = 0, BackgroundColor = Color.White };
			grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			grid2.RowDefinitions.Add(new RowDefinition { Height = cellHeight});
			// For left 2 this resolves to the wife, but the arrow below is used only when top is
			// 0, which holds only for the parent rows.
			var child = left == 0 ? family.Husband : family.Wife;
			var parents = child == null ? new List<Couple>() : db.GetParents(child);

            // The arrow appears only on the fathers' row, and only when the spouse has more than
            // one parent couple recorded.
            if (top == 0 && parents.Count > 1)
			{
                grid2.ColumnDefinitions.Add(new ColumnDefinition { Width = arrowButtonWidth });
                var arrowButton = new MR.Gestures.Image
                {
                    Source = ImageSource.FromFile("arrow_down.png"),
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = cellHeight - 4,
                    Margin = new Thickness(1, 0, 1, 0),
                };

                arrowButton.Down += (object sender, MR.Gestures.DownUpEventArgs e) => {
                    arrowButton.BackgroundColor = Color.Silver;
                };

                arrowButton.Up += (object sender, MR.Gestures.DownUpEventArgs e) => {
                    arrowButton.BackgroundColor = Color.White;
                };

                arrowButton.Tapping += (object sender, MR.Gestures.TapEventArgs e) =>
				{
					NextParents(child);
				};

				var stackLayout = new StackLayout { Margin = new Thickness(1, 0, 1, 2), BackgroundColor = Color.Black };
				stackLayout.Children.Add(arrowButton);
				grid2.Children.Add(stackLayout, 1, 0);
			}

			StackLayout button2 = new StackLayout { Margin = new Thickness(1, 0, 1, 2), BackgroundColor = Color.Black };
			button2.Children.Add(button);
			grid2.Children.Add(button2, 0, 0);

			// Start column: 0 for the husband side, 3 for the wife side; for example left 1 puts
			// the button at columns 3-4 and the photo at column 5 on tablets.
			int index = left * 3;
			if (tablet)
			{
				StackLayout image = null;
				if (person != null)
				{
                    // Photo fills one row: 50 - 4 = 46.
                    int imageL = cellHeight - 4;
                    CachedImage cachedImage = new CachedImage { Margin = new Thickness(1, 1, 1, 1), Aspect = Aspect.AspectFit, BackgroundColor = Color.White, BitmapOptimizations = true, DownsampleWidth = Util.GetMaxSize(this), DownsampleHeight = Util.GetMaxSize(this), WidthRequest = imageL, HeightRequest = imageL };

					ImageInfo imageInfo = db.GetImageForPerson(person.IDIR);
					if (imageInfo != null)
					{
						Picture picture = new Picture { Info = imageInfo, Source = Util.GetImageSourceFF(imageInfo) };
						cachedImage.Source = picture.Source;
						cachedImage.CacheKeyFactory = new Families.CacheKeyFactory(picture);
					}
					else
					{
						cachedImage.Source = ImageSource.FromFile("head.png");
                    }

					var tapGestureRecognizer = new TapGestureRecognizer();
					cachedImage.GestureRecognizers.Add(tapGestureRecognizer);
					tapGestureRecognizer.Tapped += async (object sender, EventArgs e) => {
						if (imageInfo != null)
						{
							ShowPersonPicture(person);
						}
						else if (!db.ReadOnly)
						{
							// After adding a picture, Layout rebuilds the page so the new photo
							// shows.
							await AddPicture(person.IDIR, Database.MediaIdType.Person, 0, -1, Layout);
						}
					};
					image = new StackLayout { Margin = new Thickness(1, 0, 1, 2), BackgroundColor = Color.Black };
					image.Children.Add(cachedImage);
				}

				if (left < 2)
				{
					grid.Children.Add(grid2, index, index + 2, top, top + 1);
					if (image != null)
					{
						grid.Children.Add(image, index + 2, index + 3, top, top + 1);
					}
				}
				else
				{
					// Child rows on tablets: button across columns 0-4 and photo in column 5.
					grid.Children.Add(grid2, 0, 5, top, top + 1);
					if (image != null)
					{
						grid.Children.Add(image, 5, 6, top, top + 1);
					}
				}
			}
			else
			{
				// Phones show no photos in these rows; the button takes the whole span.
				if (left < 2)
				{
					grid.Children.Add(grid2, index, index + 3, top, top + 1);
				}
				else
				{
					grid.Children.Add(grid2, 0, 6, top, top + 1);
				}
			}
		}

		/// <summary>
		/// Reapplies the current couple through SetCurrentCouple and then rebuilds the page; passed
		/// as the completion callback for add and link actions.
		/// </summary>
		private void UpdateView()
		{
			SetCurrentCouple(AppContext.CurrentCouple);
			Layout();
		}

		/// <summary>
		/// Returns two lines: [0] is the birth date, else the christening date, else "born ?"; [1]
		/// is the death date, else the burial date, else empty. A null person gives two null
		/// entries.
		/// </summary>
		private string[] GetPersonInfoMk2(Person person, bool husband)
		{
			string[] results = new string[2];
			if (person != null)
			{
				var sb = new StringBuilder();

				if (!String.IsNullOrEmpty(person.BirthD))
				{
					sb.Append(SR.Get("Born").ToLower() + " " + Date.FormatDate(person.BirthD, false));
				}
				else if (!String.IsNullOrEmpty(person.ChrisD))
				{
					sb.Append(SR.Get("Chris").ToLower() + " " + Date.FormatDate(person.ChrisD, false));
				}
                else
                {
                    sb.Append(SR.Get("Born").ToLower() + " ?");
                }

				// Places are appended only on tablet idioms, regardless of the tablet field's size
				// check.
				if (Device.Idiom == TargetIdiom.Tablet)
				{
					string place = db.GetLocation(person.IDLRBirth);
					if (!String.IsNullOrEmpty(place))
					{
						sb.Append(", " + place);
					}
				}
				results[0] = sb.ToString();
				// Clears the builder so it can be reused for the death line.
				sb.Length = 0;

				if (!String.IsNullOrEmpty(person.DeathD))
				{
					sb.Append(SR.Get("Died").ToLower() + " " + Date.FormatDate(person.DeathD, false));
				}
				else if (!String.IsNullOrEmpty(person.BuriedD))
				{
					sb.Append(SR.Get("Buried").ToLower() + " " + Date.FormatDate(person.BuriedD, false));
				}

				if (Device.Idiom == TargetIdiom.Tablet)
				{
					string place = db.GetLocation(person.IDLRDeath);
					if (!String.IsNullOrEmpty(place))
					{
						sb.Append(", " + place);
					}
				}

				results[1] = sb.ToString();
			}
			return results;
		}

		/// <summary>
		/// Returns the two-line grid built by GetInfoGridMk2.
		/// </summary>
		private Grid GetInfoGrid(Person person, bool husband, UpdateDelegate update)
		{
			return GetInfoGridMk2(person, husband);
		}

		/// <summary>
		/// Builds a two-row grid of the birth and death lines; long text is cut at the tail to keep
		/// the row height.
		/// </summary>
		private Grid GetInfoGridMk2(Person person, bool husband)
		{
			Grid grid2 = new Grid { Margin = 1, BackgroundColor = Color.White, RowSpacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
            // Each line gets half the row: (50 - 2) / 2 = 24.
            int my_cellHeight = (cellHeight - 2) / 2;
            grid2.RowDefinitions.Add(new RowDefinition { Height = my_cellHeight});
            grid2.RowDefinitions.Add(new RowDefinition { Height = my_cellHeight});

			string[] info = GetPersonInfoMk2(person, husband);
			// An empty or null line gets no label, leaving its row blank.
			if (info[0] != null && info[0].Length > 0)
			{
				Label label = new Label
				{
					Margin = new Thickness(1, 3, 1, 0),
					Text = info[0],
					TextColor = Color.Black,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					FontSize = 11,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				grid2.Children.Add(label, 0, 0);
			}
			if (info[1] != null && info[1].Length > 0)
			{
				Label label = new Label
				{
					Margin = new Thickness(1, 0, 1, 3),
					Text = info[1],
					TextColor = Color.Black,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					FontSize = 11,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				grid2.Children.Add(label, 0, 1);
			}

			return grid2;
		}

		/// <summary>
		/// Makes the next of the person's marriages current, wrapping round. The current one is
		/// found by HusbOrder for a male or WifeOrder for a female; for example with 3 marriages
		/// and the current at index 2 the choice wraps to 0. If no match is found, index 1 is
		/// chosen.
		/// </summary>
		private void NextMarriage(Person person)
		{
			try
			{
				List<Couple> marriages = db.GetMarriages(person);
				int selected = 0;
				for (int ii = 0; ii < marriages.Count; ii++)
				{
					Couple marriage = marriages[ii];
					// Reads AppContext.CurrentCouple without a null check; any exception in this
					// method is only logged through TraceIt.
					if (person.Gender == Person.MALE && AppContext.CurrentCouple.HusbOrder == marriage.HusbOrder ||
						person.Gender == Person.FEMALE && AppContext.CurrentCouple.WifeOrder == marriage.WifeOrder)
					{
						selected = ii;
						break;
					}
				}
				selected++;
				if (selected >= marriages.Count)
				{
					selected = 0;
				}
				UpdateCurrentCouple(marriages[selected], person.IDIR);
			}
			catch (Exception ex)
			{
				TraceIt.WriteException(ex);
			}
		}

		/// <summary>
		/// Makes the next recorded parent couple the person's parents, wrapping round, saves it and
		/// redraws; with parents at indices 0 and 1 and index 1 current, the choice wraps to 0.
		/// </summary>
		private void NextParents(Person person)
		{
			// Get the list of parents
			List<Couple> parents = db.GetParents(person);

			// Determine the parents currently being shown
			int selected = 0;
			for (int ii = 0; ii < parents.Count; ii++)
			{
				Couple marriage = parents[ii];
				if (marriage.IDMR == person.IDMRParents)
				{
					selected = ii;
					break;
				}
			}

			// Select the next set of parents from the list
			selected++;
			if (selected >= parents.Count)
			{
				selected = 0;
			}

			// Make the new selection the current pair of parents
			person.IDMRParents = parents[selected].IDMR;
			// The change is saved on the person, so the chosen parents stay selected after the
			// page is left.
			db.UpdatePerson(person);

			// Recalculate the family and display it
			GetParentsAndChildren();
			Layout();
		}

		/// <summary>
		/// On the husband's side a known parent opens that parent's couple with the tapped parent
		/// as focus person; an empty slot offers adding a parent, only when writable and when a
		/// husband exists.
		/// </summary>
		private async void LeftParentTapped(object sender, EventArgs eventArgs)
		{
            if (!(sender is Button tapButton))
                return;

            // The couple is looked up from the husband's IDMRParents, so it matches the parent set
            // currently displayed.
            if (tapButton.CommandParameter is Person person)
            {
                UpdateCurrentCouple(db.GetMarriage(family.Husband.IDMRParents), person.IDIR);
            }
            else if (!db.ReadOnly)
            {
                // A husband id of zero or less means there is no husband to attach a parent to.
                if (AppContext.CurrentCouple == null || AppContext.CurrentCouple.IDIRHusb <= 0)
                {
                    await DisplayAlert(SR.Get("AddHusbandFirst"), SR.Get("AddHusbandBeforeParents"), SR.Get("OK"));
                }
                else
                {
                    // True for the father button: it picks the add-father action and the male
                    // prompt wording; any other AutomationId gives the mother.
                    bool isHusband = tapButton.AutomationId == "HusbandsFather";
                    Person.Action action = isHusband ? Person.Action.AddFatherToHusband : Person.Action.AddMotherToHusband;
                    string gender = SR.GetForGender("XAddParent", isHusband);
                    string result = await DisplayActionSheet(gender, SR.Get("Cancel"), null, Util.GetAddButtons());
                    if (result == SR.Get("AddNewPerson"))
                    {
                        AddNewPerson(action, family.Husband, UpdateView);
                    }
                    else if (result == SR.Get("LinkExistingPerson"))
                    {
                        LinkExistingPerson(action, family.Husband, UpdateView);
                    }
                    UpdateView();
                }
            }
		}

		/// <summary>
		/// Long press lets the user choose among the husband's recorded parent couples; nothing
		/// happens with fewer than two.
		/// </summary>
		private void LeftParentLongPressed(object sender, EventArgs eventArgs)
		{
            if (!(sender is Button tapButton))
                return;

            ParentLongPressed(tapButton, family.Husband, UpdateHusbandsParents);
		}

		/// <summary>
		/// Mirror of LeftParentTapped for the wife's parents, checking IDIRWife and using the wife
		/// actions.
		/// </summary>
		private async void RightParentTapped(object sender, EventArgs eventArgs)
		{
            if (!(sender is Button tapButton))
                return;

            if (tapButton.CommandParameter is Person person)
            {
                UpdateCurrentCouple(db.GetMarriage(family.Wife.IDMRParents), person.IDIR);
            }
            else if (!db.ReadOnly)
            {
                if (AppContext.CurrentCouple == null || AppContext.CurrentCouple.IDIRWife <= 0)
                {
                    await DisplayAlert(SR.Get("AddWifeFirst"), SR.Get("AddWifeBeforeParents"), SR.Get("OK"));
                }
                else
                {
                    bool isHusband = tapButton.AutomationId == "WifesFather";
                    Person.Action action = isHusband ? Person.Action.AddFatherToWife : Person.Action.AddMotherToWife;
                    string gender = SR.GetForGender("XAddParent", isHusband);
                    string result = await DisplayActionSheet(gender, SR.Get("Cancel"), null, Util.GetAddButtons());
                    if (result == SR.Get("AddNewPerson"))
                    {
                        AddNewPerson(action, family.Wife, UpdateView);
                    }
                    else if (result == SR.Get("LinkExistingPerson"))
                    {
                        LinkExistingPerson(action, family.Wife, UpdateView);
                    }
                    UpdateView();
                }
            }
		}

		private void RightParentLongPressed(object sender, EventArgs eventArgs)
		{
            if (!(sender is Button tapButton))
                return;

            ParentLongPressed(tapButton, family.Wife, UpdateWifesParents);
		}

		/// <summary>
		/// Shows a popup of the person's parent couples with the current one preselected, and
		/// passes a non-negative choice to update; a negative choice leaves everything as is.
		/// </summary>
		private async void ParentLongPressed(Button button, Person person, SelectionChanged update)
		{
			try
			{
				// Kept in the field because the update callback runs later and indexes this same
				// list.
				parentList = db.GetParents(person);
				if (parentList.Count < 2)
				{
					return;
				}
				var parents = new List<string>();
				int selected = 0;
				for (int ii = 0; ii < parentList.Count; ii++)
				{
					Couple parent = parentList[ii];
					// No break here, so if several couples matched the last one would be
					// preselected.
					if (person.IDMRParents == parent.IDMR)
					{
						selected = ii;
					}
					parents.Add(parent.ToString(0));
				}

                await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SelectParents"), parents.ToArray(), selected, (selection) =>
                {
                    if (selection >= 0)
                    {
                        update(selection);
                    }
                }));
            }
			catch (Exception ex)
			{
				TraceIt.WriteException(ex);
			}
		}

		/// <summary>
		/// Applies a popup choice: stores the chosen couple as the husband's parents, saves,
		/// recomputes the family and redraws.
		/// </summary>
		private void UpdateHusbandsParents(int selection)
		{
			family.Husband.IDMRParents = parentList[selection].IDMR;
			db.UpdatePerson(family.Husband);
			GetParentsAndChildren();
            Layout();
		}

		private void UpdateWifesParents(int selection)
		{
			family.Wife.IDMRParents = parentList[selection].IDMR;
			db.UpdatePerson(family.Wife);
            GetParentsAndChildren();
            Layout();
        }

		/// <summary>
		/// Long press on the husband lists all of the wife's marriages by husband name ("Unknown"
		/// when the husband record is missing) and switches to the chosen one with the wife as
		/// focus person.
		/// </summary>
		private async void HusbandLongPressed(object sender, EventArgs eventArgs)
		{
			Button button = sender as Button;
			if (button == null) return;
			// The list is the wife's marriages because choosing another husband means choosing
			// another of her marriages; fewer than two gives no popup.
			marriages = db.GetMarriages(family.Wife);
			if (marriages.Count < 2)
			{
				return;
			}
			var husbands = new List<string>();
			int selected = 0;
			for (int ii = 0; ii < marriages.Count; ii++)
			{
				Couple marriage = marriages[ii];
				// Preselects the marriage whose husband is the one now shown.
				if (family.Husband != null && family.Husband.IDIR == marriage.IDIRHusb)
				{
					selected = ii;
				}
				Person person = db.GetPerson(marriage.IDIRHusb);
				if (person != null)
					husbands.Add(person.ToString(true));
				else
					husbands.Add("Unknown");
			}

            await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SelectHusband"), husbands.ToArray(), selected, (selection) =>
            {
                if (selection >= 0)
                {
                    Couple marriage = marriages[selection];
                    UpdateCurrentCouple(marriage, marriage.IDIRWife);
                }
            }));
        }

		/// <summary>
		/// Mirror of HusbandLongPressed: lists the husband's marriages by wife and keeps the
		/// husband as focus person.
		/// </summary>
		private async void WifeLongPressed(object sender, EventArgs eventArgs)
		{
			Button button = sender as Button;
			if (button == null) return;
			marriages = db.GetMarriages(family.Husband);
			if (marriages.Count < 2)
			{
				return;
			}
			var wives = new List<string>();
			int selected = 0;
			for (int ii = 0; ii < marriages.Count; ii++)
			{
				Couple marriage = marriages[ii];
				if (family.Wife != null && family.Wife.IDIR == marriage.IDIRWife)
				{
					selected = ii;
				}
				Person person = db.GetPerson(marriage.IDIRWife);
				if (person != null)
					wives.Add(person.ToString(true));
				else
					wives.Add("Unknown");
			}

            await Navigation.PushPopupAsync(new SelectionListPopup(SR.Get("SelectWife"), wives.ToArray(), selected, (selection) =>
            {
                if (selection >= 0)
                {
                    Couple marriage = marriages[selection];
                    UpdateCurrentCouple(marriage, marriage.IDIRHusb);
                }
            }));
		}

		/// <summary>
		/// Opens the person's image gallery at the preferred picture, or the first when none is
		/// marked, then rebuilds the page on return so a changed photo shows.
		/// </summary>
		private async void ShowPersonPicture(Person person)
		{
			var imageInfos = db.GetImages(person.IDIR, Database.MediaIdType.Person);
			// -1 tells the gallery there is nothing to select when the person has no images.
			int selected = imageInfos.Count == 0 ? -1 : 0;
			for (int ii = 0; ii < imageInfos.Count; ii++)
			{
				if (imageInfos[ii].PicPref != 0)
				{
					selected = ii;
					break;
				}
			}
			string title = person.ToString(false);
			await PushPageAsync(new ImagesView(title, person.IDIR, Database.MediaIdType.Person, imageInfos, selected, delegate
			{
				Layout();
			}));
		}

		/// <summary>
		/// Opens the marriage page only when the current couple has at least one spouse; otherwise
		/// asks the user to add a spouse first.
		/// </summary>
		private async void MarriageTapped(object sender, EventArgs eventArgs)
		{
			// Both ids zero means an empty couple record, treated the same as no couple.
			if (AppContext.CurrentCouple == null || AppContext.CurrentCouple.IDIRHusb == 0 && AppContext.CurrentCouple.IDIRWife == 0)
			{
				await DisplayAlert(SR.Get("AddHusbandOrWife"), SR.Get("AddSpouseBeforeMarriageInfo"), SR.Get("OK"));
			}
			else if (AppContext.CurrentCouple != null)
			{
				await PushPageAsync(new MarriageView());
			}
		}

		/// <summary>
		/// A child button makes the child's own marriage current with the child as focus person;
		/// the Add Child button, whose parameter is null, starts the add flow.
		/// </summary>
		private async void ChildTapped(object sender, EventArgs eventArgs)
		{
			Button button = sender as Button;
			Person person = button.CommandParameter as Person;
			if (person != null)
			{
				UpdateCurrentCouple(db.GetMarriage(person), person.IDIR);
			}
			else if (!db.ReadOnly)
			{
				// A child needs at least one parent in the current couple before it can be added.
				if (AppContext.CurrentCouple == null || AppContext.CurrentCouple.IDIRHusb == 0 && AppContext.CurrentCouple.IDIRWife == 0)
				{
					await DisplayAlert(SR.Get("AddParentFirst"), SR.Get("AddParentBeforeChildren"), SR.Get("OK"));
				}
				else
				{
					Person.Action action = Person.Action.AddChild;
					string title = SR.Get("AddChild");
					// Four choices map to two actions: son or daughter, each either created new or
					// linked from an existing person, all added to the current couple's IDMR.
					string[] buttons = { SR.Get("AddNewSon"), SR.Get("AddNewDaughter"), SR.Get("LinkExistingSon"), SR.Get("LinkExistingDaughter") };
					string result = await DisplayActionSheet(title, SR.Get("Cancel"), null, buttons);
					if (result == SR.Get("AddNewSon") || result == SR.Get("AddNewDaughter"))
					{
						action = result == SR.Get("AddNewDaughter") ? Person.Action.AddDaughter : Person.Action.AddSon;
						AddNewChild(action, AppContext.CurrentCouple.IDMR, UpdateView);
					}
					else if (result == SR.Get("LinkExistingSon") || result == SR.Get("LinkExistingDaughter"))
					{
						action = result == SR.Get("LinkExistingDaughter") ? Person.Action.AddDaughter : Person.Action.AddSon;
						LinkExistingChild(action, AppContext.CurrentCouple.IDMR, UpdateView);
					}
				}
			}
		}

        /// <summary>
        /// Makes the given couple current with personId as focus, rebuilds the family from the
        /// context's current couple and redraws; a null couple leaves both spouses empty.
        /// </summary>
        public void UpdateCurrentCouple(Couple couple, int personId)
        {
            AppContext.UpdateCurrentCouple(couple, personId);
            family = new FamilyGroup();
            // Spouses are read from AppContext.CurrentCouple after the update rather than from the
            // couple argument.
            family.Husband = couple == null ? null : db.GetPerson(AppContext.CurrentCouple.IDIRHusb);
            family.Wife = couple == null ? null : db.GetPerson(AppContext.CurrentCouple.IDIRWife);
            GetParentsAndChildren();
            Layout();
        }
    }
}
