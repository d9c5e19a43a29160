/*
 * Reads and writes per-device stored values, groups lists of them, and maps long-time data
 * channels to a stored value type. Reads go straight to the data layer. Writes look up each device
 * and type pair inside a transaction, update the row if it exists and create it otherwise, and
 * commit only after every row is written.
 */
using System;
using System.Collections.Generic;
using DomainEntities;
using DaMetDac;
using static ZalraNo.Model.Event.LongTimeData;
using System.Data.SqlClient;

namespace BoMetDac
{
    public static class BoStoredValues
    {
        public static List<StoredValues> GetAll()
        {
            try
            {
                return DaStoredValues.GetAll();
            }
            catch { throw; }
        }

        public static StoredValues Get(int devId, StoredValues.StoreType storeType)
        {
            StoredValues sv = DaStoredValues.Get(devId, (int)storeType);
            // When nothing is stored yet, a new object carrying only the device id and type is
            // returned, so callers get a non-null value they can fill and pass to Set.
            if (sv == null)
            {
                sv = new StoredValues();
                sv.DbDeviceId = devId;
                sv.Type = storeType;
            }
            return sv;
        }

        public static void Set(StoredValues storedVal)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    using (SqlTransaction tr = conn.BeginTransaction())
                    {
                        // The existence check runs on the same connection and transaction as the
                        // write, so the choice between Update and Create and the write itself
                        // commit together. An exception skips Commit, and disposing the
                        // transaction rolls it back.
                        if (DaStoredValues.Get(storedVal.DbDeviceId, (int)storedVal.Type, conn, tr) != null)
                        {
                            DaStoredValues.Update(storedVal, conn, tr);
                        }
                        else
                        {
                            DaStoredValues.Create(storedVal, conn, tr);
                        }
                        tr.Commit();
                    }
                }
            }
            catch { throw; }
        }

        public static void SetAll(List<StoredValues> storedList)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    using (SqlTransaction tr = conn.BeginTransaction())
                    {
                        // The whole list shares one transaction, so a failure on any entry leaves
                        // none of them stored. A repeated device and type pair is created for its
                        // first entry, and later entries find that row and update it.
                        foreach (StoredValues storedVal in storedList)
                        {
                            if (DaStoredValues.Get(storedVal.DbDeviceId, (int)storedVal.Type, conn, tr) != null)
                            {
                                DaStoredValues.Update(storedVal, conn, tr);
                            }
                            else
                            {
                                DaStoredValues.Create(storedVal, conn, tr);
                            }      
                        }
                        tr.Commit();
                    }
                }
            }
            catch { throw; }
        }

        public static Dictionary<StoredValues.StoreType, List<StoredValues>> SortByType(List<StoredValues> unsorted)
        {
            // Groups values by type, keeping input order within each group; an empty input gives
            // an empty dictionary.
            Dictionary<StoredValues.StoreType, List<StoredValues>> sortedDictionary = new Dictionary<StoredValues.StoreType, List<StoredValues>>();
            foreach (StoredValues val in unsorted)
            {
                if (!sortedDictionary.ContainsKey(val.Type))
                {
                    sortedDictionary.Add(val.Type, new List<StoredValues>());
                }
                sortedDictionary[val.Type].Add(val);
            }
            return sortedDictionary;
        }

        public static Dictionary<int, List<StoredValues>> SortByDeviceId(List<StoredValues> unsorted)
        {
            // Same grouping, keyed by device id.
            Dictionary<int, List<StoredValues>> sortedDictionary = new Dictionary<int, List<StoredValues>>();
            foreach (StoredValues val in unsorted)
            {
                if (!sortedDictionary.ContainsKey(val.DbDeviceId))
                {
                    sortedDictionary.Add(val.DbDeviceId, new List<StoredValues>());
                }
                sortedDictionary[val.DbDeviceId].Add(val);
            }
            return sortedDictionary;
        }

        public static StoredValues.StoreType ConvertLtdChannelToStoreType(LtdType ltdType, string channelName)
        {
            // A cast value outside the named cases; it is returned unchanged when no case below
            // matches the type and channel name.
            StoredValues.StoreType storeType = (StoredValues.StoreType)999999;
            switch (ltdType)
            {
                case LtdType.Voltage:
                    // Prefix tests for voltage, current and power channels are case-sensitive and
                    // run in order, so the first prefix that matches decides.
                    if (channelName.StartsWith("U1"))
                    {
                        storeType = StoredValues.StoreType.VOLTAGE_U1;
                    }
                    else if (channelName.StartsWith("U2"))
                    {
                        storeType = StoredValues.StoreType.VOLTAGE_U2;
                    }
                    else if (channelName.StartsWith("U3"))
                    {
                        storeType = StoredValues.StoreType.VOLTAGE_U3;
                    }
                    break;
                case LtdType.Current:
                    if (channelName.StartsWith("I1"))
                    {
                        storeType = StoredValues.StoreType.CURRENT_I1;
                    }
                    else if (channelName.StartsWith("I2"))
                    {
                        storeType = StoredValues.StoreType.CURRENT_I2;
                    }
                    else if (channelName.StartsWith("I3"))
                    {
                        storeType = StoredValues.StoreType.CURRENT_I3;
                    }
                    else if (channelName.StartsWith("TOT"))
                    {
                        storeType = StoredValues.StoreType.CURRENT_TOT;
                    }
                    break;
                case LtdType.Powers:
                    // A power channel name starting with P, Q or S maps to the total of that
                    // quantity.
                    if (channelName.StartsWith("P"))
                    {
                        storeType = StoredValues.StoreType.POWER_PTOT;
                    }
                    else if (channelName.StartsWith("Q"))
                    {
                        storeType = StoredValues.StoreType.POWER_QTOT;
                    }
                    else if (channelName.StartsWith("S"))
                    {
                        storeType = StoredValues.StoreType.POWER_STOT;
                    }
                    break;
                case LtdType.CosPhi:
                    // Cos phi names are lowercased first, so "U1 Cos" and "u1 cos phi" both give
                    // COS_PHI_U1.
                    if (channelName.ToLower().StartsWith("u1 cos"))
                    {
                        storeType = StoredValues.StoreType.COS_PHI_U1;
                    }
                    else if (channelName.ToLower().StartsWith("u2 cos"))
                    {
                        storeType = StoredValues.StoreType.COS_PHI_U2;
                    }
                    else if (channelName.ToLower().StartsWith("u3 cos"))
                    {
                        storeType = StoredValues.StoreType.COS_PHI_U3;
                    }
                    break;
            }
            return storeType;
        }
    }
}
