// Stand-in for Android.Widget of Mono.Android: text views that hold their text, raise TextChanged
// and measure the text they hold; the other widgets as plain views.
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        private string text = "";
        private int maxLines = int.MaxValue;

        public TextView(Context context) : base(context)
        {
            Paint.TextSize = 14 * context.Resources.DisplayMetrics.Density;
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public enum BufferType
        {
            Normal,
            Editable,
            Spannable,
        }

        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public TextPaint Paint { get; } = new TextPaint();
        public Typeface Typeface { get; set; }
        public bool HorizontallyScrolling { get; private set; }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(text)));
            }
        }

        public void SetText(string text, BufferType type) { Text = text; }

        public void SetHorizontallyScrolling(bool whether) { HorizontallyScrolling = whether; }

        public void SetMaxLines(int maxLines) { this.maxLines = maxLines; }

        public void SetSingleLine(bool singleLine) { maxLines = singleLine ? 1 : int.MaxValue; }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            // Every unit other than Px is scaled by Density here, where Android uses ScaledDensity
            // for Sp and its own factors for Pt, In and Mm.
            Paint.TextSize = unit == ComplexUnitType.Px ? size : size * Context.Resources.DisplayMetrics.Density;
        }

        /// <summary>The size of the text wrapped at the width the parent allows, plus the padding.</summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var widthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var heightMode = MeasureSpec.GetMode(heightMeasureSpec);
            int widthLimit = MeasureSpec.GetSize(widthMeasureSpec), heightLimit = MeasureSpec.GetSize(heightMeasureSpec);
            int inner = widthMode == MeasureSpecMode.Unspecified || HorizontallyScrolling ? 0 : Math.Max(1, widthLimit - PaddingLeft - PaddingRight);
            int widest;
            int lines = Math.Min(Layout.Wrap(text, Paint.TextSize, inner, out widest), maxLines);
            int width = widest + PaddingLeft + PaddingRight;
            int height = lines * Layout.LineHeight(Paint.TextSize) + PaddingTop + PaddingBottom;
            if (widthMode == MeasureSpecMode.Exactly || widthMode == MeasureSpecMode.AtMost && width > widthLimit)
                width = widthLimit;
            if (heightMode == MeasureSpecMode.Exactly || heightMode == MeasureSpecMode.AtMost && height > heightLimit)
                height = heightLimit;
            SetMeasuredDimension(width, height);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class SearchView : ViewGroup
    {
        public SearchView(Context context) : base(context) { }

        /// <summary>
        /// The type is dropped here, where Android passes it to the search text field.
        /// </summary>
        public void SetInputType(InputTypes type) { }
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}
