/*
 * Shows a full-screen list of switches, one per key of a sorted dictionary, lets the user toggle
 * them or set all or none, and on Save hands the checked keys to a callback before popping the
 * page. Layout builds the list and toolbar from selectedValues; the Select All and Select None
 * buttons replace that list and call Layout again to rebuild everything. Save reads the switch
 * states back from selectionItems, which the cell template binds to. The dictionary values are
 * never read here; only the keys matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
namespace Families
{
	public class MultipleSelectionView: ContentPage
	{
		/// <summary>
		/// Keys that start switched on; the caller's list is only read, and Select All or Select
		/// None swap in a new list instead of changing it.
		/// </summary>
		List<string> selectedValues;
		SortedDictionary<string, int> dictionary;
		/// <summary>
		/// Receives the checked keys on Save; when null, Save just closes the page.
		/// </summary>
		SelectionsChanged update;
		/// <summary>
		/// One entry per dictionary key, rebuilt by each Layout call; this is what Save reads, not
		/// selectedValues.
		/// </summary>
		List<SelectionItem> selectionItems;

		public MultipleSelectionView (string title, SortedDictionary<string, int> dictionary, List<string> selectedValues, SelectionsChanged update)
		{
			this.dictionary = dictionary;
			this.selectedValues = selectedValues;
			this.update = update;
			this.Title = title;

			Layout ();
		}

		void Layout ()
		{
			// Switchable list

			var settingsList = new ListView
			{
				BackgroundColor = Color.White,
				Margin = Util.GetOuterLayoutMargin()
			};

			selectionItems = new List<SelectionItem> ();

			// SortedDictionary enumerates keys in sorted order, so rows appear alphabetically by
			// key, e.g. keys {"Work","Home"} give rows Home, Work.
			for (var i = 0; i < dictionary.Keys.Count; ++i) {
				selectionItems.Add (new SelectionItem () {
					Text = dictionary.Keys.ToArray () [i],
					On = selectedValues.Contains (dictionary.Keys.ToArray () [i])
				});
			}

			// Each row binds to a SelectionItem, so flipping a switch writes straight back to its
			// On property through the IsToggled binding.
			settingsList.ItemsSource = selectionItems;
			settingsList.ItemTemplate = new DataTemplate(typeof(LabelSelectionCell));

			// Toolbar

			var leftLabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
			var selectAllButton = new ToolbarTextButton(SR.Get("SelectAll"));
			selectAllButton.Clicked += (object sender, EventArgs e) =>
			{
				// Rebuilding through Layout is what updates the switches, since SelectionItem
				// raises no change notifications; any toggles made before the tap are replaced.
				selectedValues = new List<string> (dictionary.Keys.ToList());
				Layout();
			};

			var selectNoneButton = new ToolbarTextButton(SR.Get("SelectNone"));
			selectNoneButton.Clicked += (object sender, EventArgs e) =>
			{
				selectedValues = new List<string> ();
				Layout();
			};

			var rightLabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
			// The expanding empty labels between the buttons share the leftover width, spreading
			// the buttons evenly across the bar.
			StackLayout selectToolbar = new StackLayout
			{
				Padding = new Thickness(20, 0, 20, 0),
				HeightRequest = Util.GetToolbarHeight(this),
				BackgroundColor = Util.ColorFromInt(AppContext.AppSettings.ToolbarColor),
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { leftLabel, selectAllButton, rightLabel, selectNoneButton, new Label { HorizontalOptions = LayoutOptions.FillAndExpand } } // for centering
			};

			var saveButton = new ToolbarTextButton (SR.Get ("Save"));
			saveButton.Clicked += (object sender, EventArgs e) => {
				Save();
			};

			selectToolbar.Children.Add (saveButton);
			selectToolbar.Children.Add (new Label { HorizontalOptions = LayoutOptions.FillAndExpand });

			// Page layout

			StackLayout topLayout = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Vertical,
				Children = { settingsList, selectToolbar }
			};

			Content = topLayout;
		}

		void Save()
		{
			// Checked keys are gathered in list order, so the callback gets them sorted.
			if (update != null) {
				List<string> returnValues = new List<string> ();
				foreach (var selectionItem in selectionItems) {
					if (selectionItem.On) {
						returnValues.Add (selectionItem.Text);
					}
				}
				// An empty result is refused: the alert is shown and the page stays open, so the
				// callback never sees an empty list.
				if (returnValues.Count == 0) {
					DisplayAlert (SR.Get ("NoSelection"), SR.Get ("SelectOneItem"), SR.Get ("OK"));
					return;
				}
				update (returnValues);
			}
			Navigation.PopAsync ();
		}

		internal class SelectionItem
		{
			public string Text { get; set; }
			public bool On { get; set; }
		}

		internal class LabelSelectionCell: ViewCell
		{
			public LabelSelectionCell ()
			{
				Label labelCell = new Label {
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.Center,
					TextColor = Color.Black,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof (Label))
				};
				labelCell.SetBinding(Label.TextProperty, "Text");

				Switch switchCell = new Switch
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					VerticalOptions = LayoutOptions.Center
				};
				// Switch.IsToggled binds two-way by default, which is how user toggles reach
				// SelectionItem.On.
				switchCell.SetBinding(Switch.IsToggledProperty, "On");

				StackLayout viewLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HeightRequest = 40,
					Padding = new Thickness(10, 0, 10, 0),
					VerticalOptions = LayoutOptions.Center,
					BackgroundColor = Color.White,
					Children = {labelCell, switchCell}
				};

				View = viewLayout;
			}
		}
	}
}
