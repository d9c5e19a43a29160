/*
 * Loads jobs due to run and rebuilds each location's in-memory job list by pairing stored
 * location-schema links with schemas. It records job progress and outcome through DaJob, and saves
 * schemas and jobs together in one transaction. GetJobs clears every node's Jobs before refilling
 * it, so it can be called repeatedly on the same tree.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using ZalraNo.Model;

using DomainEntities;
using DaMetDac;
using DaMetDac.DbObjects;

namespace BoMetDac
{
    public static class BoJob
    {
        public static List<Job> GetJobsToRun()
        {
            try
            {
                return DaJob.GetJobs();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void GetJobs(LocationTreeList tree)
        {
            SchemaList allSchemas = GetAllSchemas();
            GetJobs(tree, allSchemas);
        }

        public static void GetJobs(LocationTreeList tree, SchemaList schemas)
        {
            foreach (LocationNode loc in tree)
            {
                loc.Jobs.Clear();
            }
            List<DbLocationSchema> locSchemas = DaJob.GetLocationSchemas();
            foreach (DbLocationSchema locSchema in locSchemas)
            {
                LocationNode loc = tree.Find(locSchema.NodeId);
                // Links whose node or schema is not found are skipped without notice.
                if (loc != null) {
                    Schema schema = schemas.Find(locSchema.SchemaId);
                    if (schema != null)
                    {
                        Job job = new Job(locSchema, loc, schema);
                        loc.Jobs.Add(job);
                    }
                }
            }
        }

        public static void SetAllNotEnqueued()
        {
            DaJob.SetAllNotEnqueued();
        }

        public static void StoreGiveUp(Job job)
        {
            DaJob.StoreGiveUp(job);
            // A give-up is recorded on the job and also in the error log.
            DaErrorLog.StoreGiveUp(job);
        }

        public static void UpdateCollectSuccess(Job job)
        {
            DaJob.UpdateCollectSuccess(job);
        }

        public static void UpdateStoreSuccess(Job job)
        {
            DaJob.UpdateStoreSuccess(job);
        }

        public static void EndJob(Job job)
        {
            DaJob.SetNotEnqueued(job);
            // Only a job not started by an extra start time gets its next regular start time. The
            // extra start time is reset to DateTime.MaxValue in both cases.
            if (!job.IsExtraStartTime)
            {
                DaJob.SetNewStartTime(job);
            }
            DaJob.SetExtraStartTime(job, DateTime.MaxValue);
        }

        public static void SetExtraStartTime(Job j, DateTime dateTime)
        {
            DaJob.SetExtraStartTime(j, dateTime);
        }

        public static SchemaList GetAllSchemas()
        {
            SchemaList retList = new SchemaList();
            try
            {
                foreach (Schema s in DaSchema.GetAllSchemas())
                {
                    retList.Add(s);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return retList;
        }

        public static void UpdateJobsAndSchemas(List<Schema> schemas, LocationTreeList locTree)
        {
            // Schema updates, job writes and the deletion share this connection and transaction,
            // so they are committed together. An exception before Commit leaves the transaction
            // uncommitted, and it is rolled back when disposed.
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    DaSchema.UpdateAllSchemas(schemas, conn, trans);
                    List<Job> deleteExemptJobs = new List<Job>();
                    foreach (LocationNode loc in locTree)
                    {
                        foreach (Job j in loc.Jobs)
                        {
                            // Taken together, the two tests pass exactly the jobs whose schema is
                            // not DeletedByUser. For example, a schema with CreatedByUser set and
                            // DeletedByUser clear is written and kept.
                            if (!j.Schema.CreatedByUser || !j.Schema.DeletedByUser)
                            { // never change/delete custom jobs
                                if (!j.Schema.DeletedByUser)
                                { // delete deleted jobs not here
                                    DaJob.UpdateOrCreate(j, conn, trans, true);
                                    deleteExemptJobs.Add(j);
                                }
                            }
                        }
                    }
                    // Stored jobs other than those just written are deleted, inside the same
                    // transaction.
                    DaJob.DeleteAllElse(deleteExemptJobs, conn, trans);
                    trans.Commit();
                }
            }
        }
    }
}
