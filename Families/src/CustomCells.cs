/*
 * Builds the Xamarin.Forms table cells used by the app's lists and settings screens. One cell
 * shows a heading above a value, with an optional count badge and icon, and truncates long values
 * to keep its height bounded. Others pair a heading with an Entry, Picker, Switch or read-only
 * label, or show a heading above a length-limited entry or an OK/Cancel button row. Each cell
 * builds its view tree in the constructor and assigns it to View, so property setters that write
 * to child controls can only be used after construction. Caller-supplied delegates (Selected,
 * Toggled, save, cancel) are invoked from the child controls' events.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Families
{
  /// <summary>
  /// Row with a bold heading above a value. It can add a gray count badge and an icon on the right,
  /// flashes gray when tapped, and sets its own Height from the measured value text, capped near
  /// 120 units.
  /// </summary>
  public class LabelValueCell : MR.Gestures.ViewCell
  {
    Label headingLabel = null;
    Label valueLabel = null;
    StackLayout headingValue;
    /// <summary>
    /// Computed once per cell and used for the heading, value and badge labels and for the height
    /// measurement in OnPropertyChanged, so the measured size matches what is drawn.
    /// </summary>
    double fontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
    bool showIcon = false;
    Page page;
    /// <summary>
    /// Left margin applied to the heading, and to the value on top of the value's own 10-unit
    /// indent.
    /// </summary>
    int inset = 0;

    public string HeadingText { get; set; }
    public string ValueText { get; set; }

    /// <summary>
    /// The inset variant always shows the "forward" icon with black text and no badge; every other
    /// overload passes an inset of 0.
    /// </summary>
    public LabelValueCell (Page page, string text, string value, int inset) : this (page, text, value, Color.Black, 0, "forward", inset) {}
    public LabelValueCell (Page page, string text, string value) : this (page, text, value, Color.Black, 0, false) {}
    public LabelValueCell (Page page, string text, string value, int badge, bool showIcon) : this (page, text, value, Color.Black, badge, showIcon) {}
    public LabelValueCell (Page page, string text, string value, Color color, bool showIcon) : this (page, text, value, color, 0, showIcon) {}
    /// <summary>
    /// Maps the bool to an icon name: true gives "forward", false gives null, which hides the icon
    /// in AddChildren.
    /// </summary>
    public LabelValueCell (Page page, string text, string value, Color color, int badge, bool showIcon) : this (page, text, value, color, badge, showIcon ? "forward" : null, 0) {}

    public LabelValueCell (Page page, string text, string value, Color color, int badge, string icon, int inset)
    {
      this.page = page;
      this.inset = inset;
      StackLayout layout = new StackLayout {
        Padding = new Thickness (0, 0, 4, 0),
        Spacing = 0,
        Margin = 0,
        Orientation = StackOrientation.Horizontal,
        VerticalOptions = LayoutOptions.Center,
      };
      // AddChildren fills the outer horizontal stack; the same method is reused by Update after
      // clearing it.
      AddChildren(page, layout, text, value, color, badge, icon);
      View = layout;
      // Tap feedback: the row turns light gray, and a one-shot timer clears it after half a
      // second, because returning false stops the timer from repeating.
      Tapping += (sender, e) => {
        layout.BackgroundColor = Color.FromHex("#DCDCDC");
        Device.StartTimer(TimeSpan.FromSeconds(0.5), () => {
          layout.BackgroundColor = Color.Transparent;
          return false;
        });
      };
    }
    /// <summary>
    /// Only appends to the given layout, so callers must clear it first when rebuilding. An empty
    /// or null heading is shown as "--". A null value is stored as "" in ValueText, while the label
    /// shows a single space so the row does not collapse.
    /// </summary>
    private void AddChildren(Page page, StackLayout layout, string text, string value, Color color, int badge, string icon)
    {
      showIcon = (icon != null);
      HeadingText = text;
      if (string.IsNullOrEmpty(HeadingText)) {
        HeadingText = "--";
      }
      ValueText = value ?? "";
      headingLabel = new Label { 
        Text = HeadingText,
        Margin = new Thickness(inset,0,0,0),
        TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1),
        FontAttributes = FontAttributes.Bold,
        WidthRequest = Util.GetDisplayWidth(page) - 20,
        FontSize = fontSize,
      };
      // Indented 10 units further than the heading, so the value sits under the heading text.
      valueLabel = new Label { 
        Text = (string.IsNullOrEmpty(ValueText) ? " " : ValueText), 
        Margin = new Thickness(10+inset,0,0,0),
        LineBreakMode = LineBreakMode.WordWrap,
        TextColor = color,
        FontSize = fontSize,
      };

      // now create a stack with BOTH the heading and value for a more compact look
      headingValue = new StackLayout { Spacing = 3, Padding = new Thickness (10, 0, 0, 0), Orientation = StackOrientation.Vertical };
      headingValue.Children.Add (headingLabel);
      headingValue.Children.Add (valueLabel);

      // this is here to make all the labels neatly lined up no matter how short/long one of them is
      Label label = new Label { Text = " " };
      // Spacer that expands to take the free width, pushing the badge and icon to the right edge.
      label.HorizontalOptions = LayoutOptions.FillAndExpand;

      layout.Children.Add (headingValue);
      layout.Children.Add (label);
      // A badge is added only for a positive count; zero or a negative count shows none.
      if (badge > 0) {
        Label labelBadge = new Label { 
          Text = badge.ToString(), 
          HorizontalOptions = LayoutOptions.EndAndExpand,
          VerticalOptions = LayoutOptions.Center,
          HorizontalTextAlignment = TextAlignment.Center, 
          VerticalTextAlignment = TextAlignment.Center, 
          HeightRequest = 24, 
          WidthRequest = Util.GetBadgeWidth(badge, 24), 
          TextColor = Color.White, 
          BackgroundColor = Color.Gray,
          FontAttributes = FontAttributes.Bold,
          FontSize = fontSize,
        };
        layout.Children.Add (labelBadge);
      }
      // showIcon was derived from icon != null at the top of this method, so this depends on the
      // icon argument of the current call.
      if (showIcon) {
        Image forwardImage = new ToolbarImageButton (icon) { HorizontalOptions = LayoutOptions.End, HeightRequest=16 };
        layout.Children.Add (forwardImage);
      }

      View = layout;
    }
    /// <summary>
    /// Rebuilds all children in place with new values. It relies on View still being the
    /// StackLayout made in the constructor, and reuses the page given at construction for width
    /// calculations.
    /// </summary>
    public void Update(string text, string value, Color color, int badge, string icon)
    {
      StackLayout layout = View as StackLayout;
      layout.Children.Clear();
      AddChildren(page, layout, text, value, color, badge, icon);
    }
    /// <summary>
    /// Unlike AddChildren, this does not replace an empty heading with "--".
    /// </summary>
    public void SetHeading (string text)
    {
      headingLabel.Text = text;
      HeadingText = text;
    }
    /// <summary>
    /// ValueText keeps the raw argument, which may be null, while the label shows a space for empty
    /// text.
    /// </summary>
    public void SetText (string text)
    {
      valueLabel.Text = (string.IsNullOrEmpty(text) ? " " : text);
      ValueText = text;
    }
    public void SetHeadingFontAttributes (FontAttributes fontAttributes)
    {
      headingLabel.FontAttributes = fontAttributes;
    }
    public void SetSelected (bool selected)
    {
      headingLabel.BackgroundColor = Color.LightGray;
      valueLabel.BackgroundColor = Color.LightGray;
    }
    /// <summary>
    /// On every property change except HasContextActions, re-measures the value text at the display
    /// width minus 70 and adds 30, plus 10 on tablets. The result becomes the cell Height. Only the
    /// label text is shortened; ValueText keeps the full value. Any exception is passed to TraceIt,
    /// and Height is then left as it was.
    /// </summary>
    protected override void OnPropertyChanged(string propertyName)
    {
      base.OnPropertyChanged(propertyName);
      if (propertyName == "HasContextActions")
      {
        // ignore this property because we're not interested in it
        return;
      }
      try {
        // get the width of the ValueText and remove some for the inset, then get the height
        string text = valueLabel.Text??"";
        text = text.Trim();
        double height = Util.MeasureTextSize(text, Util.GetDisplayWidth(page) - 70, fontSize).Height+30;
        if (Device.Idiom == TargetIdiom.Tablet) {
          height += 10;
        }
        if (height > 120) {
          // this is a brute-force approach that cuts off 20% of the text until height is reasonable (shouldn't take many iterations)
          while (height > 120) {
            // Keeps a share of the text in proportion to 120/height. For example, 100 characters
            // measuring 200 units keep 100*120/200 = 60 characters. The cast truncates the height
            // before dividing.
            text = text.Substring(0, text.Length*120/(int)height);   // take a bit off the end
            // now take off partial words until hitting a space
            int last = text.Length-1;
            // Steps back to the last whitespace so the cut falls between words.
            while (!Char.IsWhiteSpace(text[last])) {
              last--;
            }
            // Substring(0, last) also drops that whitespace character itself. The next measurement
            // includes the " ..." suffix so that the final label text fits within the limit.
            text = text.Substring(0, last).Trim();
            height = Util.MeasureTextSize(text+" ...", Util.GetDisplayWidth(page) - 70, fontSize).Height+30;
            if (Device.Idiom == TargetIdiom.Tablet) {
              height += 10;
            }
          }
          valueLabel.Text = text+" ...";
        }
        Height = height;
      } catch (Exception ex) {
        TraceIt.WriteException(ex);
      }
    }
  }

  /// <summary>
  /// Settings row with a heading on the left and a 50-unit-wide Entry on the right. It can switch
  /// to numeric input with an optional upper bound.
  /// </summary>
  public class SettingEntryCell : ViewCell
  {
    public enum EditType { Default=0, Numeric=1 }
    Label headingLabel = null;
    Entry valueEntry;
    EditType editType = EditType.Default;
    StackLayout layout;

    public string Text
    {
      set { headingLabel.Text = value; }
      get { return headingLabel.Text; }
    }
    public string CellValue
    {
      set { valueEntry.Text = value; }
      get { return valueEntry.Text; }
    }
    /// <summary>
    /// Only Numeric changes the keyboard; setting Default leaves whatever keyboard is already set.
    /// </summary>
    public EditType CellEditType
    {
      set {
        editType = value;
        switch (value) {
          case EditType.Numeric:
            valueEntry.Keyboard = Keyboard.Numeric;
            break;
        }
      }
      get { return editType; }
    }
    public int MinimumValue { get; set; }
    public int MaximumValue { get; set; }

    public SettingEntryCell ()
    {
      this.headingLabel = new Label { 
        HorizontalOptions = LayoutOptions.StartAndExpand, 
        VerticalOptions = LayoutOptions.Center,
        TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1),
        FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
      };
      this.valueEntry = new Entry {
        HorizontalOptions = LayoutOptions.EndAndExpand,
        VerticalOptions = LayoutOptions.Center,
        WidthRequest = 50,
      };
      // In numeric mode, any non-empty edit that fails to parse as an int, or exceeds
      // MaximumValue, is reverted to the previous text; a MaximumValue of 0 means no upper bound.
      // Empty text is always allowed. For example, with a maximum of 10, typing "2" after "1"
      // gives 12 > 10, so the text goes back to "1". A negative number such as "-5" parses and is
      // accepted.
      valueEntry.TextChanged += (object sender, TextChangedEventArgs e) => {
        if (CellEditType == EditType.Numeric) {
          if (!string.IsNullOrEmpty(e.NewTextValue)) {
            // accept only whole numbers that do not exceed the maximum
            int val;
            if (int.TryParse(e.NewTextValue, out val)) {
              if (MaximumValue == 0 || val <= MaximumValue) {
                return;
              }
            }
            valueEntry.Text = e.OldTextValue;
          }
        }
      };

      layout = new StackLayout { 
        Padding = new Thickness (15,0,15,0),
        Orientation = StackOrientation.Horizontal,
        BackgroundColor = Color.White,
      };
      layout.Children.Add(headingLabel);
      layout.Children.Add(valueEntry);
      View = layout;
    }
    /// <summary>
    /// Binds the entry's Text to the given path on the cell's binding context.
    /// </summary>
    public void SetBinding(BindableProperty bp, string binding)
    {
      valueEntry.SetBinding(Entry.TextProperty, binding);
    }
  }

  /// <summary>
  /// Settings row with a heading and a 200-unit-wide picker; changes are reported through the
  /// Selected delegate.
  /// </summary>
  public class SettingPickerCell : ViewCell
  {
    Label headingLabel = null;
    Picker valuePicker;
    StackLayout layout;
    public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(string), typeof(SettingPickerCell), null, BindingMode.TwoWay);

    public string Text
    {
      set { headingLabel.Text = value; }
      get { return headingLabel.Text; }
    }
    public int SelectedIndex
    {
      set { valuePicker.SelectedIndex = value; }
      get { return valuePicker.SelectedIndex; }
    }
    /// <summary>
    /// Appends to the existing items without clearing them, so setting it twice lists every value
    /// twice. There is no getter.
    /// </summary>
    public string[] DisplayValues
    {
      set {
        foreach (string one in value) {
          valuePicker.Items.Add(one);
        }
      }
    }
    public SelectionChanged Selected { get; set; }

    public SettingPickerCell ()
    {
      this.headingLabel = new Label { 
        HorizontalOptions = LayoutOptions.StartAndExpand, 
        VerticalOptions = LayoutOptions.Center,
        TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1),
        FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
      };
      this.valuePicker = new MR.Gestures.Picker {
        HorizontalOptions = LayoutOptions.EndAndExpand,
        VerticalOptions = LayoutOptions.End,
        WidthRequest = 200,
      };
      valuePicker.VerticalOptions = LayoutOptions.End;
      // Forwards the new index to Selected whenever the picker raises SelectedIndexChanged;
      // nothing happens if no delegate is set.
      valuePicker.SelectedIndexChanged += (object sender, EventArgs e) => {
        if (Selected != null) {
          Selected(valuePicker.SelectedIndex);
        }
      };
      layout = new StackLayout { 
        Padding = new Thickness (15,0,15,0),
        Orientation = StackOrientation.Horizontal,
        BackgroundColor = Color.White,
      };
      layout.Children.Add(headingLabel);
      layout.Children.Add(valuePicker);
      View = layout;
    }
    public void SetBinding(BindableProperty bp, string binding)
    {
      // Binds the picker's selected index to the given path.
      valuePicker.SetBinding(Picker.SelectedIndexProperty, binding);
    }
  }

  /// <summary>
  /// Settings row with a heading and a Switch laid out in a two-column grid; changes are reported
  /// through Toggled.
  /// </summary>
  public class SettingSwitchCell : ViewCell
  {
    Label headingLabel = null;
    Switch valueSwitch;
    public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(bool), typeof(SwitchCell), null, BindingMode.TwoWay);

    public string Text
    {
      set { headingLabel.Text = value; }
      get { return headingLabel.Text; }
    }
    public bool CellValue
    {
      set { valueSwitch.IsToggled = value; }
      get { return valueSwitch.IsToggled; }
    }
    public bool Enabled
    {
      set { valueSwitch.IsEnabled = value; }
      get { return valueSwitch.IsEnabled; }
    }
    public UpdateSwitchDelegate Toggled { get; set; }

    public SettingSwitchCell ()
    {
      headingLabel = new Label { 
        HorizontalOptions = LayoutOptions.Start, 
        VerticalOptions = LayoutOptions.Center,
        TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1),
        FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
      };
      valueSwitch = new Switch {
        HorizontalOptions = LayoutOptions.End,
        VerticalOptions = LayoutOptions.Center,
      };
      // Passes the switch itself and its new state to the Toggled delegate, if one is set.
      valueSwitch.Toggled += (object sender, ToggledEventArgs e) => {
        if (Toggled != null) {
          Toggled(sender, valueSwitch.IsToggled);
        }
      };
      // The first column takes all remaining width for the heading, and the second sizes to the
      // switch so it stays against the right padding.
      Grid grid = new Grid { Padding = new Thickness(15,0,15,0) };
      grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
      grid.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
      grid.Children.Add(headingLabel);
      // The heading was added without a position, so it sits in column 0; the switch goes to
      // column 1, row 0.
      grid.Children.Add(valueSwitch, 1, 0);

      View = grid;
    }
    public void SetBinding(BindableProperty bp, string binding)
    {
      valueSwitch.SetBinding(Switch.IsToggledProperty, binding);
    }
  }

  /// <summary>
  /// Read-only settings row showing a heading and a value label. It can show a chevron image and
  /// flashes gray when tapped, like LabelValueCell.
  /// </summary>
  public class SettingValueCell : MR.Gestures.ViewCell
  {
    public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(SettingValueCell), null, BindingMode.TwoWay);
    Label headingLabel = null;
    Label valueLabel;
    StackLayout layout;

    public string Text
    {
      set { headingLabel.Text = value; }
      get { return headingLabel.Text; }
    }
    public string CellValue
    {
      set { valueLabel.Text = value; }
      get { return valueLabel.Text; }
    }
    /// <summary>
    /// Setting true appends a forward.png image after the value. Setting false removes nothing, and
    /// setting true twice adds two images.
    /// </summary>
    public bool Expand
    {
      set {
        if (value) {
          Image expander = new Image { Source = ImageSource.FromFile("forward.png"), HorizontalOptions = LayoutOptions.End, HeightRequest=12, IsOpaque=true  };
          layout.Children.Add (expander);
        }
      }
    }

    public SettingValueCell ()
    {
      this.headingLabel = new Label { 
        HorizontalOptions = LayoutOptions.StartAndExpand, 
        VerticalOptions = LayoutOptions.Center,
        TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1),
        FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
      };
      this.valueLabel = new Label {
        HorizontalOptions = LayoutOptions.EndAndExpand,
        VerticalOptions = LayoutOptions.Center,
        TextColor = Color.Black,
        FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
      };

      layout = new StackLayout { 
        Padding = new Thickness (15,0,15,0),
        Orientation = StackOrientation.Horizontal,
        BackgroundColor = Color.White,
      };
      layout.Children.Add(headingLabel);
      layout.Children.Add(valueLabel);
      View = layout;

      Tapping += (sender, e) => {
        layout.BackgroundColor = Color.FromHex("#DCDCDC");
        Device.StartTimer(TimeSpan.FromSeconds(0.5), () => {
          layout.BackgroundColor = Color.Transparent;
          return false;
        });
      };
    }
    public void SetBinding(BindableProperty bp, string binding)
    {
      // Binds the value label's Text to the given path.
      valueLabel.SetBinding(Label.TextProperty, binding);
    }
  }

  /// <summary>
  /// Vertical block with a bold heading above an entry that is 40 units narrower than the display,
  /// with an optional length limit and optional Text binding.
  /// </summary>
  public class LabelEntryCell : MR.Gestures.ViewCell
  {
    public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(LabelEntryCell), null, BindingMode.TwoWay);
    CustomEntry entry = null;

    public LabelEntryCell (Page page, string heading, string value, int maxLength, CapitalizationType capitalization, string binding)
    {
      Label headingLabel = new Label { 
        Text = heading,
        TextColor = Color.FromRgba (0.2, 0.4, 0.6, 1),
        FontAttributes = FontAttributes.Bold,
        FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label)),
      };
      entry = new CustomEntry {
        Text = value,
        Margin = new Thickness(10,0,0,0),
        WidthRequest = Util.GetDisplayWidth(page) - 40,
        TextColor = Color.Black,
        Capitalization = capitalization,
      };
      // The Text binding is added only when a non-empty binding path is given; otherwise the entry
      // just starts with the value argument.
      if (!string.IsNullOrEmpty(binding)) {
        entry.SetBinding(Entry.TextProperty, binding);
      }
      entry.Keyboard = Keyboard.Create(new KeyboardFlags());
      // Any edit that makes the text longer than maxLength is reverted as a whole; a maxLength of
      // 0 or less means no limit. For example, with maxLength 5, adding "!" to "hello" gives 6
      // characters, so the text goes back to "hello".
      entry.TextChanged += (object sender, TextChangedEventArgs e) => {
        if ((e.NewTextValue != null) && (maxLength > 0) && (e.NewTextValue.Length > maxLength)) {
          entry.Text = e.OldTextValue;
        }
      };

      StackLayout layout = new StackLayout {
        Padding = new Thickness (10, 2, 0, 5),
        Orientation = StackOrientation.Vertical,
      };
      layout.Children.Add(headingLabel);
      layout.Children.Add(entry);

      StackLayout content = new StackLayout {
        Spacing = 0,
        Orientation = StackOrientation.Horizontal,
        VerticalOptions = LayoutOptions.Center,
        BackgroundColor = Color.Transparent,
      };
      content.Children.Add(layout);

      View = content;
    }
  }
  /// <summary>
  /// Entry that carries the Capitalization value handed in by LabelEntryCell.
  /// </summary>
  public class CustomEntry : Entry
  {
    public Families.CapitalizationType Capitalization { get; set; }
  }
  /// <summary>
  /// Row with centered OK and Cancel buttons whose captions come from SR.Get; each click calls its
  /// delegate directly, so both must be non-null.
  /// </summary>
  public class OkCancelCell : ViewCell
  {
    public OkCancelCell (CallbackDelegate save, CallbackDelegate cancel)
    {
      Button btnSave = new Button { Text = SR.Get("OK"), HorizontalOptions = LayoutOptions.CenterAndExpand };
      btnSave.Clicked += (a, c) => {
        save();
      };
      Button btnCancel = new Button { Text = SR.Get("Cancel"), HorizontalOptions = LayoutOptions.CenterAndExpand };
      btnCancel.Clicked += (a, c) => {
        cancel();
      };
      StackLayout stack = new StackLayout { 
        Orientation = StackOrientation.Horizontal, 
        VerticalOptions = LayoutOptions.Center, 
        BackgroundColor = Color.White 
      };
      stack.Children.Add(btnSave);
      stack.Children.Add(btnCancel);

      View = stack;
    }
  }
}
