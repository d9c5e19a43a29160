namespace ZalraNo.Model
{
    /// <summary>
    /// The calibration snapshot of the test channels (reply to "?1A"): voltages U1..U3,
    /// currents I1..I4, the G1..G4 inputs and the high-voltage channels HV1..HV3.
    /// </summary>
    public partial class RealTimeTestData
    {
        public double U1_Data { get; set; }
        public double U2_Data { get; set; }
        public double U3_Data { get; set; }
        public double I1_Data { get; set; }
        public double I2_Data { get; set; }
        public double I3_Data { get; set; }
        public double I4_Data { get; set; }
        public double G1_Data { get; set; }
        public double G2_Data { get; set; }
        public double G3_Data { get; set; }
        public double G4_Data { get; set; }
        public double HV1_Data { get; set; }
        public double HV2_Data { get; set; }
        public double HV3_Data { get; set; }
    }
}
