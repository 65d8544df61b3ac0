// Stand-in for Android.Text of Mono.Android: input types, and text layouts whose size comes from the
// text and the font size (no fonts are read).
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 0x1,
        ClassNumber = 0x2,
        TextFlagCapCharacters = 0x1000,
        TextFlagCapWords = 0x2000,
        TextFlagCapSentences = 0x4000,
        TextFlagMultiLine = 0x20000,
        TextFlagNoSuggestions = 0x80000,
    }

    public class TextPaint : Paint
    {
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text) { Text = text; }

        public Java.Lang.ICharSequence Text { get; }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public int Height { get; protected set; }

        /// <summary>
        /// Nothing is drawn here, where Android's Layout.Draw paints the text on the canvas.
        /// </summary>
        public void Draw(Canvas canvas) { }

        public sealed class Alignment : Java.Lang.Object
        {
            private Alignment() { }

            public static Alignment AlignNormal { get; } = new Alignment();
        }

        /// <summary>
        /// The lines the text wraps into at the width (each character half the font size wide,
        /// breaking at spaces where it can), and the widest line in pixels.
        /// </summary>
        internal static int Wrap(string text, float textSize, int width, out int widest)
        {
            float charWidth = textSize / 2;
            int perLine = width > 0 ? Math.Max(1, (int)(width / charWidth)) : int.MaxValue;
            int lines = 0, longest = 0;
            foreach (var paragraph in (text ?? "").Split('\n'))
            {
                var rest = paragraph;
                do
                {
                    int take = rest.Length;
                    if (take > perLine)
                    {
                        int space = rest.LastIndexOf(' ', perLine);
                        take = space > 0 ? space : perLine;
                    }
                    longest = Math.Max(longest, take);
                    lines++;
                    rest = rest.Substring(take).TrimStart(' ');
                } while (rest.Length > 0);
            }
            widest = (int)Math.Ceiling(longest * charWidth);
            return lines;
        }

        /// <summary>A line is 1.2 times the font size high.</summary>
        internal static int LineHeight(float textSize) { return (int)Math.Ceiling(textSize * 1.2f); }
    }

    public class StaticLayout : Layout
    {
        public StaticLayout(Java.Lang.ICharSequence source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
        {
            int widest;
            // The align and includepad arguments are ignored. Android adds spacingadd to each
            // line's height, but here it is added once to the total.
            Height = (int)Math.Ceiling(Wrap(source.ToString(), paint.TextSize, width, out widest) * LineHeight(paint.TextSize) * spacingmult + spacingadd);
        }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly Java.Lang.ICharSequence source;
            private readonly TextPaint paint;
            private readonly int width;

            private Builder(Java.Lang.ICharSequence source, TextPaint paint, int width)
            {
                this.source = source;
                this.paint = paint;
                this.width = width;
            }

            public static Builder Obtain(Java.Lang.ICharSequence source, int start, int end, TextPaint paint, int width)
            {
                return new Builder(new Java.Lang.String(source.ToString().Substring(start, end - start)), paint, width);
            }

            public StaticLayout Build() { return new StaticLayout(source, paint, width, Alignment.AlignNormal, 1, 0, true); }
        }
    }
}
