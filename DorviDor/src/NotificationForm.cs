/*
 * Shows a borderless, always-on-top popup that paints a red message on screen. Each public method
 * can be called from any thread. Off the UI thread it queues itself again with BeginInvoke, and
 * only IsNotificationVisible waits for the answer. DrawString takes the window position from the
 * parent, stores the message in m_CurrentMessage and paints it at once. OnPaint repaints that
 * stored message and reads the position again on every paint, so both must use the same font,
 * colour and offset.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.Drawing.Drawing2D;

namespace DorviDor
{
    public class NotificationForm : Form
    {
        /// <summary>
        /// The parent supplies the screen position through GetNotificationLocation on each
        /// DrawString call and on each paint.
        /// </summary>
        public NotificationForm(DorviDor parent)
        {
            m_parent = parent;
            InitializeComponent();
        }
        System.Timers.Timer timer = new System.Timers.Timer();
        void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

        }
        public delegate void SetLocationDelegate(Point location);
        public void SetLocation(Point location)
        {
            // Off the UI thread the call is queued with BeginInvoke and returns at once, so the
            // move happens later on the UI thread; Hide and Show below work the same way.
            if (this.InvokeRequired)
            {
                SetLocationDelegate d = new SetLocationDelegate(SetLocation);
                this.BeginInvoke(d, new object[] { location });
            }
            else
            {
                Location = location;
            }
        }
        public delegate void HideNotificationDelegate();
        public void HideNotification()
        {
            if (this.InvokeRequired)
            {
                HideNotificationDelegate d = new HideNotificationDelegate(HideNotification);
                this.BeginInvoke(d);
            }
            else
            {
                this.Hide();
            }
        }
        public delegate void ShowNotificationDelegate();
        public void ShowNotification()
        {
            if (this.InvokeRequired)
            {
                ShowNotificationDelegate d = new ShowNotificationDelegate(ShowNotification);
                this.BeginInvoke(d);
            }
            else
            {
                this.Show();
            }
        }
        public delegate bool IsNotificationVisibleDelegate();
        public bool IsNotificationVisible()
        {
            try
            {
                // This wrapper needs a result, so it pairs BeginInvoke with EndInvoke. EndInvoke
                // blocks the calling thread until the UI thread has read Visible.
                if (this.InvokeRequired)
                {
                    IsNotificationVisibleDelegate d = new IsNotificationVisibleDelegate(IsNotificationVisible);
                    IAsyncResult r = this.BeginInvoke(d);
                    return (bool)this.EndInvoke(r);
                }
                else
                {
                    return this.Visible;
                }
            }
            catch
            {
                // Any failure of the call, for example when no window handle exists, is reported
                // as not visible.
                return false;
            }
        }



        public delegate void DrawStringDelegate(string text);
        /// <summary>
        /// Moves the popup to the parent's position and paints the text straight onto the window.
        /// OnPaint redraws m_CurrentMessage.
        /// </summary>
        public void DrawString(string text)
        {
            if (this.InvokeRequired)
            {
                DrawStringDelegate d = new DrawStringDelegate(DrawString);
                this.BeginInvoke(d, new object[] { text });
            }
            else
            {
                // The position is read from the parent again before each message.
                this.Location =m_parent.GetNotificationLocation();
                // Stored so OnPaint can draw the same text when the window is invalidated; the
                // direct drawing below is lost on the next repaint.
                m_CurrentMessage = text;
                // Resolved against the application's startup folder. A missing
                // file throws here on the UI thread.
                Bitmap b = new Bitmap(System.IO.Path.Combine(Application.StartupPath, "Background.bmp"));
                // The colour of the top-left pixel is taken as the bitmap's background and made
                // transparent.
                Color backgroundColor = b.GetPixel(0, 0);
                b.MakeTransparent(backgroundColor);
                Graphics g = Graphics.FromImage(b);
                Graphics g2 = CreateGraphics();
                Font drawFont = new Font("Arial", 16, FontStyle.Bold);
                SolidBrush drawBrush = new SolidBrush(Color.Red);
                float x = 10.0F;
                float y = 10.0F;
                StringFormat drawFormat = new StringFormat();
                   

                // ActiveCaptionText is the form's TransparencyKey colour.
                g.Clear(SystemColors.ActiveCaptionText);
                g.DrawString(text, drawFont, drawBrush, x, y, drawFormat);

                // Clears the window to its BackColor and draws straight onto it with the same
                // font, brush and offset as OnPaint, so both drawings line up.
                g2.Clear(SystemColors.Control);
                g2.DrawString(text, drawFont, drawBrush, x, y, drawFormat);
                b.Dispose();
                g.Dispose();
                drawFont.Dispose();
                drawBrush.Dispose();
                g2.Dispose();
                this.Show();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Moves the window on each paint, so it follows any change in the parent's
            // notification location.
            this.Location =m_parent.GetNotificationLocation();
            base.OnPaint(e);
            // Keep these values equal to those in DrawString.
            using (Font f = new Font("Arial", 16, FontStyle.Bold))
            using (SolidBrush br = new SolidBrush(Color.Red))
                e.Graphics.DrawString(m_CurrentMessage, f, br, 10.0F, 10.0F);
        }
        private DorviDor m_parent;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Starts empty, so OnPaint draws nothing before the first DrawString.
        /// </summary>
        private string m_CurrentMessage="";
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The window has no border, stays TopMost and is kept out of the taskbar. TransparencyKey
        /// makes every pixel of ActiveCaptionText see-through, and DoubleBuffered keeps OnPaint
        /// from flickering.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NotificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(458, 177);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "NotificationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "NotificationForm";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.SystemColors.ActiveCaptionText;
            this.ResumeLayout(false);

        }
    }
}
