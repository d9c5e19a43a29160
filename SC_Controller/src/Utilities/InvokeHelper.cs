/*
 * Gives worker threads blocking access to Windows Forms controls. Every public method follows one
 * pattern. If InvokeRequired says the caller is off the thread that owns the control, the method
 * wraps itself in its matching private delegate, queues it on the owning thread with BeginInvoke
 * and waits in EndInvoke. The re-entered call then sees InvokeRequired as false and touches the
 * property directly. The caller is therefore blocked until the UI thread has run the step, which
 * needs a message loop that is free to process it.
 */
using System.Windows.Forms;
using System.Drawing;
using SmoothProgressBar;
namespace SC_Controller.Utilities
{
    public static class InvokeHelper
    {

        /// <summary>
        /// Each private delegate mirrors the signature of the public method that follows it, so
        /// that method can pass itself to BeginInvoke.
        /// </summary>
        private delegate object GetSelectedItemDelegate(ComboBox cb);
        public static object GetSelectedItem(ComboBox cb)
        {
            // When the control has no window handle yet, InvokeRequired is false and the direct
            // branch runs on whatever thread called.
            if (cb.InvokeRequired)
            {
                GetSelectedItemDelegate d = new GetSelectedItemDelegate(GetSelectedItem);
                // EndInvoke blocks until the UI thread has run the delegate and hands back the
                // delegate's return value, here the selected item typed as object.
                return cb.EndInvoke(cb.BeginInvoke(d, new object[] { cb }));
            }
            else
            {
                // Returns null when the combo box has nothing selected.
                return cb.SelectedItem;
            }
        }
        private delegate void SetSelectedItemDelegate(ComboBox cb, object newSelectedItem);
        public static void SetSelectedItem(ComboBox cb, object newSelectedItem)
        {
            if (cb.InvokeRequired)
            {
                SetSelectedItemDelegate d = new SetSelectedItemDelegate(SetSelectedItem);
                cb.EndInvoke(cb.BeginInvoke(d, new object[] { cb, newSelectedItem }));
            }
            else
            {
                // Any SelectedIndexChanged handler runs on the UI thread before the worker's call
                // returns.
                cb.SelectedItem = newSelectedItem;
            }
        }

