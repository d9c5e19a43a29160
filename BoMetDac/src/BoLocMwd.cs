/*
 * Loads and saves the location tree together with its meters. Loading reads the devices, sorts
 * them and builds the tree. It then turns each node's stored meter history into entries linked to
 * those meters, and rebuilds each meter's location history from the tree so both views agree.
 * Saving runs in one SQL transaction. Devices are first deleted, created or updated according to
 * their user flags, then the tree is rewritten: removed nodes are deleted, every location-meter
 * row is deleted and recreated, and nodes are created or updated while the parent relation is
 * disabled.
 */
using System.Collections.Generic;
using DaMetDac;
using DaMetDac.DbObjects;
using DomainEntities;
using System.Data.SqlClient;

namespace BoMetDac
{
    public static class BoLocMwd
    {
        public static LocationTreeList GetLocationTree(MwdList meters)
        {
            try
            {
                // With no list given, every device is loaded from the database.
                if (meters == null)
                    meters = GetMeters();
                // The list is sorted with MeterComparer before it is handed to the history
                // conversion below.
                meters.Sort(new MeterComparer());
                var result = DaLocation.GetLocationTree();

                var locTree = result.LocationTree;
                // Each node's MeterHistory is replaced by its stored rows converted into entries
                // that point at meters from this list.
                foreach (var lmi in result.LocationMeterInfos.Keys)
                {
                    lmi.MeterHistory = BoLocMeterHistory.DbLocMInfoToLocMInfo(result.LocationMeterInfos[lmi],
                                                                              meters,
                                                                              lmi);
                }
                // Builds the reverse links, from meter to locations, out of the histories just
                // set.
                UpdateMeterLocationHistories(locTree, meters);
                return locTree;

            }
            catch (System.Exception)
            {
                throw;
            }
        }

        

        public static void UpdateMeterLocationHistories(LocationTreeList locTree, MwdList mwdList)
        {
            try
            {
                foreach (MeterWithData mwd in mwdList)
                {
                    // Clearing first makes repeated calls rebuild the histories instead of
                    // appending duplicates.
                    mwd.LocationHistory.Clear();
                }
                foreach (LocationNode node in locTree)
                {
                    for (int i = 0; i < node.MeterHistory.Count; i ++)
                    {
                        var locMHist = node.MeterHistory[i];
                        var mwd = locMHist.Meter;

                        if (mwd != null)
                        {
                            // Each history entry gives its meter a location record with the same
                            // install and uninstall times.
                            mwd.LocationHistory.Add(new MeterLocationInfo(node, locMHist.DeviceInstallTime,
                                                                          locMHist.DeviceUninstallTime));
                        }
                    }
                }
                foreach (MeterWithData mwd in mwdList)
                {
                    // Each meter's location history is sorted with MeterLocationInfoComparer once
                    // all nodes have been visited.
                    mwd.LocationHistory.Sort(new MeterLocationInfoComparer());

                }
            }
            catch
            {
                throw;
            }
        }
        

        public static LocationTreeList GetLocationTreeWithMeters()
        {
            return GetLocationTree(null);
        }

        public static MwdList GetMeters()
        {
            try
            {
                var mwdList = DaDevice.GetAll();

                return GetMwdList(mwdList);
            }
            catch
            {
                throw;
            }
        }

        private static MwdList GetMwdList(List<Device> devices)
        {
            var mwdList = new MwdList();

            foreach (Device dev in devices)
            {
                mwdList.Add(new MeterWithData(dev));
            }
            return mwdList;
        }

        public static void UpdateLocationsAndMeters(LocationTreeList locTree, MwdList meters)
        {
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    foreach (MeterWithData mwd in meters)
                    {
                        var dev = mwd.Meter;

                        // A device flagged both created and deleted is skipped entirely, so it is
                        // never inserted. Otherwise the delete flag is checked before the create
                        // flag.
                        if (!(dev.CreatedByUser && dev.DeletedByUser))
                        {
                            if (dev.DeletedByUser)
                            {
                                DaDevice.Delete(dev.Id, conn, trans);
                            }

                            else if (dev.CreatedByUser)
                            {
                                // The id returned by Create is stored on the device, so a later
                                // save takes the update branch.
                                dev.SetId(DaDevice.Create(dev, conn, trans));
                            }
                            else
                            {
                                DaDevice.Update(dev, conn, trans);
                            }
                        }
                    }
                    // Devices and tree share the transaction. Commit is reached only if every step
                    // succeeds, and disposing the uncommitted transaction rolls all of it back.
                    UpdateTree(locTree, conn, trans);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Only updates existing nodes, each in one shared transaction. No nodes are created or
        /// deleted, and location-meter rows are left untouched.
        /// </summary>
        public static void UpdateTreeNoCreateOrDelete(List<LocationNode> treeAsList)
        {
            using(SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    foreach (LocationNode node in treeAsList)
                    {
                            DaLocation.Update(node, conn, trans);                        
                    }
                    trans.Commit();
                }
            }
        }

        private static void UpdateTree(List<LocationNode> treeAsList, SqlConnection conn, SqlTransaction trans)
        {
            // Reads the current nodes inside the transaction so they can be compared with the new
            // tree.
            var oldTreeAsList = DaLocation.GetLocations(conn, trans);

            // The parent relation stays disabled while rows are deleted and rewritten and is
            // re-enabled at the end. If a step throws, the re-enable is skipped and nothing is
            // committed.
            DaLocation.DisableParentRelation(conn, trans);
            
            
            var deletedNodes = GetDeletedNodeIds(treeAsList, oldTreeAsList);
            foreach (LocationNode node in treeAsList)
            {
                // Any node with DbId 0 has FixDbIdZeroHack called on it. Id 0 is queued for
                // deletion once, however many such nodes there are.
                if (node.DbId == 0)
                {
                    node.FixDbIdZeroHack();
                    if (!deletedNodes.Contains(0))
                    {
                        deletedNodes.Add(0);
                    }
                }
            }
            foreach (long delId in deletedNodes)
            {
                DaLocation.Delete(delId,conn, trans);
            }
            
            // All location-meter rows are removed here and recreated below from each node's
            // MeterHistory.
            DaLocationMeterInfo.DeleteAll(conn, trans);    

                        
            foreach (LocationNode node in treeAsList)
            {
                // Nodes flagged as created by the user are inserted, and all others are updated.
                if (node.CreatedByUser)
                {
                    DaLocation.Create(node, conn, trans);
                }
                else
                {
                    DaLocation.Update(node, conn, trans);
                }
                var abstList = BoLocMeterHistory.LocMInfoToDbLocMInfo(node.MeterHistory);
                foreach (DbLocMeterInfo dbLoc in abstList)
                {
                    DaLocationMeterInfo.Create(dbLoc, conn, trans);
                }
            }
            DaLocation.EnableParentRelation(conn, trans);
        }

        /// <summary>
        /// Returns the DbIds of current nodes that have no node with the same DbId in the new tree.
        /// For example, current {1,2,3} and new {1,3,4} give {2}. Each current node scans the whole
        /// new list.
        /// </summary>
        private static List<long> GetDeletedNodeIds(List<LocationNode> newTree, List<LocationNode> currentTree)
        {
            var deleted = new List<long>();
            foreach (LocationNode node in currentTree)
            {
                bool found = false;

                foreach (LocationNode listNode in newTree)
                {
                    if (listNode.DbId == node.DbId)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    deleted.Add(node.DbId);
                }
            }
            return deleted;            
        }

    }
}
