/*
 * Checks that a meter's long-time data fractions are trimmed, grouped by where the meter stood,
 * and merged into one block. Fractions are added under a name and optimized from a start time.
 * They are then split against the meter's location history before one location's list is merged.
 */
using System;
using System.Collections.Generic;
using DomainEntities;
using Xunit;
using ZalraNo.Model.Event;

namespace SuiteTests.Db
{
    public class LtdSplitTests
    {
        static LtdFraction Fraction(MeterWithData mwd, DateTime start, int sampleRate, int noOfValues)
        {
            // Each value takes four bytes, and the name "A" is the key the fraction lists are kept
            // under.
            LongTimeData ltd = new LongTimeData("A", 0x01, "00", "U", "V", sampleRate, start, noOfValues * 4);
            ChannelDataModel ch = new ChannelDataModel();
            for (int i = 0; i < noOfValues; i++)
                ch.addValue(start.Hour + i, false);
            ltd.ChannelData.Add(0, ch);
            return new LtdFraction { Mwd = mwd, Ltd = ltd };
        }

        [Fact]
        public void FractionsAreOptimizedSplitByLocationAndMerged()
        {
            LocationNode north = LocationNode.UserCreate("North"), south = LocationNode.UserCreate("South");
            DateTime day = new DateTime(2021, 5, 1);
            MeterWithData mwd = new MeterWithData(Device.UserCreate());
            mwd.LocationHistory.Add(new MeterLocationInfo(north, day.AddHours(10), day.AddHours(12)));
            mwd.LocationHistory.Add(new MeterLocationInfo(south, day.AddHours(12), DateTime.MaxValue));

            // 10:00 has 4 of its 6 ten-minute values; 11:00 is complete; 12:00 lies in the next location;
            // an old fraction ending before the start is dropped by Optimize.
            mwd.AddLtdFractionDb(Fraction(mwd, day.AddHours(12), 600, 6));
            mwd.AddLtdFractionDb(Fraction(mwd, day.AddHours(10), 600, 4));
            mwd.AddLtdFractionDb(Fraction(mwd, day.AddHours(11), 600, 6));
            mwd.AddLtdFractionDb(Fraction(mwd, day.AddHours(2), 600, 6));
            mwd.LtdFractionListsUnoptimized["A"].Optimize(day.AddHours(10));
            mwd.SplitLtdFractionLists();

            List<LtdFractionList> parts = mwd.GetLtdFractions("A");
            // North covers 10:00 to 12:00 and gets the 10:00 and 11:00 fractions; South gets the
            // 12:00 one.
            Assert.Equal(2, parts.Count);
            Assert.Same(north, parts[0].Location);
            Assert.Same(south, parts[1].Location);
            Assert.Equal(2, parts[0].Count);

            parts[0].FilledWithData = true;
            LongTimeData merged = parts[0].ToLongTimeData();
            List<double> values = merged.ChannelData[0].Values;
            // Two hours at 600 s give 12 slots: 10, 11, 12, 13, two NaN gaps, then 11 to 16.
            // Twelve values of 4 bytes make the 48 of DataLength.
            Assert.Equal(12, values.Count);
            Assert.Equal(13, values[3]);
            Assert.True(double.IsNaN(values[4]) && double.IsNaN(values[5]));
            Assert.Equal(11, values[6]);
            Assert.Equal(48, merged.DataLength);
        }
    }
}
