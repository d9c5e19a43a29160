/*
 * Keeps a shared list of power readings, draws it as four live curves, and routes trace output
 * into a rich text box. The static StoreValues adds readings without needing a window, and each
 * TrendGraphs window copies the whole list into new point lists every 2000 ms. Both sides take the
 * lock on State.MonitorAllValues. RichTextboxTraceListener colours text by its category and shows
 * category-tagged calls only when their category matches.
 */
using System;
using ZedGraph;
using SC_Controller.Utilities;
using System.Windows.Forms;
using System.Drawing;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// The active and reactive power since the connection (State.AllValuesSinceConnection),
    /// plotted over time and redrawn every few seconds while the window is open.
    /// </summary>
    class TrendGraphs : Form
    {
        private readonly ZedGraphControl zed = new ZedGraphControl { Dock = DockStyle.Fill };
        /// <summary>
        /// This is a Windows Forms timer, so Tick and hence Draw run on the UI thread and may touch
        /// the graph control directly.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 2000 };

        public TrendGraphs()
        {
            Text = AppTexts_SC.TREND_GRAPHS;
            Icon = Properties.Resources.CAIxralin;
            ClientSize = new Size(700, 420);
            GraphPane pane = zed.GraphPane;
            pane.Title.Text = AppTexts_SC.TREND_GRAPHS;
            pane.XAxis.Type = AxisType.Date;
            pane.XAxis.Scale.Format = "HH:mm:ss";
            pane.XAxis.Title.Text = AppTextsCalrevel.TIME;
            pane.YAxis.Title.Text = AppTextsCalrevel.POWER;
            Controls.Add(zed);
            timer.Tick += delegate { Draw(); };
            timer.Start();
            // Draws once straight away so the window is not empty for the two seconds before the
            // first tick.
            Draw();
        }

        /// <summary>
        /// Records one real-time reading: positive power as imported, negative as exported.
        /// </summary>
        public static void StoreValues(DateTime time, double p, double q)
        {
            // Uses the same lock as Draw, so a reading is never added while Draw is enumerating
            // the list.
            lock (BoSC.State.MonitorAllValues)
            {
                // Splits each signed value into two non-negative halves: for p = -3 and q = 2 this
                // stores P imported 0, P exported 3, Q imported 2, Q exported 0.
                BoSC.State.AllValuesSinceConnection.Add(new SC.DomainEntities.ValuesAtTime(time,
                    Math.Max(p, 0), Math.Max(-p, 0), Math.Max(q, 0), Math.Max(-q, 0)));
            }
        }

        private void Draw()
        {
            string[] names = { AppTextsCalrevel.ACTIVE_POWER + " +", AppTextsCalrevel.ACTIVE_POWER + " -", AppTextsCalrevel.REACTIVE_POWER + " +", AppTextsCalrevel.REACTIVE_POWER + " -" };
            Color[] colors = { Color.Blue, Color.Red, Color.Green, Color.Orange };
            // names, colors and lists are parallel arrays: index i gives one curve's label, colour
            // and points.
            PointPairList[] lists = { new PointPairList(), new PointPairList(), new PointPairList(), new PointPairList() };
            lock (BoSC.State.MonitorAllValues)
            {
                foreach (SC.DomainEntities.ValuesAtTime v in BoSC.State.AllValuesSinceConnection)
                {
                    double x = new XDate(v.TimeNoMillisec);
                    lists[0].Add(x, v.P_Imported);
                    lists[1].Add(x, v.P_Exported);
                    lists[2].Add(x, v.Q_Imported);
                    lists[3].Add(x, v.Q_Exported);
                }
            }
            GraphPane pane = zed.GraphPane;
            // Each redraw rebuilds every curve from the full list, so the old curves are removed
            // first to avoid stacking duplicates.
            pane.CurveList.Clear();
            for (int i = 0; i < lists.Length; i++)
                pane.AddCurve(names[i], lists[i], colors[i], SymbolType.None);
            // AxisChange rescales the axes to the new data before Invalidate asks for the repaint.
            zed.AxisChange();
            zed.Invalidate();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stops further ticks, so Draw is not called after the form has closed.
            timer.Dispose();
            base.OnFormClosed(e);
        }
    }

    public class RichTextboxTraceListener : System.Diagnostics.TextWriterTraceListener
    {
        RichTextBox textBox;
        string category = String.Empty;
        Color color = Color.Black;
        public RichTextboxTraceListener(RichTextBox textBox) :
            base()
        {
            this.textBox = textBox;
        }

        /// <summary>
        /// "I" gives black text, "W" and "E" give red, and any other category keeps the default
        /// black.
        /// </summary>
        public RichTextboxTraceListener(RichTextBox textBox, string category)
            : base()
        {
            this.textBox = textBox;
            this.category = category;
            switch(category) {
                case "I":
                    color = Color.Black; break;
                case "W":
                case "E":
                    color = Color.Red; break;
            }
        }

        public override void Write(string message)
        {
            SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
            SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, message);
            SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);
        }

        public override void Write(string message,string category)
        {
            // Only messages for this listener's category are shown and passed to
            // Logger.LogPackage; a null category argument throws here.
            if (category.Equals(this.category))
            {
                SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
                SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, message);
                SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);

                ZalraNo.Utils.Logger.LogPackage(message);
            }
        }

        public override void WriteLine(string message)
        {
            SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
            // Unlike Write, each line is prefixed with ">" and ended with a newline.
            SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, ">" + message + Environment.NewLine);
            SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);
        }

        public override void WriteLine(string message, string category)
        {
            if (category.Equals(this.category))
            {
                SC_Controller.Utilities.InvokeHelper.SetSelectionColorRichTextBox(textBox, color);
                SC_Controller.Utilities.InvokeHelper.AppendTextRichTextBox(textBox, ">" + message + Environment.NewLine);
                SC_Controller.Utilities.InvokeHelper.ScrollToCaret(textBox);

                ZalraNo.Utils.Logger.LogPackage(message);
            }
        }

    }
}
