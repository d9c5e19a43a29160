using System;
using System.Collections.Generic;
using ZalraNo.Model.Event;

namespace ZalraNo.Parsing
{
    /// <summary>Builds instrument data files (MPQ) from data held elsewhere.</summary>
    public static class Printer
    {
        /// <summary>
        /// An MPQ holding the events in time order (numbered from 0), the data recorded with each
        /// (evData[i] belongs to evs[i]; missing entries are left out), the long-time data, and a
        /// configuration naming the meters' models and serial numbers (';'-separated lists).
        /// </summary>
        public static MPQ MakeMPQFromData(List<Event> evs, List<RecordedEventData> evData, List<LongTimeData> ltds,
            string modelNames, string serials)
        {
            MPQ mpq = new MPQ();
            List<int> order = new List<int>();
            for (int i = 0; i < evs.Count; i++)
                order.Add(i);
            // Stable sort by time, so events of the same time keep their order.
            order.Sort((a, b) => evs[a].Time != evs[b].Time ? evs[a].Time.CompareTo(evs[b].Time) : a.CompareTo(b));
            for (int n = 0; n < order.Count; n++)
            {
                int i = order[n];
                mpq.Events.Add(n, evs[i]);
                if (evData != null && i < evData.Count && evData[i] != null)
                    mpq.EventData.Add(n, evData[i]);
            }
            if (ltds != null)
                mpq.LongTimeData.AddRange(ltds);
            mpq.ModelNames = modelNames ?? "";
            mpq.SerialNumbers = serials ?? "";
            if (!string.IsNullOrEmpty(modelNames))
                mpq.Configuration.MeterModel = modelNames;
            if (!string.IsNullOrEmpty(serials))
                mpq.Configuration.MeterSerial = serials;
            return mpq;
        }
    }
}
