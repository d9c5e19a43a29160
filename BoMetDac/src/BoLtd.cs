/*
 * Prepares and reads long-time data fractions for meters and locations. The GetEmptyDataAndSplit
 * overloads load empty fraction lists from DaLtdFraction for the needed span, then optimize the
 * meter's unoptimized list for that type and split it. The location and single-meter overloads
 * gather meters and pass them on to the list overload. FillAllAvailable and GetLongTimeData fill
 * fractions with data on demand, skipping lists already filled, and GetLongTimeData also converts
 * them into LongTimeData. Several public methods wrap failures in an exception that names the data
 * type or the measurement point.
 */
using System;
using System.Collections.Generic;
using DaMetDac;
using DomainEntities;
using ZalraNo.Model.Event;

namespace BoMetDac
{
    public static class BoLtd
    {
        [System.Obsolete]
        public static List<LongTimeData> GetLtdsSplitSampleRate(IMeasurementPoint mp, DateTime from, DateTime to,
                                                                string ltdId)
        {
            try
            {
                // This is an exact type test. Only a LocationNode itself takes this branch, and
                // any other type is cast to MeterWithData.
                if (mp.GetType().Equals(typeof (LocationNode)))
                {
                    var loc = (LocationNode) mp;
                    foreach (var mh in loc.MeterHistory)
                    {
                        if (mh.Meter == null)
                            continue;
                        GetEmptyDataAndSplit(mh.Meter, ltdId, from, to);
                    }
                }
                else
                {
                    GetEmptyDataAndSplit((MeterWithData) mp, ltdId, from, to);
                }
                // After preparation, the fraction lists are read back from the point. Each one is
                // filled and split by sample rate, and the results are concatenated in list order.
                var fractionLists = mp.GetLtdFractions(ltdId);
                var allLtds = new List<LongTimeData>();
                foreach (var ltdFractionList in fractionLists)
                {
                    DaLtdFraction.FillWithData(ltdFractionList);
                    var splitLtds = ltdFractionList.ToLtdsSplitSampleRate();
                    allLtds.AddRange(splitLtds);
                }
                return allLtds;
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Failed extract long time data of type " + ltdId + " from " +
                                           mp.ToString(), e);
            }
        }

        /// <summary>
        /// Requests empty fractions only outside the span already held. With none held, the whole
        /// range is requested. With lists spanning days 5 to 20 and a request for days 1 to 31, it
        /// asks for days 1 to 5 and 20 to 31. Gaps between held lists are not requested.
        /// </summary>
        private static void GetEmptyDataAndSplit(MeterWithData mwd, string ltdId, DateTime from, DateTime to)
        {
            var ltdFracLists = mwd.GetLtdFractions(ltdId);
            if (ltdFracLists.Count == 0)
            {
                DaLtdFraction.GetEmptyLtdFractions(mwd, ltdId, from, to);
            }
            else
            {
                if (ltdFracLists[0].Start > from)
                {
                    DaLtdFraction.GetEmptyLtdFractions(mwd, ltdId, from, ltdFracLists[0].Start);
                }

                if (ltdFracLists[ltdFracLists.Count - 1].Stop < to)
                {
                    DaLtdFraction.GetEmptyLtdFractions(mwd, ltdId, ltdFracLists[ltdFracLists.Count - 1].Stop, to);
                }
            }
            OptimizeAndSplit(mwd, ltdId, from);
        }

        private static void OptimizeAndSplit(MeterWithData mwd, string ltdId, DateTime from)
        {
            // Optimizing needs an existing entry for the type, but splitting runs either way.
            if (mwd.LtdFractionListsUnoptimized.ContainsKey(ltdId))
            {
                mwd.LtdFractionListsUnoptimized[ltdId].Optimize(from);
            }
            mwd.SplitLtdFractionLists(ltdId);
        }
        

