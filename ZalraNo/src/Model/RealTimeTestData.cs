namespace ZalraNo.Model
{
    /// <summary>
    /// The test reading of the "?1A" user command: voltages, currents, G and HV channels.
    /// </summary>
    public class RealTimeTestData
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
