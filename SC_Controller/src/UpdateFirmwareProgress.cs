/*
 * A small top-most progress window without a control box whose label shows Trace output. The
 * nested listener is registered in the constructor and removed on close. StartShowingUpdate fills
 * the bar over a given number of seconds, while StartShowingUpdateContinuous sweeps it repeatedly,
 * swapping colours, until StopUpdateContinuous clears the shared flag. Both loops block their
 * caller with Thread.Sleep and pump messages with Application.DoEvents.
 */
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using ZalraNo;

namespace SC_Controller
{
    public partial class UpdateFirmwareProgress : Form
    {
        private class LabelTraceListener : TraceListener
        {
            private Label l;
            public LabelTraceListener(Label l)
            {
                this.l = l;
            }
            public override void Write(string message)
            {
                // Write and WriteLine both pass the message straight to InvokeHelper.SetText, so
                // they behave alike; the category overload drops the category.
                Utilities.InvokeHelper.SetText(l, message);
            }
            public override void WriteLine(string message)
            {
                Utilities.InvokeHelper.SetText(l, message);
            }
            public override void WriteLine(string message, string category)
            {
                WriteLine(message);
            }
        }

        private bool doUpdate;
        private readonly LabelTraceListener listener;

        public UpdateFirmwareProgress()
        {
            InitializeComponent();

            if (Utilities.Utilities.CAMode)
            {
                Icon = Properties.Resources.CAIxralin;
            }

            if (Utilities.Utilities.IPPMode)
            {
                Icon = null;
            }

            // Trace.Listeners is process-wide, so while the form is open every Trace write in the
            // program reaches label1.
            listener = new LabelTraceListener(label1);
            Trace.Listeners.Add(listener);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unregisters the listener so Trace output stops reaching this label once the form is
            // closed.
            Trace.Listeners.Remove(listener);
            base.OnFormClosed(e);
        }

        public void StartShowingUpdate(int noOfSeconds)
        {
            // The step is integer division: 3 seconds gives f = 33 and values 0, 33 and 66, and
            // zero seconds throws DivideByZeroException.
            int f = 100 / noOfSeconds;
            for (int i = 0; i < noOfSeconds; i++)
            {
                Utilities.InvokeHelper.SetSmoothProgressBarValue(smoothProgressBarUpdateF, f * i);
                Application.DoEvents();
                Thread.Sleep(1000);
            }
        }

        public void StartShowingUpdateContinuous()
        {
            doUpdate = true;
            while (doUpdate)
            {
                Swoosh();
                // Colours swap after each full sweep; the first pass sees the designer's
                // ControlLightLight background, takes the else branch, and gives a green
                // background with a red bar.
                if (smoothProgressBarUpdateF.BackColor == System.Drawing.Color.Green)
                {
                    ZalraNo.Utils.InvokeHelper.SetBackColor(smoothProgressBarUpdateF, System.Drawing.Color.Red);
                    Utilities.InvokeHelper.SetSmoothProgressBarColor(smoothProgressBarUpdateF, System.Drawing.Color.Green);
                }
                else
                {
                    ZalraNo.Utils.InvokeHelper.SetBackColor(smoothProgressBarUpdateF, System.Drawing.Color.Green);
                    Utilities.InvokeHelper.SetSmoothProgressBarColor(smoothProgressBarUpdateF, System.Drawing.Color.Red);
                }
            }

        }

        public void StopUpdateContinuous()
        {
            doUpdate = false;
        }

        private void Swoosh()
        {
            // Steps from Minimum to Maximum inclusive, 0 to 100 here, at 300 ms each, so one sweep
            // takes about 30 seconds and a stop request waits until it ends.
            for (int i = smoothProgressBarUpdateF.Minimum; i <= smoothProgressBarUpdateF.Maximum; i++)
            {
                Utilities.InvokeHelper.SetSmoothProgressBarValue(smoothProgressBarUpdateF, i);
                Application.DoEvents();
                Thread.Sleep(300);
            }
        }
    }
}
