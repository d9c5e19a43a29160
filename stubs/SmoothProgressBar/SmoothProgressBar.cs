// Stand-in for the SmoothProgressBar control (namespace and class SmoothProgressBar): a progress bar
// painted in one colour, with an optional text drawn over it. Values outside Minimum..Maximum are
// clamped rather than refused.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmoothProgressBar
{
    public class SmoothProgressBar : Control
    {
        int minimum = 0;
        int maximum = 100;
        int value = 0;
        Color progressBarColor = Color.Blue;
        string textOver = "";

        public SmoothProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                if (maximum < minimum) maximum = minimum;
                Value = this.value;
            }
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                if (minimum > maximum) minimum = maximum;
                Value = this.value;
            }
        }

        public int Value
        {
            get { return value; }
            set
            {
                this.value = Math.Max(minimum, Math.Min(maximum, value));
                Invalidate();
            }
        }

        public Color ProgressBarColor
        {
            get { return progressBarColor; }
            set { progressBarColor = value; Invalidate(); }
        }

        /// <summary>Text drawn centred over the bar.</summary>
        public string TextOver
        {
            get { return textOver; }
            set { textOver = value ?? ""; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            int range = maximum - minimum;
            int width = range > 0 ? (int)((long)(r.Width - 2) * (value - minimum) / range) : 0;
            using (Brush b = new SolidBrush(progressBarColor))
            {
                e.Graphics.FillRectangle(b, 1, 1, width, r.Height - 2);
            }
            ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            if (textOver.Length > 0)
            {
                TextRenderer.DrawText(e.Graphics, textOver, Font, r, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
