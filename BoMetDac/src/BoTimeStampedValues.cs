/*
 * Stores, deletes and groups StoredValues. Each write call runs in its own transaction, so SetAll
 * stores every value or none. Grouping first buckets values by DbDeviceId. Within each device it
 * then buckets them by StoreType, sorts each bucket with StoredValsTimeComparer and pairs the
 * result with that device's meter from the MwdList.
 */
using System.Collections.Generic;
using DaMetDac;
using DomainEntities;
using System.Data.SqlClient;

namespace BoMetDac
{
    public static class BoTimeStampedValues
    {
        public static void Delete(List<StoredValues> storedVals)
        {
            // Deletion works on database ids, so each value's DbTimeStampedValId is collected and
            // deleted in one call.
            var ids = new List<long>();
            foreach (var val in storedVals)
            {
                ids.Add(val.DbTimeStampedValId);
            }
            DaTimeStampedValues.Delete(ids);
        }

        /// <summary>
        /// The list holds the ids to keep, not the ones to delete.
        /// </summary>
        public static void DeleteAllBut(List<long> storedValIds)
        {
            DaTimeStampedValues.DeleteAllBut(storedValIds);
        }

        public static List<StoredValues> GetAll()
        {
            return DaTimeStampedValues.GetAll();
        }

        public static void Set(StoredValues storedVal)
        {
            try
            {
                using (SqlConnection dbconn = MetDacDbConnection.GetConnection())
                {
                    using (SqlTransaction dbtrans = dbconn.BeginTransaction())
                    {
                        // Commit follows Create directly. If Create throws, the transaction is
                        // disposed uncommitted and rolled back.
                        DaTimeStampedValues.Create(storedVal, dbconn, dbtrans);
                        dbtrans.Commit();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        public static void SetAll(List<StoredValues> storedList)
        {
            try
            {
                using (SqlConnection dbconn = MetDacDbConnection.GetConnection())
                {
                    using (SqlTransaction dbtrans = dbconn.BeginTransaction())
                    {
                        // All creates share one transaction. A failure on any value skips Commit,
                        // which rolls back the values already written in this call.
                        foreach (StoredValues storedVal in storedList)
                        {
                            DaTimeStampedValues.Create(storedVal, dbconn, dbtrans);
                        }
                        dbtrans.Commit();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        public static Dictionary<StoredValues.StoreType, List<StoredValues>> SortByTypeOrderByTime1(
            List<StoredValues> unsorted)
        {
            // A bucket is created the first time a type is seen, and values keep their input order
            // until the sort. Types A, B, A give A with the first and third values and B with the
            // second.
            var sorted = new Dictionary<StoredValues.StoreType, List<StoredValues>>();
            foreach (StoredValues sv in unsorted)
            {
                if (!sorted.ContainsKey(sv.Type))
                {
                    sorted.Add(sv.Type, new List<StoredValues>());
                }
                sorted[sv.Type].Add(sv);
            }
            foreach (List<StoredValues> list in sorted.Values)
            {
                list.Sort(new StoredValsTimeComparer());
            }
            return sorted;
        }

        public static Dictionary<int, List<StoredValues>> SortByDeviceId(List<StoredValues> unsorted)
        {
            // Buckets values by device id in input order, without sorting.
            var sorted = new Dictionary<int, List<StoredValues>>();
            foreach (StoredValues sv in unsorted)
            {
                if (!sorted.ContainsKey(sv.DbDeviceId))
                {
                    sorted.Add(sv.DbDeviceId, new List<StoredValues>());
                }
                sorted[sv.DbDeviceId].Add(sv);
            }
            return sorted;
        }

        public static List<MeterStoredValues> SortMeterTypeOrderTime(List<StoredValues> storedVals, MwdList meters)
        {
            var svsByDeviceId = SortByDeviceId(storedVals);

            var msvsList = new List<MeterStoredValues>();
            // One MeterStoredValues is produced for each distinct device id in the input.
            foreach (int deviceId in svsByDeviceId.Keys)
            {
                // The meter is found with GetByDeviceId and assigned as returned.
                var meter = meters.GetByDeviceId(deviceId);
                var meterList = new MeterStoredValues();
                meterList.Meter = meter;
                meterList.ValuesByTypeTimeSorted = SortByTypeOrderByTime1(svsByDeviceId[deviceId]);
                msvsList.Add(meterList);
            }

            return msvsList;
        }
    }
}
