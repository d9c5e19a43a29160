/*
 * Stores MPQ data through DaMPQ together with any device configuration it carries, and builds MPQs
 * from stored events and long-time data. The builders gather distinct meter model names and serial
 * numbers into semicolon-separated strings. They hand these, with the data, to
 * Printer.MakeMPQFromData.
 */
using System;
using System.Collections.Generic;

using ZalraNo.Model.Event;
using ZalraNo.Parsing;
using DaMetDac;
using DomainEntities;

namespace BoMetDac
{
    public static class BoMPQ
    {
        public static void StoreMPQ(Job job, MPQ mpq, List<string> ignoredEventTypes)
        {
            DaMPQ.StoreMPQ(job, mpq, ignoredEventTypes);
            // Here the device id comes from the job location's current meter, whereas the other
            // overload uses the id that DaMPQ.StoreMPQ returns.
            StoreConfiguration(job.Location.CurrentMeter.DeviceId, mpq);
        }

        public static void StoreMPQ(MPQ mpq, List<string> ignoreList)
        {
            StoreConfiguration(DaMPQ.StoreMPQ(mpq, ignoreList), mpq);
        }

        /// <summary>
        /// The MPQ's configuration (when it holds one) is stored at the time of its
        /// current-settings event, unless the device has one stored at that time already.
        /// </summary>
        private static void StoreConfiguration(int devId, MPQ mpq)
        {
            // Nothing is stored when the MPQ has no configuration entries, or when no save point
            // can be derived from it.
            if (mpq.Configuration.Count == 0)
            {
                return;
            }
            ConfigSavePoint config = BoConfiguration.GetConfigurationFromMPQ(mpq);
            if (config != null)
            {
                DaConfiguration.StoreConfiguration(devId, config.ConfigString, config.ConfigTime);
            }
        }

        public static MPQ MakeMPQFromData(List<Event> evs, List<RecordedEventData> evData, 
            List<LongTimeData> ltds, List<MeterWithData> mwds)
        {
            List<string> modelNames = new List<string>();
            List<string> serials = new List<string>();
            foreach (MeterWithData mwd in mwds)
            {
                // Model names come only from meters with a latest configuration naming a model.
                // Each name and serial appears once, in first-seen order.
                if (mwd.LatestConfiguration != null)
                {
                    if (mwd.LatestConfiguration.MeterModel != null)
                    {
                        if (!modelNames.Contains(mwd.LatestConfiguration.MeterModel))
                        {
                            modelNames.Add(mwd.LatestConfiguration.MeterModel);
                        }
                    }
                }
                if (!serials.Contains(mwd.Meter.SerialNumber))
                {
                    serials.Add(mwd.Meter.SerialNumber);
                }
            }
            string modelNameList = SemicolonList(modelNames);
            string serialNoList = SemicolonList(serials);
            return Printer.MakeMPQFromData(evs, evData, ltds, modelNameList, serialNoList);
        }

        private static string SemicolonList(List<string> strings)
        {
            // Joins with ';' between items: ["A", "B", "C"] gives "A;B;C", one item gives that
            // item alone, and an empty list gives an empty string.
            string list = "";
            if (strings.Count > 0)
            {
                list = strings[0];
            }
            for (int ix = 1; ix < strings.Count; ix++)
            {
                list = list + ";" + strings[ix];
            }
            return list;
        }

        public static MPQ MakeMPQFromData(MeterWithData mwd, DateTime from, DateTime to,
            string[] ltdids,
            List<string> eventTypes)
        {
            //read ltds from db now
            List<LongTimeData> ltds = new List<LongTimeData>();
            // Long-time data for each requested id is fetched over the same range and appended in
            // id order.
            foreach (string ltdid in ltdids)
            {
                ltds.AddRange(BoLtd.GetLongTimeData(mwd, ltdid, from, to));
            }
            //read events from db now
            List<Event> events = BoEvent.GetEvents(mwd, from, to);
            // only use the events we want to write
            List<Event> usedEvents = new List<Event>();
            foreach (Event ev in events)
            {
                // Events of other types are dropped before their recorded data is fetched, so only
                // kept events get data.
                if (eventTypes.Contains(ev.EventType))
                {
                    usedEvents.Add(ev);
                }
            }
            List<RecordedEventData> evData = BoEvent.GetEventData(usedEvents);
            return MakeMPQFromData(usedEvents, evData, ltds, new List<MeterWithData>(new MeterWithData[] { mwd }));
        }
    }
}