        private delegate void SetSelectedIndexDelegate(ComboBox c, int newIndex);
        public static void SetSelectedIndex(ComboBox c, int newIndex)
        {
            if (c.InvokeRequired)
            {
                SetSelectedIndexDelegate d = new SetSelectedIndexDelegate(SetSelectedIndex);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c, newIndex }));
            }
            else
            {
                // An index of -1 clears the selection; an index below -1, or one at or above the
                // item count, throws ArgumentOutOfRangeException.
                c.SelectedIndex = newIndex;
            }
        }
        private delegate void SetTextDelegate(Control c, string newText);
        /// <summary>
        /// Accepts any Control, so labels, buttons, forms and text boxes all go through this one
        /// method.
        /// </summary>
        public static void SetText(Control c, string newText)
        {
            if (c.InvokeRequired)
            {
                SetTextDelegate d = new SetTextDelegate(SetText);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c, newText }));
            }
            else
            {
                c.Text = newText;
            }
        }
        private delegate void SetCheckedValueDelegate(CheckBox c, bool value);
        public static void SetCheckedValue(CheckBox c, bool value)
        {
            if (c.InvokeRequired)
            {
                SetCheckedValueDelegate d = new SetCheckedValueDelegate(SetCheckedValue);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c, value }));
            }
            else
            {
                // If the value changes, CheckedChanged handlers run on the UI thread while the
                // worker is still waiting.
                c.Checked = value;
            }
        }
        private delegate void SetEnabledValueDelegate(Control c, bool value);
        public static void SetEnabledValue(Control c, bool value)
        {
            if (c.InvokeRequired)
            {
                SetEnabledValueDelegate d = new SetEnabledValueDelegate(SetEnabledValue);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c, value }));
            }
            else
            {
                c.Enabled = value;
            }
        }
        private delegate void SetVisibleValueDelegate(Control c, bool value);
        public static void SetVisibleValue(Control c, bool value)
        {
            if (c.InvokeRequired)
            {
                SetVisibleValueDelegate d = new SetVisibleValueDelegate(SetVisibleValue);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c, value }));
            }
            else
            {
                c.Visible = value;
            }
        }


        private delegate void UpdateDelegate(Control c);
        /// <summary>
        /// Control.Update repaints only regions that are already invalidated, so it forces pending
        /// paints out now without marking anything new as dirty.
        /// </summary>
        public static void Update(Control c)
        {
            if (c.InvokeRequired)
            {
                UpdateDelegate d = new UpdateDelegate(Update);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c }));
            }
            else
            {
                c.Update();
            }
        }
        private delegate void RefreshDelegate(Control c);
        /// <summary>
        /// Control.Refresh invalidates the control and its children and then repaints them at once,
        /// which is heavier than Update.
        /// </summary>
        public static void Refresh(Control c)
        {
            if (c.InvokeRequired)
            {
                RefreshDelegate d = new RefreshDelegate(Refresh);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c }));
            }
            else
            {
                c.Refresh();
            }
        }
        private delegate void ProgressbarValueDelegate(ProgressBar pb, int i);
        public static void SetProgressBarValue(ProgressBar pb, int i)
        {
            if (pb.InvokeRequired)
            {
                ProgressbarValueDelegate d = new ProgressbarValueDelegate(SetProgressBarValue);
                pb.EndInvoke(pb.BeginInvoke(d, new object[] { pb, i }));
            }
            else
            {
                // A value outside the bar's Minimum to Maximum range throws
                // ArgumentOutOfRangeException.
                pb.Value = i;
            }
        }

        private delegate void SmoothProgressbarValueDelegate(SmoothProgressBar.SmoothProgressBar pb, int i);
        /// <summary>
        /// Uses the same marshalling for the SmoothProgressBar control; that control decides what
        /// happens with a value outside its range.
        /// </summary>
        public static void SetSmoothProgressBarValue(SmoothProgressBar.SmoothProgressBar pb, int i)
        {
            if (pb.InvokeRequired)
            {
                SmoothProgressbarValueDelegate d = new SmoothProgressbarValueDelegate(SetSmoothProgressBarValue);
                pb.EndInvoke(pb.BeginInvoke(d, new object[] { pb, i }));
            }
            else
            {
                pb.Value = i;
            }
        }
        private delegate void SmoothProgressbarColorDelegate(SmoothProgressBar.SmoothProgressBar pb, Color color);
        public static void SetSmoothProgressBarColor(SmoothProgressBar.SmoothProgressBar pb, Color color)
        {
            if (pb.InvokeRequired)
            {
                SmoothProgressbarColorDelegate d = new SmoothProgressbarColorDelegate(SetSmoothProgressBarColor);
                pb.EndInvoke(pb.BeginInvoke(d, new object[] { pb, color}));
            }
            else
            {
                pb.ProgressBarColor = color;
            }
        }

        private delegate void SetForeColorDelegate(Control c, Color color);
        public static void SetForeColor(Control c, Color color)
        {
            if (c.InvokeRequired)
            {
                SetForeColorDelegate d = new SetForeColorDelegate(SetForeColor);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c, color }));
            }
            else
            {
                // ForeColor is an ambient property, so child controls that have not set their own
                // colour take this one too.
                c.ForeColor = color;
            }
        }

        private delegate void AppendTextRichTextBoxDelegate(RichTextBox rtb, string s);
        /// <summary>
        /// Each call is one blocking round trip to the UI thread, so many small appends from a
        /// worker cost more than one call with the joined string.
        /// </summary>
        public static void AppendTextRichTextBox(RichTextBox rtb, string s)
        {
            if (rtb.InvokeRequired)
            {
                AppendTextRichTextBoxDelegate d = new AppendTextRichTextBoxDelegate(AppendTextRichTextBox);
                rtb.EndInvoke(rtb.BeginInvoke(d, new object[] { rtb, s }));
            }
            else
            {
                rtb.AppendText(s);
            }
        }

        private delegate void SetSelectionColorRichTextBoxDelegate(RichTextBox c, Color color);
        public static void SetSelectionColorRichTextBox(RichTextBox c, Color color)
        {
            if (c.InvokeRequired)
            {
                SetSelectionColorRichTextBoxDelegate d = new SetSelectionColorRichTextBoxDelegate(SetSelectionColorRichTextBox);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c, color }));
            }
            else
            {
                // Affects only the selected text, or the formatting used at the caret when nothing
                // is selected; unselected text that is already there keeps its colour.
                c.SelectionColor = color;
            }
        }
        private delegate Graphics GetGraphicsDelegate(Control c);
        /// <summary>
        /// The caller owns the returned Graphics and must dispose of it. Anything drawn with it is
        /// wiped the next time the control repaints itself.
        /// </summary>
        public static Graphics GetGraphics(Control c)
        {
            if (c.InvokeRequired)
            {
                GetGraphicsDelegate d = new GetGraphicsDelegate(GetGraphics);
                // EndInvoke returns object, so the Graphics created on the UI thread is cast back
                // here.
                return (Graphics)c.EndInvoke(c.BeginInvoke(d, new object[] { c }));
            }
            else
            {
                return c.CreateGraphics();
            }
        }
        private delegate void ScrollToCaretDelegate(RichTextBox c);
        public static void ScrollToCaret(RichTextBox c)
        {
            if (c.InvokeRequired)
            {
                ScrollToCaretDelegate d = new ScrollToCaretDelegate(ScrollToCaret);
                c.EndInvoke(c.BeginInvoke(d, new object[] { c }));
            }
            else
            {
                c.ScrollToCaret();
            }
        }
    }
}
