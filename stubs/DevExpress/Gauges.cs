// Stand-in for DevExpress.XtraGauges (DevExpress WinForms, not available here): a gauge control
// showing state indicators as lamps whose colour follows StateIndex (1 paused: amber, 2 idle: grey,
// 3 updating: green, anything else: dark grey).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraGauges.Core.Model;
using DevExpress.XtraGauges.Win.Gauges.State;

namespace DevExpress.XtraGauges.Core.Model
{
    public interface IStateIndicator
    {
        int StateIndex { get; set; }
    }
}

namespace DevExpress.XtraGauges.Win.Gauges.State
{
    public class StateIndicatorComponent : Component, IStateIndicator
    {
        int stateIndex;

        /// <summary>Raised when StateIndex changes, so the hosting gauge control repaints.</summary>
        internal event EventHandler StateChanged;

        public int StateIndex
        {
            get { return stateIndex; }
            set
            {
                if (stateIndex == value) return;
                stateIndex = value;
                EventHandler handler = StateChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        internal Color LampColor
        {
            get
            {
                switch (stateIndex)
                {
                    case 1: return Color.Orange;
                    case 2: return Color.Silver;
                    case 3: return Color.LimeGreen;
                    default: return Color.DimGray;
                }
            }
        }
    }

    /// <summary>A gauge holding state indicators.</summary>
    public class StateIndicatorGauge : Component
    {
        public StateIndicatorGauge()
        {
            Indicators = new List<StateIndicatorComponent>();
        }

        public List<StateIndicatorComponent> Indicators { get; private set; }
    }
}

namespace DevExpress.XtraGauges.Win
{
    /// <summary>Draws the indicators of its gauges side by side as round lamps.</summary>
    public class GaugeControl : Control
    {
        readonly HashSet<StateIndicatorComponent> watched = new HashSet<StateIndicatorComponent>();

        public GaugeControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Gauges = new List<StateIndicatorGauge>();
        }

        public List<StateIndicatorGauge> Gauges { get; private set; }

        void IndicatorChanged(object sender, EventArgs e)
        {
            if (!IsHandleCreated) return;
            if (InvokeRequired) BeginInvoke(new MethodInvoker(Invalidate));
            else Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            List<StateIndicatorComponent> lamps = new List<StateIndicatorComponent>();
            foreach (StateIndicatorGauge gauge in Gauges) lamps.AddRange(gauge.Indicators);
            if (lamps.Count == 0) return;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int cell = ClientSize.Width / lamps.Count;
            int size = Math.Max(4, Math.Min(cell, ClientSize.Height) - 4);
            for (int i = 0; i < lamps.Count; i++)
            {
                if (watched.Add(lamps[i])) lamps[i].StateChanged += IndicatorChanged;
                Rectangle r = new Rectangle(i * cell + (cell - size) / 2, (ClientSize.Height - size) / 2, size, size);
                using (Brush b = new SolidBrush(lamps[i].LampColor)) e.Graphics.FillEllipse(b, r);
                e.Graphics.DrawEllipse(Pens.DimGray, r);
            }
        }
    }
}
