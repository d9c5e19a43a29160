using System;
using System.Collections.Generic;

namespace ZalraNo.Model
{
    /// <summary>The 24 hour values of one day.</summary>
    public class OneDayHourValues
    {
        private readonly DateTime day;
        private readonly List<HourValue> hourValues = new List<HourValue>(24);

        public OneDayHourValues(DateTime day)
        {
            this.day = day.Date;
            for (int hour = 0; hour < 24; hour++)
                hourValues.Add(new HourValue());
        }

        public DateTime Day
        {
            get { return day; }
        }

        /// <summary>The hours 0..23 of the day.</summary>
        public List<HourValue> HourValues
        {
            get { return hourValues; }
        }
    }

    /// <summary>
    /// One hour's value: a value, the energy of four channels (NaN when missing) and a status
    /// telling whether the value was read or inserted.
    /// </summary>
    public class HourValue
    {
        public enum StatusCode { READ, INSERTED, MISSING }

        private readonly double[] energyVals = new double[] { double.NaN, double.NaN, double.NaN, double.NaN };
        private StatusCode status = StatusCode.MISSING;

        public double Value1 { get; set; } = double.NaN;

        public double[] EnergyVals_4Channels
        {
            get { return energyVals; }
        }

        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }
    }
}
