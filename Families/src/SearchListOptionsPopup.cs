/*
 * Shows a popup with two switches that control whether searches include married names and
 * alternate names, starting from the values in AppContext.AppSettings. Pressing OK copies both
 * switch states back into the settings, saves them with Settings.Write, closes the popup and then
 * runs the optional callback so the caller can refresh. The toolbar's own Up handler only closes
 * the popup, so switch changes made before that are not saved. The popup height comes from the
 * number of cells and is capped at half the display height.
 */
using Families.Data;
using Rg.Plugins.Popup.Services;
using System;


using Xamarin.Forms;

namespace Families
{
    public class SearchListOptionsPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        Database db = AppContext.DB;

        public SearchListOptionsPopup(CallbackDelegate callback)
        {
            // Title
            var titleLabel = new Label
            {
                Text = SR.Get("SearchListOptions"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
                BackgroundColor = Color.Gray,
            };

            // Title Separator
            var separatorBoxView = new BoxView
            {
                Color = Color.Gray,
                HeightRequest = 1
            };

            // A single untitled section holds the switch cells, and tableSection below takes that
            // section back from Root so cells can be added after construction.
            var tableView = new TableView()
            {
                Intent = TableIntent.Data,
                Root = new TableRoot()
                {
                    new TableSection
                    {
                        Title = null,
                    },
                },
            };
            TableSection tableSection = tableView.Root[0];

            var includeMarriedNamesCell = new SwitchCell { Text = SR.Get("IncludeMarriedNames"), On = AppContext.AppSettings.IncludeMarriedNames };
            tableSection.Add(includeMarriedNamesCell);

            var includeAlternateNamesCell = new SwitchCell { Text = SR.Get("IncludeAlternateNames"), On = AppContext.AppSettings.IncludeAlternateNames };
            tableSection.Add(includeAlternateNamesCell);

            var okButton = new ToolbarTextButton(SR.Get("OK"))
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // Settings are written before the popup is popped, and the callback runs only after
            // PopAsync completes, so the caller reads the saved values once the popup has gone.
            okButton.Up += async (sender, e) =>
            {
                AppContext.AppSettings.IncludeMarriedNames = includeMarriedNamesCell.On;
                AppContext.AppSettings.IncludeAlternateNames = includeAlternateNamesCell.On;
                Settings.Write(AppContext.AppSettings);

                await PopupNavigation.Instance.PopAsync(true);
                // A null callback is allowed, and the settings are still saved.
                if (callback != null)
                    callback.Invoke();
            };
            var bottomToolbar = Util.BottomToolbar(this);
            bottomToolbar.Margin = 0;
            bottomToolbar.Children.Add(okButton);
            bottomToolbar.Up += async (sender, e) =>
            {
                await PopupNavigation.Instance.PopAsync(true);
            };

            // Root Layout
            var rootStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                Children = { titleLabel, separatorBoxView, tableView, bottomToolbar }
            };

            int displayHeight = Util.GetDisplayHeight(this)
;            int width = Math.Min(Util.GetDisplayWidth(this) - 20, 375);
            // Height is 32 for the title, 42 per switch cell and 44 for the toolbar, so two cells
            // give 32 + 84 + 44 = 160.
            int height = 32 + 42 * tableSection.Count + 44 + 0;
            // The cap is half the display height: a 700-high display allows 350, so 160 stays as
            // it is.
            height = Math.Min(height, displayHeight / 2);

            var frame = new Frame
            {
                BorderColor = Color.Accent,
                BackgroundColor = Color.White,
                HasShadow = true,
                Padding = 3,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = height,
                WidthRequest = width,
                Content = rootStackLayout
            };
            Content = frame;
        }
    }
}
