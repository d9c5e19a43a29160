/*
 * Reads events for a measurement point or for a single meter, and passes edits, deletions and new
 * events on to the data layer. The location query splits the time window among the meters
 * installed there and drops report events.
 */
using System;
using System.Collections.Generic;
using DomainEntities;
using DaMetDac;
using ZalraNo.Model.Event;

namespace BoMetDac
{
    public static class BoEvent
    {

        public static List<Event> GetEvents(LocationNode loc, DateTime from, DateTime to)
        {
            List<Event> events = new List<Event>();
            List<LocationMeterInfo> meters = BoLocMeterHistory.GetMeterHistory(loc, from, to);
            for (int i = 0; i < meters.Count; i++)
            {
                LocationMeterInfo lmi = meters[i];
                if (lmi.Meter != null)
                {
                    // Each meter covers the span from its install time up to the next meter's
                    // install time; the first starts at from and the last ends at to. For example,
                    // with meter A and then meter B installed at t, A is queried from from to t
                    // and B from t to to. Entries without a meter query nothing, but they still
                    // bound their neighbours' spans.
                    DateTime thisFrom = i == 0 ? from : lmi.DeviceInstallTime;
                    DateTime thisTo = i == meters.Count - 1 ? to : meters[i + 1].DeviceInstallTime;
                    List<Event> thisEvents = DaEvent.GetEvents(lmi.Meter.DeviceId, thisFrom, thisTo);
                    foreach (Event ev in thisEvents)
                    {
                        if (!ev.IsReport)
                        {
                            events.Add(ev);
                        }
                    }
                }
            }
            return events;
        }

        public static RecordedEventData GetRecordedEventData(long dbId)
        {
            return DaEvent.GetRecordedEventData(dbId);
        }

        public static List<Event> GetEvents(MeterWithData meter, DateTime from, DateTime to)
        {
            return DaEvent.GetEvents(meter.DeviceId, from, to);
        }

        public static List<RecordedEventData> GetEventData(List<Event> events)
        {
            List<RecordedEventData> red = new List<RecordedEventData>();
            // One data layer lookup per event, returned in the same order as the events.
            foreach (Event ev in events)
            {
                red.Add(DaEvent.GetRecordedEventData(ev.DbId));
            }
            return red;
        }

        public static void UpdateComment(long dbId, string comment)
        {
            DaEvent.UpdateComment(dbId, comment);
        }

        public static void UpdateCode(long dbId, string code)
        {
            DaEvent.UpdateCode(dbId, code);
        }

        public static void DeleteEvents(List<long> eventIds)
        {
            DaEvent.DeleteEvents(eventIds);
        }

        public static long StoreEvent(int devId, Event ev)
        {
            return DaMPQ.StoreEvent(devId, ev);
        }
    }
}
