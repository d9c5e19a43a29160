// Stand-in for DevExpress.Utils (DevExpress WinForms, not available here): the enums, appearance,
// format and tool-tip types the suite uses, built on System.Drawing and System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public enum DefaultBoolean { True, False, Default }

    /// <summary>How a value is turned into display text.</summary>
    public class FormatInfo
    {
        public FormatInfo()
        {
            FormatString = "";
        }

        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        /// <summary>"{0:...}"-style strings are used as composite formats, others as the value's format.</summary>
        internal string GetDisplayText(object value)
        {
            if (value == null) return "";
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return value.ToString();
            try
            {
                if (FormatString.Contains("{")) return string.Format(FormatString, value);
                IFormattable f = value as IFormattable;
                return f != null ? f.ToString(FormatString, null) : value.ToString();
            }
            catch (FormatException)
            {
                return value.ToString();
            }
        }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
    }

    /// <summary>Font and colours of a cell; setting one marks it as used.</summary>
    public class AppearanceObject
    {
        Font font;
        Color foreColor = Color.Empty;
        Color backColor = Color.Empty;

        public AppearanceObject()
        {
            Options = new AppearanceOptions();
        }

        public AppearanceOptions Options { get; private set; }

        public Font Font
        {
            get { return font ?? Control.DefaultFont; }
            set { font = value; Options.UseFont = value != null; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = !value.IsEmpty; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Options.UseBackColor = !value.IsEmpty; }
        }

        /// <summary>Draws text in this appearance's font and fore colour (the control text colour when unset).</summary>
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            Color color = Options.UseForeColor && !foreColor.IsEmpty ? foreColor : SystemColors.ControlText;
            // This stub always draws the text left-aligned, vertically centred and cut with an
            // ellipsis through TextRenderer. It has no TextOptions, unlike DevExpress, whose
            // AppearanceObject takes alignment and wrapping from its TextOptions.
            TextRenderer.DrawText(cache.Graphics, text ?? "", Font, bounds, color,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        internal AppearanceObject Clone()
        {
            AppearanceObject a = new AppearanceObject();
            a.font = font;
            a.foreColor = foreColor;
            a.backColor = backColor;
            a.Options.UseFont = Options.UseFont;
            a.Options.UseForeColor = Options.UseForeColor;
            a.Options.UseBackColor = Options.UseBackColor;
            return a;
        }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        public object Object { get; private set; }
        public string Text { get; private set; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point controlMousePosition)
        {
            SelectedControl = control;
            ControlMousePosition = controlMousePosition;
        }

        public Control SelectedControl { get; private set; }
        public Point ControlMousePosition { get; private set; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>
    /// Shows tool tips for a control that asks it: the control reports where the mouse rests, the
    /// controller asks GetActiveObjectInfo for the text and shows it in a WinForms tool tip.
    /// </summary>
    public class ToolTipController : Component
    {
        readonly ToolTip toolTip = new ToolTip();
        object shownObject;

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        internal void ShowFor(Control control, Point position)
        {
            ToolTipControllerGetActiveObjectInfoEventArgs e = new ToolTipControllerGetActiveObjectInfoEventArgs(control, position);
            ToolTipControllerGetActiveObjectInfoEventHandler handler = GetActiveObjectInfo;
            if (handler != null) handler(this, e);

            if (e.Info == null || string.IsNullOrEmpty(e.Info.Text))
            {
                Hide(control);
                return;
            }
            if (shownObject != null && ReferenceEquals(shownObject, e.Info.Object)) return;
            shownObject = e.Info.Object;
            // The tip appears at once and stays for a fixed 5000 ms, and only when the control
            // calls ShowFor. This stub has no InitialDelay or AutoPopDelay, unlike the DevExpress
            // ToolTipController, which exposes both.
            toolTip.Show(e.Info.Text, control, position.X + 12, position.Y + 18, 5000);
        }

        internal void Hide(Control control)
        {
            shownObject = null;
            toolTip.Hide(control);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>The drawing surface handed to custom-draw events.</summary>
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; private set; }
    }
}
