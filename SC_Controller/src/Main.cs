/*
 * Draws the form's three live power-quality graphs with ZedGraph: a phasor diagram, an
 * oscilloscope view and harmonic bar charts. ResetGraphs feeds each drawing method an empty data
 * object, so the charts show a blank, channel-free state. DrawVectorGraph is static and draws into
 * whatever control it is given, on a fixed unit circle. DrawOscilloscope and DrawHarmonics rebuild
 * their control's panes from scratch on every call, with a voltage pane, a current pane or both
 * depending on the channel keys present, and hand each pane to a helper that plots the matching
 * channels. The harmonics view keeps the user's last zoom in harmUserZoomState, which the zoom
 * event sets and every harmonics redraw reapplies, and each view measures its layout on its own
 * back-buffer bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalraNo.Utils;
using System.IO.Ports;
using System.Diagnostics;
using System.Media;
using System.Drawing;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Management;
using BoMetDac;
using ZalraNo.Connection;
using ZalraNo.Model;
using ZalraNo.Parsing;
using ZedGraph;
using ZalraNo;

namespace SC_Controller
{
    public partial class Main : DevExpress.XtraEditors.XtraForm
    {
       

        /// <summary>
        /// Serves as the drawing surface handed to SetLayout in DrawOscilloscope, and is then drawn
        /// unscaled at the control's origin; if it is null, Graphics.FromImage throws and the
        /// surrounding catch leaves the panes without layout.
        /// </summary>
        private Bitmap backBufferOsc;

        /// <summary>
        /// Plays the same role for the harmonics control that backBufferOsc plays for the
        /// oscilloscope.
        /// </summary>
        private Bitmap backBufferHarmonics;
        /// <summary>
        /// Holds the last zoom the user applied to the harmonics chart, or null for default
        /// scaling; it outlives each redraw because the panes themselves are thrown away every
        /// time.
        /// </summary>
        private ZoomState harmUserZoomState;

        #region Trace

        private TextWriterTraceListener debugListener, infoListener, warningListener, errorListener;

        #endregion

        private bool userHasBeenWarnedAboutUnitTime = false;

        private GuiModeType guiMode;

        private ConfigurationForm configForm;

        private AboutFormCalrevel aboutForm;

        private DownloadForm df;

        private ProgramSettings programSettingsForm;




        private BackgroundWorker bgwUpdateFirmware;

        private BackgroundWorker bgwDetectUsb;

        private BackgroundWorker bgwConnectButton;
        private ManagementEventWatcher managementWatcher;
        private bool searchUsbPortsOnDisconnect;

        int noOfFailedRealTimeDataInARow = 0;

        UpdateFirmwareProgress ufp;

        bool abortingDownload = false;
        bool aborting = false;

        IMCOM_PortWrapperInterface pendingConnection;

        private int failedAttempts;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.Label labelTHD;
        private System.Windows.Forms.TextBox textBoxTHD;
        private System.Windows.Forms.Label labelPlt;
        private System.Windows.Forms.TextBox textBoxFlickerPlt;
        private System.Windows.Forms.Label labelIfl;
        private System.Windows.Forms.TextBox textBoxFlickerIfl;
        private System.Windows.Forms.Label labelPst;
        private System.Windows.Forms.TextBox textBoxFlickerPst;
        private System.Windows.Forms.Label labelSags;
        private System.Windows.Forms.TextBox textBoxNoOfSags;
        private System.Windows.Forms.Label labelLatestReport;
        private System.Windows.Forms.TextBox textBoxReportStatus;
        private System.Windows.Forms.Label labelTransients;
        private System.Windows.Forms.Label labelSwells;
        private System.Windows.Forms.TextBox textBoxNoOfSwells;
        private System.Windows.Forms.Label labelComputerTime;
        private System.Windows.Forms.TextBox textBoxComputerTime;
        private System.Windows.Forms.Label labelUnitTime;
        private System.Windows.Forms.TextBox textBoxUnitTime;
        private System.Windows.Forms.Label labelMemoryUsage;
        private System.Windows.Forms.Label labelTo;
        private System.Windows.Forms.TextBox textBoxDataFrom;
        private System.Windows.Forms.TextBox textBoxDataTo;
        private System.Windows.Forms.Label labelDataFrom;
        private System.Windows.Forms.Button buttonSyncTime;
        private System.Windows.Forms.Label labelMemoryPercentage;
        private System.Windows.Forms.Button buttonTrendGraphs;
        private System.Windows.Forms.Button buttonDownload;
        private System.Windows.Forms.Button buttonErase;
        private System.Windows.Forms.SaveFileDialog saveFileDialogDownloadMPQ;
        private System.Windows.Forms.RichTextBox richTextBoxOutput;
        private SmoothProgressBar.SmoothProgressBar smoothProgressBarMemory;
        private SmoothProgressBar.SmoothProgressBar smoothProgressBarDownloadErase;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label labelNorm;
        private System.Windows.Forms.TextBox textBoxReportNorm;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateFirmwareToolStripMenuItem;
        private System.Windows.Forms.Label labelShortIntrr;
        private System.Windows.Forms.TextBox textBoxShortIntrr;
        private System.Windows.Forms.Label labelLongIntr;
        private System.Windows.Forms.TextBox textBoxLongIntrr;
        private System.Windows.Forms.ToolStripMenuItem xToolStripMenuItem;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label labelModel;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private ZalraNo.Utils.PicturePanel picturePanel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.ToolStripMenuItem latestLogToolStripMenuItem;
        private System.Windows.Forms.Button buttonRefreshUsb;
        private System.Windows.Forms.ComboBox cbSpeed;
        private System.Windows.Forms.Label labelSpeed;
        private DevExpress.XtraEditors.ImageComboBoxEdit cbComPort;
        private System.Windows.Forms.ToolStripMenuItem programSettingsMenuItem;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private System.Windows.Forms.Button btnEditCustom;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.LabelControl lblDataStorage;
        private DevExpress.XtraEditors.LabelControl lblClock;
        private DevExpress.XtraEditors.LabelControl lblSerialConnected;
        private DevExpress.XtraEditors.LabelControl lblModel;
        private DevExpress.XtraEditors.TextEdit txtMeterInfo;
        private DevExpress.XtraEditors.LabelControl lblMeterName;
        private System.Windows.Forms.TabControl tabControlRealTime;
        private System.Windows.Forms.TabPage tabPageRealTime;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl3;
        private System.Windows.Forms.Label lblFlicker;
        private System.Windows.Forms.Panel panelWaveChannels;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.CheckBox checkBox9;
        private System.Windows.Forms.CheckBox checkBox10;
        private System.Windows.Forms.CheckBox checkBox11;
        private System.Windows.Forms.CheckBox checkBox12;
        private System.Windows.Forms.CheckBox checkBox13;
        private System.Windows.Forms.CheckBox checkBox14;
        private System.Windows.Forms.CheckBox checkBox15;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtPltU3;
        private System.Windows.Forms.TextBox txtIflU3;
        private System.Windows.Forms.TextBox txtPstU3;
        private System.Windows.Forms.TextBox txtPltU2;
        private System.Windows.Forms.TextBox txtIflU2;
        private System.Windows.Forms.TextBox txtPstU2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtPltU1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox txtIflU1;
        private System.Windows.Forms.TextBox txtPstU1;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label lbl_kVAh;
        private System.Windows.Forms.TextBox txtPoApp;
        private System.Windows.Forms.TextBox txtPoRe;
        private System.Windows.Forms.Label lbl_kVArh;
        private System.Windows.Forms.TextBox txtPoAct;
        private System.Windows.Forms.Label lblApparent;
        private System.Windows.Forms.Label lbl_kWh;
        private System.Windows.Forms.Label lblReactive;
        private System.Windows.Forms.Label lblActive;
        private System.Windows.Forms.TextBox txtEApp;
        private System.Windows.Forms.Label lblPower;
        private System.Windows.Forms.TextBox txtERe;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtPhI3;
        private System.Windows.Forms.TextBox txtEAct;
        private System.Windows.Forms.TextBox txtPhI4;
        private System.Windows.Forms.Label lblEnergy;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtI3;
        private System.Windows.Forms.TextBox txtI4;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox txtPhI1;
        private System.Windows.Forms.TextBox txtPhI2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtI1;
        private System.Windows.Forms.TextBox txtI2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtPhU3;
        private System.Windows.Forms.TextBox txtPhU4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtU3;
        private System.Windows.Forms.TextBox txtU4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPhU1;
        private System.Windows.Forms.TextBox txtPhU2;
        private System.Windows.Forms.Label lblPhase;
        private System.Windows.Forms.Label lblVoltage;
        private System.Windows.Forms.Label label1;
        private ZedGraph.ZedGraphControl zedPhase;
        private System.Windows.Forms.Label labelUnb;
        private System.Windows.Forms.TextBox textBoxUnb;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelFreq;
        private System.Windows.Forms.TextBox textBoxFrequency;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtU1;
        private System.Windows.Forms.TextBox txtU2;
        private ZedGraph.ZedGraphControl zedWaveform;
        private System.Windows.Forms.TabPage tabPageHarmonics;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox txtThdU4;
        private System.Windows.Forms.TextBox txtThdI4;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TextBox txtThdU3;
        private System.Windows.Forms.TextBox txtThdI3;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox txtThdU2;
        private System.Windows.Forms.TextBox txtThdI2;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox txtThdU1;
        private System.Windows.Forms.TextBox txtThdI1;
        private ZedGraph.ZedGraphControl zedGraphControl_Harmonics;
        private System.Windows.Forms.Panel panelHarmChannels;
        private System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBoxHarmonicsLN;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.CheckBox checkBoxHarmonicsNEarth;
        private System.Windows.Forms.CheckBox chkPercOfFund_U;
        private System.Windows.Forms.CheckBox chkPercFund_I;
        private DevExpress.XtraGauges.Win.GaugeControl gaugeControl1;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge stateIndicatorGauge1;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent stateIndicatorComponent1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private DevExpress.XtraGauges.Win.GaugeControl gaugeControl2;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge stateIndicatorGauge2;
        private DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent stateIndicatorComponent2;
        private System.Windows.Forms.Button btnReboot;
        private DevExpress.XtraEditors.SimpleButton btnTest;
        private DevExpress.XtraEditors.LabelControl lblEvents;
        private System.Windows.Forms.TextBox textBoxNoOfTransients;
        private DevExpress.XtraEditors.LabelControl lblReports;
      


       

        /// <summary>
        /// Only records the new state; it takes effect on the next DrawHarmonics, which clears and
        /// recreates every pane and would otherwise lose the zoom.
        /// </summary>
        void zedGraphControl_Harmonics_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            harmUserZoomState = newState;
        }


        /// <summary>
        /// With empty inputs the vector graph hides all eight phasor lines and keeps only the three
        /// coloured indicator dots, while the oscilloscope and harmonics views each still get one
        /// empty voltage pane, because their zero-channel case creates a U pane.
        /// </summary>
        private void ResetGraphs()
        {
            DrawVectorGraph(new RealTimeData(), zedPhase, new List<string>());

            DrawOscilloscope(new RealTimeWaveform());
            DrawHarmonics(new RealTimeFlickerHarmonics());
        }

        
        /// <summary>
        /// Lays out one pane as a fixed unit circle, adds three reference dots, then one line from
        /// the origin per channel angle, and finally hides the lines for channels not listed in
        /// channels; rtd supplies the eight phase angles in degrees.
        /// </summary>
        public static void DrawVectorGraph(RealTimeData rtd, ZedGraphControl zed, List<String> channels)
        {
            // Remove the margin
            zed.MasterPane.InnerPaneGap = 0.0f;

            // The curve list is cleared first so repeated calls replace the previous phasors
            // instead of stacking new lines on top of them.
            GraphPane gp = zed.GraphPane;
            // reset everything
            gp.CurveList.Clear();
            gp.Title.IsVisible = false;
            gp.Fill = new Fill(lighterScreen);  // background
            gp.Chart.Fill.IsVisible = false;
            gp.Margin.Left = -4;
            gp.Margin.Right = 6;
            gp.Margin.Bottom = 0;
            gp.Margin.Top = 4;

            // Crossing at 0 draws the axes as a cross through the centre, and the manual -1 to 1
            // range keeps unit-length points filling the chart; with MinAuto and MaxAuto off, the
            // later AxisChange leaves that range untouched.
            gp.XAxis.Cross = 0.0;
            gp.XAxis.Scale.MinAuto = false;
            gp.XAxis.Scale.MaxAuto = false;
            gp.XAxis.Scale.Min = -1;
            gp.XAxis.Scale.Max = 1;
            gp.XAxis.MajorGrid.IsVisible = true;
            // Scale numbers are hidden because only direction matters here: every phasor has
            // length 1, so magnitudes are not shown.
            gp.XAxis.Scale.IsVisible = false;
            gp.XAxis.Title.Text = "";

            gp.YAxis.Cross = 0.0;
            gp.YAxis.Scale.MinAuto = false;
            gp.YAxis.Scale.MaxAuto = false;
            gp.YAxis.Scale.Min = -1;
            gp.YAxis.Scale.Max = 1;
            gp.YAxis.MajorGrid.IsVisible = true;
            gp.YAxis.Scale.IsVisible = false;
            gp.YAxis.Title.Text = "";

            // The eight values are angles in degrees, converted to points by GetPointFromDegree;
            // voltage and current amplitudes are not used.
            double phu1 = rtd.PhU1;
            double phu2 = rtd.PhU2;
            double phu3 = rtd.PhU3;
            double phu4 = rtd.PhU4;
            double phi1 = rtd.PhI1;
            double phi2 = rtd.PhI2;
            double phi3 = rtd.PhI3;
            double phi4 = rtd.PhI4;

            // The reference dots sit at fixed angles measured counter-clockwise from the positive
            // X axis, so 0 puts U1 on the right, 240 puts U2 at (-0.5, -0.87) lower left and 120
            // puts U3 at (-0.5, 0.87) upper left.
            AddIndicator(GetSelectedColor("U1"), 0, gp);
            AddIndicator(GetSelectedColor("U2"), 240, gp);
            AddIndicator(GetSelectedColor("U3"), 120, gp);

            // Each list becomes a two-point segment from the origin to a point on the unit circle,
            // one per channel, in the order U1 to U4 then I1 to I4.
            PointPairList list1 = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();
            PointPairList list5 = new PointPairList();
            PointPairList list6 = new PointPairList();
            PointPairList list7 = new PointPairList();
            PointPairList list8 = new PointPairList();

            list1.Add(new PointPair(0, 0));
            list2.Add(new PointPair(0, 0));
            list3.Add(new PointPair(0, 0));
            list4.Add(new PointPair(0, 0));
            list5.Add(new PointPair(0, 0));
            list6.Add(new PointPair(0, 0));
            list7.Add(new PointPair(0, 0));
            list8.Add(new PointPair(0, 0));

            // Example: an angle of 90 gives a point near (0, 1), so that phasor points straight
            // up; 180 gives about (-1, 0).
            PointPair point1 = GetPointFromDegree(phu1);
            PointPair point2 = GetPointFromDegree(phu2);
            PointPair point3 = GetPointFromDegree(phu3);
            PointPair point4 = GetPointFromDegree(phu4);
            PointPair point5 = GetPointFromDegree(phi1);
            PointPair point6 = GetPointFromDegree(phi2);
            PointPair point7 = GetPointFromDegree(phi3);
            PointPair point8 = GetPointFromDegree(phi4);

            list1.Add(point1);
            list2.Add(point2);
            list3.Add(point3);
            list4.Add(point4);
            list5.Add(point5);
            list6.Add(point6);
            list7.Add(point7);
            list8.Add(point8);

            // The curves take their colours from the shared tag table through GetSelectedColor, so
            // a channel without an entry there is drawn in black rather than failing.
            LineItem myCurve1 = gp.AddCurve("", list1, GetSelectedColor("U1"));
            LineItem myCurve2 = gp.AddCurve("", list2, GetSelectedColor("U2"));
            LineItem myCurve3 = gp.AddCurve("", list3, GetSelectedColor("U3"));
            LineItem myCurve4 = gp.AddCurve("", list4, GetSelectedColor("U4"));
            LineItem myCurve5 = gp.AddCurve("", list5, GetSelectedColor("I1"));
            LineItem myCurve6 = gp.AddCurve("", list6, GetSelectedColor("I2"));
            LineItem myCurve7 = gp.AddCurve("", list7, GetSelectedColor("I3"));
            LineItem myCurve8 = gp.AddCurve("", list8, GetSelectedColor("I4"));

            // Symbols are switched off so each phasor is a plain line; the indicator dots added
            // earlier keep their circle symbols because they are separate curves.
            myCurve1.Line.Width = myCurve2.Line.Width = myCurve3.Line.Width = myCurve4.Line.Width = myCurve5.Line.Width = myCurve6.Line.Width = myCurve7.Line.Width = myCurve8.Line.Width = 2;
            myCurve1.Symbol.IsVisible = myCurve2.Symbol.IsVisible = myCurve3.Symbol.IsVisible = myCurve4.Symbol.IsVisible = myCurve5.Symbol.IsVisible = myCurve6.Symbol.IsVisible = myCurve7.Symbol.IsVisible = myCurve8.Symbol.IsVisible = false;
            
            


            // All eight lines are always created and only hidden afterwards, matching each channel
            // by exact string equality; an empty list hides all eight, and the indicator dots are
            // never hidden.
            if (!channels.Contains("U1"))
            {
                myCurve1.IsVisible = false;
            }
            if (!channels.Contains("U2"))
            {
                myCurve2.IsVisible = false;
            }
            if (!channels.Contains("U3"))
            {
                myCurve3.IsVisible = false;
            }
            if (!channels.Contains("U4"))
            {
                myCurve4.IsVisible = false;
            }
            if (!channels.Contains("I1"))
            {
                myCurve5.IsVisible = false;
            }
            if (!channels.Contains("I2"))
            {
                myCurve6.IsVisible = false;
            }
            if (!channels.Contains("I3"))
            {
                myCurve7.IsVisible = false;
            }
            if (!channels.Contains("I4"))
            {
                myCurve8.IsVisible = false;
            }


            // Make sure the Axes are rescaled to accommodate the data
            gp.AxisChange(zed.CreateGraphics());

            // Refresh the graph
            ZalraNo.Utils.InvokeHelper.Refresh(zed);
        } 

        /// <summary>
        /// Looks a tag up in the shared colour table; any exception from the lookup, for example a
        /// tag that is not present, is swallowed and black is returned instead.
        /// </summary>
        private static Color GetSelectedColor(string tag)
        {
            try
            {
                return CalrevelLook.ColorsByTag[tag];
            }
            catch
            {
            }
            return Color.Black;
        }

        /// <summary>
        /// Draws a single-point curve shown as a filled circle of size 30; it marks a direction on
        /// the chart rather than plotting data.
        /// </summary>
        private static void AddIndicator(Color color, double degree, GraphPane gp)
        {
            PointPair pp = GetPointFromDegree(degree);
            // At 0 degrees the point is exactly (1, 0), on the right edge of the fixed -1 to 1
            // range, so it is pulled in to 0.95 to move the large dot inward; the exact comparison
            // matches the 0-degree call made in DrawVectorGraph.
            if (pp.X == 1)
            {
                pp.X = 0.95;
            }
            PointPairList indicatorList = new PointPairList();
            indicatorList.Add(pp);
            LineItem myCurve = gp.AddCurve("", indicatorList, color);
            myCurve.Symbol.Type = SymbolType.Circle;
            myCurve.Symbol.Size = 30;
            myCurve.Symbol.Fill = new Fill(color);
        }

        /// <summary>
        /// Converts degrees to radians and returns (cos, sin), a point on the unit circle measured
        /// counter-clockwise from the positive X axis; for example, 120 degrees gives about 2.094
        /// rad and the point (-0.5, 0.866).
        /// </summary>
        private static PointPair GetPointFromDegree(double degree)
        {
            double radian = Math.PI * degree / 180.0;
            double y = Math.Sin(radian);
            double x = Math.Cos(radian);

            return new PointPair(x, y);
        }

        // End of Vector Graph

        // OScillopgraph

        private void DrawOscilloscope(RealTimeWaveform rtWave)
        {
            // Clearing the pane list on every call means the panes are rebuilt from the current
            // channel set, so a channel that disappears also loses its pane.
            this.zedWaveform.MasterPane.PaneList.Clear();
            this.zedWaveform.MasterPane.Fill = new Fill(CalrevelLook.Lighter);

            // Any exception while building, for example a missing colour tag or a sample that is
            // not a boxed double, is swallowed, and the graph keeps whatever panes were added
            // before the failure.
            try
            {
                // Panes are decided by key prefix only: keys starting with neither "U" nor "I"
                // create no pane and are therefore never drawn.
                bool uPaneWasCreated = false;
                bool iPaneWasCreated = false;

                foreach (string key in rtWave.WaveformsByChannel.Keys)
                {
                    if (key.StartsWith("U"))
                    {
                        uPaneWasCreated = true;
                    }

                    if (key.StartsWith("I"))
                    {
                        iPaneWasCreated = true;
                    }
                }

                // With no channels at all, a voltage pane is still added so the control shows an
                // empty chart; with only current channels, only the current pane appears.
                if (rtWave.WaveformsByChannel.Count == 0 || uPaneWasCreated)
                {
                    GraphPane uPane = new GraphPane();
                    this.zedWaveform.MasterPane.PaneList.Add(uPane);
                    DrawOscilloscopePane(rtWave, uPane, "U");
                }

                if (iPaneWasCreated)
                {
                    GraphPane iPane = new GraphPane();
                    this.zedWaveform.MasterPane.PaneList.Add(iPane);
                    DrawOscilloscopePane(rtWave, iPane, "I");
                }

                // The bitmap's Graphics is used only to measure the layout; SingleRow puts the
                // voltage and current panes side by side.
                Graphics g = Graphics.FromImage(backBufferOsc);

                this.zedWaveform.MasterPane.SetLayout(g, PaneLayout.SingleRow);
                // Make sure the Axes are rescaled to accommodate the data

                // Refresh the graph
                this.zedWaveform.AxisChange();
                // Invalidate queues a normal repaint, while the back buffer is also drawn straight
                // onto the control's surface at (0, 0) right away.
                this.zedWaveform.Invalidate();

                Graphics graphicsObj = SC_Controller.Utilities.InvokeHelper.GetGraphics(this.zedWaveform);
                graphicsObj.DrawImageUnscaled(backBufferOsc, 0, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Plots every channel whose key starts with channelType, using the sample index 0, 1, 2
        /// and so on as X, so X shows sample position rather than time.
        /// </summary>
        private void DrawOscilloscopePane(RealTimeWaveform rtWave, GraphPane graphPane, string channelType)
        {
            graphPane.Fill = new Fill(lighterScreen);
            graphPane.Title.IsVisible = false;

            graphPane.YAxis.Title.FontSpec.Family = graphPane.YAxis.Scale.FontSpec.Family = graphPane.XAxis.Scale.FontSpec.Family = graphPane.Legend.FontSpec.Family = graphPane.Title.FontSpec.Family = "Courier New";

            graphPane.XAxis.MajorGrid.IsVisible = true;
            graphPane.XAxis.Scale.IsVisible = false;
            graphPane.XAxis.Title.IsVisible = false;
            graphPane.YAxis.MajorGrid.IsVisible = true;

            // Any channelType other than "U" gets the current title; DrawOscilloscope only passes
            // "U" or "I".
            if (channelType.Equals("U"))
            {
                graphPane.YAxis.Title.Text = AppTextsCalrevel.VOLTAGE + " (V)";
            }
            else
            {
                graphPane.YAxis.Title.Text = AppTextsCalrevel.CURRENT + " (A)";
            }

            graphPane.YAxis.Title.FontSpec.Size = 16;
            graphPane.Chart.Fill.IsVisible = false;


            foreach (string key in rtWave.WaveformsByChannel.Keys)
            {
                // The prefix test means "U" matches "U1" to "U4"; a key that is just "U" would
                // also match.
                if (key.StartsWith(channelType))
                {
                    // Unlike GetSelectedColor, this lookup has no fallback, so a channel without a
                    // colour entry throws and the caller's catch stops the rest of the drawing.
                    Color color = CalrevelLook.ColorsByTag[key];
                
                    PointPairList list = new PointPairList();

                    double i = 0;
                    foreach (object o in rtWave.WaveformsByChannel[key])
                    {
                        // The cast unboxes, so each element must be a boxed double; a boxed float
                        // or int throws InvalidCastException, which ends up in DrawOscilloscope's
                        // catch.
                        double value = (double)o;
                        list.Add(i++, value);
                    }

                    LineItem myCurve = graphPane.AddCurve(key, list, color, SymbolType.None);
                    myCurve.Line.Width = 2f;

                }


            }

           
        }

        // Harmonics

      

        private void DrawHarmonics(RealTimeFlickerHarmonics rt)
        {
            // Panes are cleared and rebuilt on every call, just as in DrawOscilloscope; the user's
            // zoom is carried over separately through harmUserZoomState.
            this.zedGraphControl_Harmonics.MasterPane.PaneList.Clear();
            this.zedGraphControl_Harmonics.MasterPane.Fill = new Fill(CalrevelLook.Lighter);
            // Point-value tooltips are switched on so that hovering a bar shows the string tag
            // given to each point in DrawHarmonicsPane, which holds the channel, the harmonic
            // order and the absolute value.
            this.zedGraphControl_Harmonics.IsShowPointValues = true;
            try
            {
                bool uPaneWasCreated = false;
                bool iPaneWasCreated = false;

                foreach (string key in rt.IndHarmsByChannel.Keys)
                {
                    if (key.StartsWith("U"))
                    {
                        uPaneWasCreated = true;
                    }

                    if (key.StartsWith("I"))
                    {
                        iPaneWasCreated = true;
                    }
                }

                // As in the oscilloscope, zero channels still produce one empty voltage pane, and
                // only current keys produce only the current pane.
                if (rt.IndHarmsByChannel.Count == 0 || uPaneWasCreated)
                {
                    GraphPane uPane = new GraphPane();
                    this.zedGraphControl_Harmonics.MasterPane.PaneList.Add(uPane);
                    // The harmonic count is fixed at 50 for both panes, which sets the X range in
                    // DrawHarmonicsPane; the number of bars actually drawn comes from each
                    // channel's list length.
                    DrawHarmonicsPane(rt, 50, uPane, "U");
                }

                if (iPaneWasCreated)
                {
                    GraphPane iPane = new GraphPane();
                    this.zedGraphControl_Harmonics.MasterPane.PaneList.Add(iPane);
                    DrawHarmonicsPane(rt, 50, iPane, "I");
                }

                // As in DrawOscilloscope, this Graphics only measures the SingleRow layout before
                // the back buffer is drawn onto the control.
                Graphics g = Graphics.FromImage(backBufferHarmonics);


                this.zedGraphControl_Harmonics.MasterPane.SetLayout(g, PaneLayout.SingleRow);
                // Make sure the Axes are rescaled to accommodate the data

                // Refresh the graph
                this.zedGraphControl_Harmonics.AxisChange();
                this.zedGraphControl_Harmonics.Invalidate();

                Graphics graphicsObj = SC_Controller.Utilities.InvokeHelper.GetGraphics(this.zedGraphControl_Harmonics);
                graphicsObj.DrawImageUnscaled(backBufferHarmonics, 0, 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one bar series per channel with the matching prefix, plotting either absolute
        /// magnitudes or percent of the fundamental depending on that pane's checkbox, and then
        /// reapplies any stored user zoom.
        /// </summary>
        private void DrawHarmonicsPane(RealTimeFlickerHarmonics rt, int noOfHarmonics, GraphPane graphPane, string channelType)
        {

            

            graphPane.Fill = new Fill(lighterScreen);

            graphPane.YAxis.Title.FontSpec.Family = graphPane.YAxis.Scale.FontSpec.Family = graphPane.XAxis.Scale.FontSpec.Family = graphPane.Legend.FontSpec.Family = graphPane.Title.FontSpec.Family = "Courier New";
                

            graphPane.Legend.Fill.IsVisible = false;
            graphPane.Legend.Border.IsVisible = false;
            graphPane.Title.Text = AppTextsCalrevel.INDIVIDUAL_HARMONICS;

            // Voltage and current panes choose their mode independently, so one can show
            // percentages while the other shows absolute values.
            bool usingPercenFund = channelType.Equals("U") ? chkPercOfFund_U.Checked : chkPercFund_I.Checked;

            if (usingPercenFund)
            {
                // The title is always built from the voltage text first; the current pane gets its
                // wording from the Replace step below.
                graphPane.YAxis.Title.Text = AppTextsCalrevel.VOLTAGE + AppTextsCalrevel.VOLTAGE_PERC_OF_FUNDAMENTAL;
            }
            else
            {
                graphPane.YAxis.Title.Text = AppTextsCalrevel.VOLTAGE;
            }

            // Swapping the voltage word for the current word reuses the same two title forms for
            // the current pane instead of building separate strings.
            if (channelType.Equals("I"))
            {
                graphPane.YAxis.Title.Text = graphPane.YAxis.Title.Text.Replace(AppTextsCalrevel.VOLTAGE, AppTextsCalrevel.CURRENT);
            }

            graphPane.YAxis.IsVisible = true;
            graphPane.XAxis.Title.IsVisible = false;
            // With 50 harmonics the maximum is 51, so the last bar, at X = 50, is not drawn on the
            // chart edge; major ticks fall every 5 orders and minor ticks every order.
            graphPane.XAxis.Scale.Max = noOfHarmonics + 1;
            graphPane.XAxis.Scale.MajorStep = 5; // majorscal

            graphPane.XAxis.Scale.MinorStep = 1; // minorscal
            graphPane.Chart.Fill.IsVisible = false;


            foreach (string key in rt.IndHarmsByChannel.Keys)
            {
                if (key.StartsWith(channelType))
                {

                    Color color = CalrevelLook.ColorsByTag[key];
                    // The bar border uses the channel colour passed through
                    // ChangeColorWithLimitsCheck with -50 for each component, giving an outline
                    // distinct from the solid fill.
                    Color labelColor = CalrevelLook.ChangeColorWithLimitsCheck(color, -50, -50, -50);

                    PointPairList list = new PointPairList();

                    // Harmonic orders are numbered from 1, so list element 0 is plotted at X = 1.
                    int i = 1;
                    // In percent-of-fundamental mode every bar is divided by element 0, the
                    // fundamental, and a zero fundamental draws them as zero. An empty list
                    // throws here. The throw is swallowed by the catch in
                    // DrawHarmonics, so that pane simply stays blank.
                    double firstHarm = rt.IndHarmsByChannel[key][0];

                    foreach (object o in rt.IndHarmsByChannel[key])
                    {
                        double harm = (double)o;
                        // Example in percent mode: a fundamental of 230 and a 5th harmonic of 6.9
                        // give 6.9 / 230 * 100 = 3, so the bar at X = 5 has height 3.
                        double value = usingPercenFund ? (firstHarm != 0 ? harm / firstHarm * 100 : 0) : harm;

                        // In percent mode the fundamental itself is skipped because it would
                        // always be 100 and dwarf the other bars; in absolute mode every order,
                        // including the fundamental, gets a bar.
                        if ((!usingPercenFund) || i != 1)
                        {
                            // The tooltip text always shows the absolute value with its unit, even
                            // when the bar height is a percentage, for example "U1-5: " followed
                            // by 6.9 formatted by Parser.DoubleToUnit with unit "V".
                            string label = key + "-" + i + ": ";

                            string unit = channelType.Equals("U") ? "V" : "A";

                            string v = Parser.DoubleToUnit(harm, unit);
                            label += v;

                            list.Add((double)i, value, label);
                        }
                        
                        

                        i++;
                    }

                    // Several channels in one pane share the same X positions, so ZedGraph's
                    // default clustered layout draws their bars side by side for each harmonic
                    // order.
                    BarItem myCurve = graphPane.AddBar(key, list, color);
                    myCurve.Bar.Fill.Type = FillType.Solid;
                    myCurve.Bar.Border.Color = labelColor;
                    myCurve.Label.IsVisible = true;
                }


            }

            // The same stored zoom is applied to each new pane, voltage or current alike,
            // whichever pane the user zoomed; this happens before DrawHarmonics calls AxisChange.
            if (this.harmUserZoomState != null)
            {
                this.harmUserZoomState.ApplyState(graphPane);
            }
        }
    }
}
