using System;

namespace ZalraNo.Model
{
    /// <summary>
    /// One "RealTime" reading: RMS values (V, A), phase angles in degrees, power (kW, kvar, kVA),
    /// energy (kWh, kvarh, kVAh), frequency, unbalance (%), memory use (a fraction 0..1) and the unit's
    /// clock and stored data range.
    /// </summary>
    public class RealTimeData
    {
        public double U1 { get; set; }
        public double U2 { get; set; }
        public double U3 { get; set; }
        public double U4 { get; set; }
        public double I1 { get; set; }
        public double I2 { get; set; }
        public double I3 { get; set; }
        public double I4 { get; set; }
        public double PhU1 { get; set; }
        public double PhU2 { get; set; }
        public double PhU3 { get; set; }
        public double PhU4 { get; set; }
        public double PhI1 { get; set; }
        public double PhI2 { get; set; }
        public double PhI3 { get; set; }
        public double PhI4 { get; set; }
        public double PowActive { get; set; }
        public double PowReactive { get; set; }
        public double PowApparent { get; set; }
        public double EnergyActive { get; set; }
        public double EnergyReactive { get; set; }
        public double EnergyApparent { get; set; }
        public double Frequency { get; set; }
        public double Unbalance { get; set; }
        public double MemoryUsedPercentage { get; set; }
        public DateTime DataFrom { get; set; }
        public DateTime DataTo { get; set; }
        public DateTime UnitTime { get; set; }
    }
}
