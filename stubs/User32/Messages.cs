// Stands in for Windows' user32.dll SendMessageW under Mono on Linux (with user32.c, which forwards
// the call here): answers the edit-control messages DorviDor sends to its rich text boxes from the
// control itself. Other messages and windows answer 0.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace User32Stand
{
    public static class Messages
    {
        const int WM_VSCROLL = 277, SB_BOTTOM = 7, EM_LINESCROLL = 182, EM_GETLINECOUNT = 186, EM_GETFIRSTVISIBLELINE = 206;

        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            var box = Control.FromHandle(hWnd) as TextBoxBase;
            if (box == null)
                return IntPtr.Zero;
            switch (msg)
            {
                case EM_GETLINECOUNT:
                    return (IntPtr)(box.GetLineFromCharIndex(box.TextLength) + 1);
                case EM_GETFIRSTVISIBLELINE:
                    return (IntPtr)box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new Point(1, 1)));
                case WM_VSCROLL:
                    if (wParam == SB_BOTTOM)
                        Scroll(box, int.MaxValue / 2);
                    return IntPtr.Zero;
                case EM_LINESCROLL:
                    Scroll(box, lParam * box.Font.Height);
                    return IntPtr.Zero;
            }
            return IntPtr.Zero;
        }

        // Mono's text boxes scroll through their vertical scroll bar, whose value is in pixels. While
        // the text fits the box the bar is hidden and its range is stale: there is nothing to scroll.
        static void Scroll(TextBoxBase box, int pixels)
        {
            var field = typeof(TextBoxBase).GetField("vscroll", BindingFlags.Instance | BindingFlags.NonPublic);
            var bar = field == null ? null : field.GetValue(box) as ScrollBar;
            if (bar == null || !bar.Visible)
                return;
            long value = (long)bar.Value + pixels;
            int max = Math.Max(bar.Minimum, bar.Maximum - bar.LargeChange + 1);
            bar.Value = (int)Math.Max(bar.Minimum, Math.Min(max, value));
        }
    }
}
