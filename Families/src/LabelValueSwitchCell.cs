/*
 * A table cell with a bold heading over a value line, an optional gray count badge, and a switch
 * on the right. A switch change is passed to the toggled delegate only while TriggerOnToggled is
 * true, so callers can set IsToggled without a callback by clearing it first. When View is
 * assigned, the cell measures the value text to choose its height. If that height is over 150, it
 * cuts the text at a word boundary and adds "..." until it fits. A tap tints the row gray for half
 * a second.
 */
using MR.Gestures;
using System;
using Xamarin.Forms;

namespace Families
{
    public class LabelValueSwitchCell : MR.Gestures.ViewCell
    {
        private Xamarin.Forms.Switch valueSwitch;
        private Xamarin.Forms.Label headingLabel;
        private Xamarin.Forms.Label valueLabel;
        private Xamarin.Forms.StackLayout headingValue;
        private Xamarin.Forms.Page page;
        private UpdateSwitchDelegate toggled;

        public bool IsToggled
        {
            get { return valueSwitch.IsToggled; }
            set { valueSwitch.IsToggled = value; }
        }

        /// <summary>
        /// Starts as true in the constructor. The switch's Toggled handler checks it before calling
        /// the delegate.
        /// </summary>
        public bool TriggerOnToggled { get; set; }

        public LabelValueSwitchCell(Xamarin.Forms.Page page, string text, string value, int count, bool on, UpdateSwitchDelegate toggled)
        {
            this.page = page;
            this.toggled = toggled;
            this.TriggerOnToggled = true;
            var layout = new Xamarin.Forms.StackLayout()
            {
                Padding = new Thickness(0, 0, 4, 0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            AddChildren(page, layout, text, value, count, on);
            View = layout;
        }

        private void AddChildren(Xamarin.Forms.Page page, Xamarin.Forms.StackLayout layout, string text, string value, int count, bool on)
        {
            headingLabel = new Xamarin.Forms.Label()
            {
                Text = text,
                TextColor = Color.FromRgba(0.2, 0.4, 0.6, 1.0),
                FontAttributes = FontAttributes.Bold,
                WidthRequest = Util.GetDisplayWidth(page) - 20,
                FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label)),
            };
            valueLabel = new Xamarin.Forms.Label()
            {
                Text = value,
                Margin = new Thickness(10, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label)),
            };
            headingValue = new Xamarin.Forms.StackLayout()
            {
                Padding = new Thickness(10, 3, 0, 5),
                Spacing = 3,
                Orientation = StackOrientation.Vertical,
            };
            headingValue.Children.Add(headingLabel);
            headingValue.Children.Add(valueLabel);

            var spacer = new Xamarin.Forms.Label() { Text = " ", };


            layout.Children.Add(headingValue);
            layout.Children.Add(spacer);

            // The badge is drawn only for counts above zero. HashtagListView passes -1 in
            // individual mode, and 0 also hides it.
            if (count > 0)
            {
                var badgeLabel = new Xamarin.Forms.Label
                {
                    Margin = new Thickness(0, 0, 3, 0),
                    Text = count.ToString(),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 24,
                    WidthRequest = Util.GetBadgeWidth(count, 24),
                    MinimumWidthRequest = Util.GetBadgeWidth(count, 24),
                    TextColor = Color.White,
                    BackgroundColor = Color.Gray,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Xamarin.Forms.Label)),
                };
                layout.Children.Add(badgeLabel);
            }

            valueSwitch = new Xamarin.Forms.Switch()
            {
                IsToggled = on,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            valueSwitch.Toggled += new EventHandler<ToggledEventArgs>((sender, e) =>
            {
                if (TriggerOnToggled)
                    toggled(this, e.Value);
            });
            layout.Children.Add(valueSwitch);

            // Assigning View raises a property change for "View", which runs the height
            // calculation in OnPropertyChanged.
            View = layout;

            Tapping += (object sender, TapEventArgs e) =>
            {
                layout.BackgroundColor = Color.FromHex("#DCDCDC");
                // The timer returns false, so it fires once and restores the transparent
                // background after half a second.
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
                {
                    layout.BackgroundColor = Color.Transparent;
                    return false;
                });
            };
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != "View")
                return;

            // The value text is measured at size 14 in the display width less 150. Thirty is added
            // to make room for the heading.
            string text = (valueLabel.Text ?? "").Trim();
            int reserveSpace = 150;
            var textSize = Util.MeasureTextSize(text, Util.GetDisplayWidth(page) - reserveSpace, 14);
            Height = textSize.Height + 30;   // allow room for title

            double maxHeight = 150;
            if (Height <= maxHeight)
                return;

            double height = Height;
            while (height > maxHeight)
            {
                // Cuts the text in proportion to the overshoot. For example, 400 characters
                // measured at 300 high keep 400*150/300 = 200 characters, which are then trimmed
                // back to the last whitespace. The shorter text plus "..." is measured again until
                // it is 150 or less.
                text = text.Substring(0, text.Length * (int)maxHeight / (int)height);
                int i = text.Length - 1;
                for (; i > 0 && !Char.IsWhiteSpace(text[i]); i--)
                {
                }
                // With no whitespace to cut at, one character is dropped instead, so each pass
                // still shortens the text. An empty text stays at length zero.
                if (i <= 0)
                    i = Math.Max(text.Length - 1, 0);
                text = text.Substring(0, i).Trim();
                height = Util.MeasureTextSize(text + "...", Util.GetDisplayWidth(page) - reserveSpace, 14).Height + 30;
            }
            this.valueLabel.Text = text + "...";
            // The final height is the last measured height plus another 20.
            this.Height = height + 20;
        }

        public void Enable(bool enable)
        {
            // Only the switch is disabled; tapping the cell still raises its tap events.
            valueSwitch.IsEnabled = enable;
        }
    }
}
