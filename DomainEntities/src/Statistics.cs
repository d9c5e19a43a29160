using System;
using System.Collections.Generic;


using static ZalraNo.Model.Event.LongTimeData;
using ZalraNo.Model;

namespace DomainEntities
{
    /// <summary>
    /// Holds the max/min state of a single channel of a device 
    /// including measuring time. Has a LtdType to be able to 
    /// query for different kind of statistics (max/min, minGated)
    /// Equals to one "box" shown in the Statistics box.
    /// </summary>
    public class StatVals
    {
        private LtdType ltdType = LtdType.MinGated;
        private string channelName = "";
        /// <summary>
        /// MinValue/MaxValue sentinels make the first real sample replace both min and max; until
        /// then the times stay at the opposite extremes.
        /// </summary>
        private DateTime minTime = DateTime.MaxValue;
        private DateTime maxTime = DateTime.MinValue;
        private double minVal = double.MaxValue;
        private double maxVal = double.MinValue;

        public LtdType LtdType
        {
            get { return ltdType; }
            set { ltdType = value; }
        }

        public string ChannelName
        {
            get { return channelName; }
            set { channelName = value; }
        }

        public DateTime MinTime
        {
            get { return minTime; }
            set { minTime = value; }
        }

        public DateTime MaxTime
        {
            get { return maxTime; }
            set { maxTime = value; }
        }

        public double MinVal
        {
            get { return minVal; }
            set { minVal = value; }
        }

        public double MaxVal
        {
            get { return maxVal; }
            set { maxVal = value; }
        }

        public override string ToString()
        {
            // The channel name is argument {4} but is printed first.
            return string.Format("{4} max: {0} {1} min: {2} {3}",
                maxVal,
                maxTime,
                minVal,
                minTime,
                channelName);
        }
    }
    
    /// <summary>
    /// Contains the result of the "Data and config statistics"
    /// Max/min States and configuration for a Meter instance
    /// Can be used in a "Telogger" report or to just show it on screen
    /// </summary>
    public class MeterStats
    {
        private MeterInfoModel meter;
        public MeterInfoModel Meter
        {
            get { return meter; }
            set { meter = value; }
        }

        private List<StatVals> stats = new List<StatVals>();
        public List<StatVals> Stats
        {
            get { return stats; }
            set { stats = value; }
        }

        public override string ToString()
        {
            // Meter must be set before calling this, or the call throws.
            string statsString = meter.ToString() + Environment.NewLine;
            // Produces one line per StatVals after the meter line; an empty Stats list gives only
            // the meter line.
            foreach (StatVals s in Stats)
            {
                statsString += s.ToString() + Environment.NewLine;
            }
            return statsString;
        }
    }
}