        public static void GetEmptyDataAndSplit(MwdList meters, List<string> ltdIds, DateTime from, DateTime to)
        {
            try
            {
                // A null type list loads empty fractions for all types instead of the listed ones.
                if (ltdIds == null)
                {
                    DaLtdFraction.GetEmptyLtdFractions(meters, from, to);
                }
                else
                {
                    DaLtdFraction.GetEmptyLtdFractions(meters, ltdIds, from, to);
                }
                foreach (MeterWithData meter in meters)
                {
                    foreach (var ltdId in meter.LtdFractionListsUnoptimized.Keys)
                    {
                        // Only types with at least one unoptimized fraction are optimized and
                        // split.
                        if (meter.LtdFractionListsUnoptimized[ltdId].Count > 0)
                        {
                            OptimizeAndSplit(meter, ltdId, from);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        public static void GetEmptyDataAndSplit(MeterWithData meter, List<string> ltdIds, DateTime from, DateTime to)
        {
            var mwdlist = new MwdList();
            mwdlist.Add(meter);
            GetEmptyDataAndSplit(mwdlist, ltdIds, from, to);
        }

        public static void GetEmptyDataAndSplit(List<LocationNode> locs, List<string> ltdIds, DateTime from, DateTime to)
        {
            try
            {
                // The set ensures that a meter appearing in several locations or history entries
                // is prepared only once.
                var meters = new HashSet<MeterWithData>();
                foreach (var loc in locs)
                {
                    foreach (var mh in loc.MeterHistory)
                    {
                        if (mh.Meter != null)
                        {
                            meters.Add(mh.Meter);
                        }
                    }
                }
                var mwds = new MwdList();
                foreach (var mwd in meters)
                {
                    mwds.Add(mwd);
                }
                GetEmptyDataAndSplit(mwds, ltdIds, from, to);
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Failed to extract empty ltd fractions ", e);
            }
        }



        public static void GetEmptyDataAndSplit(IMeasurementPoint mpoint, string ltdId, DateTime from, DateTime to)
        {
            try
            {
                if (mpoint.GetType().Equals(typeof (LocationNode)))
                {
                    var loc = (LocationNode) mpoint;
                    foreach (var mh in loc.MeterHistory)
                    {
                        if (mh.Meter == null)
                            continue;
                        GetEmptyDataAndSplit(mh.Meter, ltdId, from, to);
                    }
                }
                else
                {
                    GetEmptyDataAndSplit((MeterWithData) mpoint, ltdId, from, to);
                }
                
            }

            catch (System.Exception e)
            {
                throw new System.Exception("Failed to extract empty ltd fractions of type " + ltdId + " from " + mpoint.ToString(), e);
            }
        }
        

        /// <summary>
        /// Lists already marked FilledWithData are skipped, so repeated calls do not reload them.
        /// </summary>
        public static void FillAllAvailable(List<IMeasurementPoint> mPoints, List<string> ltdIds)
        {
            foreach (IMeasurementPoint mpoint in mPoints)
            {
                foreach (var ltdId in ltdIds)
                {
                    var ltdFracLists = mpoint.GetLtdFractions(ltdId);
                    foreach (var ltdFracList in ltdFracLists)
                    {
                        if (!ltdFracList.FilledWithData)
                        {
                            DaLtdFraction.FillWithData(ltdFracList);
                        }
                    }
                }
            }

        }

        public static List<LongTimeData> GetLongTimeData(IMeasurementPoint mpoint, string ltdId, DateTime from, DateTime to)
        {
            try
            {
                var ltdLists = mpoint.GetLtdFractions(ltdId);
                var ltds = new List<LongTimeData>();
                foreach (var ltdList in ltdLists)
                {
                    // The overlap test is strict. A fraction ending exactly at from, or starting
                    // exactly at to, is excluded and never filled.
                    if (ltdList.Stop > from && ltdList.Start < to)
                    {
                        if (!ltdList.FilledWithData)
                        {
                            DaLtdFraction.FillWithData(ltdList);
                        }
                        ltds.Add(ltdList.ToLongTimeData());
                    }
                }
                return ltds;
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Failed to get long time data of type " + ltdId + " from " + mpoint.ToString(), e);
            }
        }

        
        /// <summary>
        /// Passes the period straight to DaLtd.DeleteData.
        /// </summary>
        public static void DeleteData(DateTime from, DateTime to)
        {
            try
            {
                DaLtd.DeleteData(from, to);
            }
            catch
            {
                throw;
            }

               
        }
    }
}
