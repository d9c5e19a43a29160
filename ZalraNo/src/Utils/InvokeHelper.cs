/*
 * Each setter tests the control's InvokeRequired. When it is true, the setter hands a delegate to
 * itself, with the same arguments, to Control.Invoke, so the repeated call runs on the thread that
 * owns the control and takes the direct branch there; Invoke returns only after that call has
 * finished. A control whose handle is not yet created reports InvokeRequired as false, so its
 * property is then set on the calling thread.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZalraNo.Utils
{
    /// <summary>
    /// Sets control properties from any thread: called off the control's thread, the call is
    /// marshalled onto it and waits until done; called on it, it runs directly.
    /// </summary>
    public static class InvokeHelper
    {
        /// <summary>
        /// Invoke takes a Delegate, so each setter signature gets a delegate type that its method
        /// group converts to.
        /// </summary>
        private delegate void SetTextDelegate(Control c, string text);
        public static void SetText(Control c, string text)
        {
            if (c.InvokeRequired)
                c.Invoke(new SetTextDelegate(SetText), new object[] { c, text });
            else
                c.Text = text;
        }

        /// <summary>
        /// Shared by SetEnabledValue and SetVisibleValue, which both take a control and a bool.
        /// </summary>
        private delegate void SetBoolDelegate(Control c, bool value);
        public static void SetEnabledValue(Control c, bool enabled)
        {
            if (c.InvokeRequired)
                c.Invoke(new SetBoolDelegate(SetEnabledValue), new object[] { c, enabled });
            else
                c.Enabled = enabled;
        }

        public static void SetVisibleValue(Control c, bool visible)
        {
            if (c.InvokeRequired)
                c.Invoke(new SetBoolDelegate(SetVisibleValue), new object[] { c, visible });
            else
                c.Visible = visible;
        }

        private delegate void RefreshDelegate(Control c);
        public static void Refresh(Control c)
        {
            if (c.InvokeRequired)
                c.Invoke(new RefreshDelegate(Refresh), new object[] { c });
            else
                c.Refresh();
        }

        private delegate void SetColorDelegate(Control c, Color color);
        public static void SetBackColor(Control c, Color color)
        {
            if (c.InvokeRequired)
                c.Invoke(new SetColorDelegate(SetBackColor), new object[] { c, color });
            else
                c.BackColor = color;
        }
    }
}
