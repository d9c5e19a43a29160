using System.Collections.Generic;

namespace ZalraNo.Model
{
    /// <summary>
    /// Flicker and THD values, and the individual harmonics (element 0 is order 1) of the asked
    /// channels, as read with "RealTimeFlickerHarmonics".
    /// </summary>
    public class RealTimeFlickerHarmonics
    {
        public Dictionary<string, List<double>> IndHarmsByChannel { get; } = new Dictionary<string, List<double>>();

        public double Ifl_U1 { get; set; }
        public double Ifl_U2 { get; set; }
        public double Ifl_U3 { get; set; }
        public double Pst_U1 { get; set; }
        public double Pst_U2 { get; set; }
        public double Pst_U3 { get; set; }
        public double Plt_U1 { get; set; }
        public double Plt_U2 { get; set; }
        public double Plt_U3 { get; set; }
        public double THD_U1 { get; set; }
        public double THD_U2 { get; set; }
        public double THD_U3 { get; set; }
        public double THD_U4 { get; set; }
        public double THD_I1 { get; set; }
        public double THD_I2 { get; set; }
        public double THD_I3 { get; set; }
        public double THD_I4 { get; set; }
    }
}
