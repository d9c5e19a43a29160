/*
 * Keeps per-location meter installation histories: each LocationNode has a MeterHistory list of
 * LocationMeterInfo entries, each giving a meter's install and uninstall time at that node.
 * Queries gather entries by meter across the whole tree, or by node and time window. Install and
 * uninstall edit these lists directly, and CheckForClashes reports overlapping entries per
 * location and per meter. The two internal converters map a node's history to and from database
 * rows that store only install times, where a row with DeviceId 0 marks a gap.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using DaMetDac;
using DomainEntities;
using DaMetDac.DbObjects;


namespace BoMetDac
{
    public static class BoLocMeterHistory
    {
        public static List<LocationMeterInfo>
            GetLocationHistory(MeterWithData mwd, LocationTreeList locTree)
        {
            List<LocationMeterInfo> allHist = new List<LocationMeterInfo>();
            foreach (LocationNode ln in locTree)
            {
                foreach(LocationMeterInfo lmi in ln.MeterHistory)
                {
                    if (lmi.Meter == mwd)
                    {
                        allHist.Add(lmi);
                    }
                }
            }
            // Sorted with the same comparer InstallMeter uses, so per-meter lists and node lists
            // share one order.
            allHist.Sort(new LocationMeterInfoComparer());
            return allHist;
        }

        public static List<LocationMeterInfo> 
            GetLocationHistory(MeterWithData mwd, LocationTreeList locTree, DateTime from, DateTime to)
        {
            List<LocationMeterInfo> alllHist = GetLocationHistory(mwd, locTree);
            List<LocationMeterInfo> hist = new List<LocationMeterInfo>();
            foreach (LocationMeterInfo lmi in alllHist)
            {
                // Keeps entries that overlap the window; merely touching does not count. For
                // example, an entry ending at 12:00 is dropped for a window starting at 12:00.
                if (lmi.DeviceUninstallTime > from && lmi.DeviceInstallTime < to)
                {
                    hist.Add(lmi);
                }
            }
            return hist;
        }

        public static LocationMeterInfo GetCurrentLocation(MeterWithData mwd, LocationTreeList locTree)
        {
            if (locTree != null)
            {
                foreach (LocationNode ln in locTree)
                {
                    // Only the last entry of each node is checked, and it is current when its
                    // uninstall time is later than the local time now. The first matching node
                    // wins.
                    if (ln.MeterHistory.Count > 0)
                    {
                        LocationMeterInfo lmi = ln.MeterHistory[ln.MeterHistory.Count - 1];
                        if (lmi.Meter.Equals(mwd) &&
                            lmi.DeviceUninstallTime > DateTime.Now)
                        {
                            return lmi;
                        }
                    }
                }
            }
            return null;
        }

        public static MeterWithData GetInstalledMeter(LocationNode loc, DateTime time)
        {
            MeterWithData installed = null;
            foreach (LocationMeterInfo inst in loc.MeterHistory)
            {
                // Install time is inclusive and uninstall time exclusive: an entry from 10:00 to
                // 12:00 matches 10:00 but not 12:00. Returns null when no entry covers the time.
                if (inst.DeviceInstallTime <= time &&
                    inst.DeviceUninstallTime > time)
                {
                    return inst.Meter;
                }
            }
            return installed;
        }

        public static List<LocationMeterInfo> 
            GetMeterHistory(LocationNode loc, DateTime from, DateTime to)
        {
            List<LocationMeterInfo> retVal = new List<LocationMeterInfo>();
            foreach (LocationMeterInfo lmi in loc.MeterHistory)
            {
                if (lmi.DeviceUninstallTime > from && lmi.DeviceInstallTime < to)
                {
                    retVal.Add(lmi);
                }
            }
            return retVal;
        }

        public static List<MeterWithData> 
            GetInstalledMeters(LocationNode loc, DateTime from, DateTime to)
        {
            List<MeterWithData> retVal = new List<MeterWithData>();
            foreach(LocationMeterInfo lmi in GetMeterHistory(loc, from, to))
            {
                // Entries without a meter are left out.
                if (lmi.Meter != null)
                {
                    retVal.Add(lmi.Meter);
                }
            }
            return retVal;
        }

        // If history is sorted on installtime than a clash can only
        //    occur at the joints between two succeeding items in history.
        //    Assuming no null data in cracks, a clash is when the later installtime is
        //    less than the earlier uninstalltime
        private static List<LmiClash> CheckForClashes(List<LocationMeterInfo> history, bool meterLocationHistory)
        {
            List<LmiClash> clashes = new List<LmiClash>();
            LocationMeterInfo prevLmi = null;
            foreach (LocationMeterInfo lmi in history)
            {
                // check prev with this
                if (prevLmi != null)
                {
                    // Equal times are not a clash: an entry ending at 12:00 followed by one
                    // starting at 12:00 passes, while one starting at 11:00 is reported.
                    if (prevLmi.DeviceUninstallTime > lmi.DeviceInstallTime)
                    {
                        // The flag is true when the list is one meter's history across locations
                        // and false for one location's history, as the callers pass it.
                        clashes.Add(new LmiClash(prevLmi, lmi, meterLocationHistory));
                    }
                }
                prevLmi = lmi;
            }
            return clashes;
        }

        public static void InstallMeter(LocationNode location, LocationMeterInfo lmi)
        {
            // Appends and re-sorts. Neighbouring entries are not shortened, so an overlapping
            // install is left for CheckForClashes to report.
            location.MeterHistory.Add(lmi);
            location.MeterHistory.Sort(new LocationMeterInfoComparer());
        }

        public static void InstallMeter(LocationNode location, 
            MeterWithData mwd, DateTime installTime)
        {
            LocationMeterInfo lmi = new LocationMeterInfo(mwd, installTime, location);
            InstallMeter(location, lmi);
        }

        public static List<LmiClash> CheckForClashes(LocationTreeList locTree)
        {
            // Keyed by serial number, this records which meters' histories were already checked,
            // so each meter is checked once however many entries it has.
            Dictionary<string, MeterWithData> mhDict = new Dictionary<string, MeterWithData>();
            List<LmiClash> clashes = new List<LmiClash>();
            foreach (LocationNode loc in locTree)
            {
                // check locations history
                List<LmiClash> clashingHistories;
                clashingHistories = CheckForClashes(loc.MeterHistory, false);
                clashes.AddRange(clashingHistories);
            }
            foreach (LocationNode loc in locTree)
            {
                foreach (LocationMeterInfo lmi in loc.MeterHistory)
                {
                    // An entry with a null Meter throws here.
                    if (!mhDict.ContainsKey(lmi.Meter.Meter.SerialNumber))
                    {
                        List<LocationMeterInfo> mh = GetLocationHistory(lmi.Meter, locTree);
                        // check meter history
                        List<LmiClash> clashingHistories;
                        clashingHistories = CheckForClashes(mh, true);
                        clashes.AddRange(clashingHistories);
                        mhDict[lmi.Meter.Meter.SerialNumber] = lmi.Meter;
                    }
                }
            }
            return clashes;
        }

        /// <summary>
        /// Rebuilds one node's entries from its rows, which must be in install order. Each row ends
        /// the previous entry at its own install time, and rows with DeviceId 0 or an unknown
        /// device start no entry. For example, rows 7 at Jan 1, 0 at Mar 1 and 9 at Apr 1 give
        /// meter 7 from Jan 1 to Mar 1 and meter 9 from Apr 1. Throws if a row belongs to another
        /// location.
        /// </summary>
        internal static List<LocationMeterInfo> 
            DbLocMInfoToLocMInfo(List<DbLocMeterInfo> dbList,  MwdList meters, 
            LocationNode loc)
        {
            List<LocationMeterInfo> locMInfoList = new List<LocationMeterInfo>();
            LocationMeterInfo lmi = null;
            foreach (DbLocMeterInfo dbLmi in dbList)
            {
                if (dbLmi.LocationId != loc.DbId)
                {
                    throw new Exception("Expected location Id " + loc.DbId +
                        ", found " + dbLmi.LocationId);
                }
                if (lmi != null)
                {
                    lmi.DeviceUninstallTime = dbLmi.DeviceInstallTime;
                }
                if (dbLmi.DeviceId > 0)
                {
                    MeterWithData mwd = meters.GetByDeviceId(dbLmi.DeviceId);
                    if (mwd == null)
                    {
                        lmi = null;
                    }
                    else
                    {
                        LocationMeterInfo newLmi =
                            new LocationMeterInfo(mwd, dbLmi.DeviceInstallTime, loc);
                        newLmi.Comment = dbLmi.Comment;
                        locMInfoList.Add(newLmi);
                        lmi = newLmi;
                    }
                } else
                {
                    lmi = null;
                }
            }
            return locMInfoList;
        }

        /// <summary>
        /// Inverse of DbLocMInfoToLocMInfo: one row per entry, plus a DeviceId 0 filler row at the
        /// previous uninstall time whenever a gap comes before the next install, and one after the
        /// last entry unless it ends at DateTime.MaxValue. For example, meter 7 from Jan 1 to Mar 1
        /// then meter 9 from Apr 1 with no end gives rows 7 at Jan 1, 0 at Mar 1 and 9 at Apr 1.
        /// </summary>
        internal static List<DbLocMeterInfo> LocMInfoToDbLocMInfo(List<LocationMeterInfo> list)
        {
            List<DbLocMeterInfo> retList = new List<DbLocMeterInfo>();
            LocationMeterInfo prev = null;
            foreach (LocationMeterInfo lmi in list)
            {
                if (prev != null)
                {
                    // Overlapping or touching entries get no filler, since the next row's install
                    // time already ends the previous entry.
                    if (prev.DeviceUninstallTime < lmi.DeviceInstallTime)
                    {
                        retList.Add(MakeDbLocMIFiller(prev, lmi.DeviceInstallTime));
                    }
                }
                DbLocMeterInfo dbLmi = new DbLocMeterInfo();
                dbLmi.DeviceId = lmi.Meter.DeviceId;
                dbLmi.DeviceInstallTime = lmi.DeviceInstallTime;
                dbLmi.LocationId = lmi.LocationId;
                dbLmi.Comment = lmi.Comment;

                retList.Add(dbLmi);
                prev = lmi;
            }
            if (prev != null)
            {
                if (prev.DeviceUninstallTime < DateTime.MaxValue)
                {
                    retList.Add(MakeDbLocMIFiller(prev, DateTime.MaxValue));
                }
            }
            return retList;
        }

        private static DbLocMeterInfo MakeDbLocMIFiller(LocationMeterInfo lastLmi, 
            DateTime fillerEnd)
        {
            // A filler starts at the previous entry's uninstall time and carries no device and no
            // comment.
            DbLocMeterInfo dbLmi = new DbLocMeterInfo();
            dbLmi.DeviceId = 0;
            dbLmi.DeviceInstallTime = lastLmi.DeviceUninstallTime;
            dbLmi.LocationId = lastLmi.LocationId;
            return dbLmi;
        }

        public static void UninstallAllFrom(LocationNode loc, DateTime uninstallFrom)
        {
            // GetMeterHistory returns a new list, so Uninstall can remove entries from the node
            // inside this loop.
            List<LocationMeterInfo> hist = GetMeterHistory(loc, 
                DateTime.MinValue, DateTime.MaxValue);
            foreach (LocationMeterInfo lmi in hist)
            {
                // Entries starting at or after the time are removed, entries running across it are
                // cut to end there, and earlier entries are left as they are.
                if (lmi.DeviceUninstallTime >= uninstallFrom)
                {
                    if (lmi.DeviceInstallTime >= uninstallFrom)
                    {
                        Uninstall(lmi);
                    }
                    else
                    {
                        lmi.DeviceUninstallTime = uninstallFrom;
                    }
                }
            }
        }

        public static void Uninstall(LocationNode loc, MeterWithData mwd, DateTime uninstallFrom)
        {
            List<LocationMeterInfo> hist = GetMeterHistory(loc,
                DateTime.MinValue, DateTime.MaxValue);
            List<LocationMeterInfo> mHist = new List<LocationMeterInfo>();
            foreach (LocationMeterInfo lmi in hist)
            {
                if (lmi.DeviceUninstallTime >= uninstallFrom &&
                    lmi.Meter.Equals(mwd))
                {
                    mHist.Add(lmi);
                }
            }
            // Throws when the meter has no entry ending at or after the time at this node.
            if (mHist.Count == 0)
            {
                throw new Exception("Meter " + mwd + 
                    " is not installed in location " + loc.Name +
                    " at time " + uninstallFrom);

            }
            foreach (LocationMeterInfo lmi in mHist)
            {
                if (lmi.DeviceInstallTime >= uninstallFrom)
                {
                    Uninstall(lmi);
                }
                else
                {
                    lmi.DeviceUninstallTime = uninstallFrom;
                }
            }
        }

        public static void Uninstall(LocationMeterInfo lmi)
        {
            // Removes the entry from the history of the node it records, not from any list the
            // caller holds.
            lmi.Location.MeterHistory.Remove(lmi);
        }

        internal static void UninstallAll(int devId, LocationTreeList locTree)
        {
            foreach (LocationNode ln in locTree)
            {
                List<LocationMeterInfo> allHist = new List<LocationMeterInfo>();
                foreach (LocationMeterInfo lmi in ln.MeterHistory)
                {
                    if (lmi.DeviceId == devId)
                    {
                        allHist.Add(lmi);
                    }
                }
                // Entries are collected first and removed afterwards, since a List cannot be
                // changed while a foreach runs over it.
                foreach (LocationMeterInfo lmi in allHist)
                {
                    ln.MeterHistory.Remove(lmi);
                }
            }
        }
    }
}
