/*
 * Maps rows of the LocationNode table to LocationNode objects and back, using parameterized
 * ADO.NET commands. GetLocationTree opens its own connection and transaction, loads every node
 * through GetLocations, then pairs each node with its meter info from DaLocationMeterInfo inside a
 * DbLocationTree. Get also opens its own connection, while Update, Create, Delete and the two
 * constraint methods run on a connection and transaction owned by the caller and never commit.
 * Both read paths build nodes through ReadLocationRow. Update and Create bind the same sixteen
 * column parameters plus NodeId, so a column added to one must be added to the other and to the
 * reader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using ZalraNo.DB;
using DaMetDac.DbObjects;
using DomainEntities;

namespace DaMetDac
{
    /// <summary>
    /// Reads and writes the LocationNode tree and the meter info linked to each node.
    /// </summary>
    public static class DaLocation
    {
        /// <summary>
        /// Reads all nodes and each node's meter info inside one transaction, so the tree and its
        /// meter lists come from a consistent state.
        /// </summary>
        public static DbLocationTree GetLocationTree()
        {
            // Created before the try but returned only after the commit succeeds; any failure
            // rethrows, so a caller never receives a partly filled tree.
            DbLocationTree dbLocationTree = new DbLocationTree();
            try
            {
                // BeginTransaction is called at once on the returned connection, so GetConnection
                // must hand back an already opened connection or this line throws.
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                using (SqlTransaction trans = conn.BeginTransaction())
                {

                    // GetLocations closes its reader in a finally before returning. This matters
                    // because the meter queries below reuse the same connection, and a
                    // SqlConnection without multiple active result sets allows only one open
                    // reader at a time.
                    LocationTreeList locationTree = GetLocations(conn, trans);
                    foreach (LocationNode location in locationTree)
                    {
                        // One GetAllForNode call per node, all on the same transaction, so a tree
                        // of 50 nodes makes 50 meter lookups after the single node query.
                        List<DbLocMeterInfo> metersInNode = DaLocationMeterInfo.GetAllForNode(location.DbId, conn, trans);
                        // The keys are the very node objects that are stored in LocationTree
                        // below, so the meter lists can be matched to tree entries by instance.
                        dbLocationTree.LocationMeterInfos.Add(location, metersInNode);
                    }
                    // Assigned only after every node has its meter list, so the tree and its meter
                    // map are filled together.
                    dbLocationTree.LocationTree = locationTree;
                    // The transaction only reads, and it is committed just to close it. On an
                    // exception, disposing the transaction rolls it back.
                    trans.Commit();
                }

            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace; nothing is logged or
                // wrapped here.
                throw;
            }
            return dbLocationTree;
        }

        /// <summary>
        /// Returns every node ordered by NodeId. The caller supplies the connection and transaction
        /// and remains their owner.
        /// </summary>
        public static LocationTreeList GetLocations(SqlConnection conn, SqlTransaction trans)
        {
            // An empty LocationNode table yields this empty list, not null.
            LocationTreeList locations = new LocationTreeList();

            try
            {
                string query = @"
                SELECT
                    NodeId,
                    ParentId,
                    Name,
                    NodeType,
                    SynchronizeTime,
                    Info,
                    MapLat,
                    MapLng,
                    Unom,
                    EarthConnectionInfo,
                    ShortCircuitInfo,
                    CableInfo,
                    ClimateInfo,
                    CustomerInfo,
                    ComponentAgeInfo,
                    CustomerComplaintsInfo,
                    DistributedProductionInfo
                FROM
                    LocationNode 
                ORDER BY
                    NodeId
";
                // The command must carry the caller's transaction; SqlCommand refuses to run on a
                // connection with a pending transaction unless it is enlisted in it.
                SqlCommand cmd = new SqlCommand(query, conn, trans);
                // The wrapper gives access to columns by name, which ReadLocationRow relies on.
                CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());

                try
                {
                    // Each row becomes one node, so the list order is ascending NodeId as the
                    // query sorts it, whatever order the rows were inserted in.
                    while (reader.Read())
                    {
                        locations.Add(ReadLocationRow(reader));
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Closing in finally frees the connection for later commands even when a row
                    // fails to map and the exception propagates.
                    reader.Close();
                }              
            }
            catch
            {
                throw;
            }
            return locations;
        }

        /// <summary>
        /// Returns null when no node has this id.
        /// </summary>
        public static LocationNode Get(Int64 locId)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // SELECT * is acceptable because ReadLocationRow reads columns by name, so
                    // extra columns are ignored; a column it expects that is missing makes it
                    // throw.
                    SqlCommand cmd = new SqlCommand("SELECT * FROM [LocationNode] WHERE NodeId = @NodeId", conn);
                    cmd.Parameters.Add(new SqlParameter("@NodeId", locId));
                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        // Only the first matching row is mapped; any further rows are not read.
                        if (reader.HasRows && reader.Read())
                        {
                            // Returning from inside the try still runs the finally and the using,
                            // so the reader and the connection are both closed.
                            return ReadLocationRow(reader);
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Reached only when the query returned no row.
            return null;
         }

        /// <summary>
        /// Maps the row the reader currently stands on; the caller must already have called Read
        /// and got true. Columns are fetched by name, so the column order in the SELECT does not
        /// matter.
        /// </summary>
        private static LocationNode ReadLocationRow(CalrevelSqlDataReader r)
        {
            try
            {
                Int64 nodeId = r.GetInt64("NodeId");

                LocationNode location = new LocationNode(nodeId);
                // Update and Create may store ParentId as NULL; what GetInt64 returns for NULL is
                // left to the reader wrapper.
                location.DbParentId = r.GetInt64("ParentId");
                location.Name = r.GetString("Name");
                int nodeType = r.GetInt32("NodeType");
                // A stored NodeType of 0 or below leaves Type at the node's default. The cast into
                // the enum never throws, so out-of-range numbers are kept as they are.
                if (nodeType > 0)
                {
                    try
                    {
                        location.Type = (LocationNode.NodeType)nodeType;
                    }
                    catch { }
                }
                // The remaining fields copy one column each, with no conversion beyond the
                // wrapper's typed getters.
                location.SynchronizeTime = r.GetBoolean("SynchronizeTime");
                location.InfoCode = r.GetString("Info");

                // The property is read and written under this exact name in Update and Create as
                // well.
                location.MapLatititude = r.GetDouble("MapLat");
                location.MapLongitude = r.GetDouble("MapLng");
                location.Unom = r.GetDouble("Unom");
                location.EarthConnectionInfo = r.GetString("EarthConnectionInfo");
                location.ShortCircuitInfo = r.GetString("ShortCircuitInfo");
                location.CableInfo = r.GetString("CableInfo");
                location.ClimateInfo = r.GetString("ClimateInfo");
                location.CustomerInfo = r.GetString("CustomerInfo");
                location.ComponentAgeInfo = r.GetString("ComponentAgeInfo");
                location.CustomerComplaintInfo = r.GetString("CustomerComplaintsInfo");
                location.DistributedProductionInfo = r.GetString("DistributedProductionInfo");


                return location;
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Rewrites every column of the node with this DbId. When no row has that id, nothing
        /// changes and no error is raised.
        /// </summary>
        public static void Update(LocationNode l, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // Create List to hold the parameters
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Fix parameters
                parameters.Add(new SqlParameter("@NodeId", l.DbId));
                // These helpers turn the node's values into DBNull where the helper treats a value
                // as unset, so those columns are stored as NULL.
                parameters.Add(new SqlParameter("@ParentId", MetDacDbConnection.GetLongOrDBNull(l.DbParentId)));
                // String fields are passed as they are, with no DBNull conversion, unlike the
                // numeric fields around them.
                parameters.Add(new SqlParameter("@Name", l.Name));
                // The enum is stored as its integer value. The round trip is not exact for every
                // value: a Type stored as 0 comes back from ReadLocationRow as the node's default
                // Type, because values of 0 or below are skipped on reading.
                parameters.Add(new SqlParameter("@NodeType", (int)l.Type));
                parameters.Add(new SqlParameter("@SynchronizeTime", l.SynchronizeTime));
                parameters.Add(new SqlParameter("@Info", l.InfoCode));
                parameters.Add(new SqlParameter("@MapLat", MetDacDbConnection.GetDoubleOrDBNull(l.MapLatititude)));
                parameters.Add(new SqlParameter("@MapLng", MetDacDbConnection.GetDoubleOrDBNull(l.MapLongitude)));
                parameters.Add(new SqlParameter("@Unom", MetDacDbConnection.GetDoubleOrDBNull(l.Unom)));
                parameters.Add(new SqlParameter("@EarthConnectionInfo", l.EarthConnectionInfo));
                parameters.Add(new SqlParameter("@ShortCircuitInfo", l.ShortCircuitInfo));
                parameters.Add(new SqlParameter("@CableInfo", l.CableInfo));
                parameters.Add(new SqlParameter("@ClimateInfo", l.ClimateInfo));
                parameters.Add(new SqlParameter("@CustomerInfo", l.CustomerInfo));
                parameters.Add(new SqlParameter("@ComponentAgeInfo", l.ComponentAgeInfo));
                parameters.Add(new SqlParameter("@CustomerComplaintsInfo", l.CustomerComplaintInfo));
                parameters.Add(new SqlParameter("@DistributedProductionInfo", l.DistributedProductionInfo));           
                
             string query = @"
                UPDATE 
                    LocationNode
                SET
                    ParentId = @ParentId,
                    Name = @Name,
                    NodeType = @NodeType,
                    SynchronizeTime = @SynchronizeTime,
                    Info = @Info,
                    MapLat = @MapLat,
                    MapLng = @MapLng,
                    Unom = @Unom,
                    EarthConnectionInfo = @EarthConnectionInfo,
                    ShortCircuitInfo = @ShortCircuitInfo,
                    CableInfo = @CableInfo,
                    ClimateInfo = @ClimateInfo,
                    CustomerInfo = @CustomerInfo,
                    ComponentAgeInfo = @ComponentAgeInfo,
                    CustomerComplaintsInfo = @CustomerComplaintsInfo,
                    DistributedProductionInfo = @DistributedProductionInfo
                WHERE
                    NodeId = @NodeId 
";

                // Bound to the caller's transaction, so the change becomes visible to other
                // sessions only when the caller commits.
                SqlCommand cmd = new SqlCommand(query, conn, trans);
                // Parameters are built first and attached here in one pass; their order does not
                // matter because SQL Server matches them by name.
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                // The affected row count is discarded, which is why a missing NodeId goes
                // unnoticed.
                cmd.ExecuteNonQuery();


            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts the node with its own DbId, so the id comes from the caller and not from the
        /// database.
        /// </summary>
        public static void Create(LocationNode l, SqlConnection conn, SqlTransaction trans)
        {
            // Uses the same parameter list as Update; keep the two in step when columns change.
            try
            {
                // Create List to hold the parameters
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Fix parameters
                parameters.Add(new SqlParameter("@NodeId", l.DbId));
                // A parent that the helper treats as unset is stored as NULL, which is how a root
                // node is written.
                parameters.Add(new SqlParameter("@ParentId", MetDacDbConnection.GetLongOrDBNull(l.DbParentId)));
                parameters.Add(new SqlParameter("@Name", l.Name));
                parameters.Add(new SqlParameter("@NodeType", (int)l.Type));
                parameters.Add(new SqlParameter("@SynchronizeTime", l.SynchronizeTime));
                parameters.Add(new SqlParameter("@Info", l.InfoCode));
                parameters.Add(new SqlParameter("@MapLat", MetDacDbConnection.GetDoubleOrDBNull(l.MapLatititude)));
                parameters.Add(new SqlParameter("@MapLng", MetDacDbConnection.GetDoubleOrDBNull(l.MapLongitude)));
                parameters.Add(new SqlParameter("@Unom", MetDacDbConnection.GetDoubleOrDBNull(l.Unom)));
                parameters.Add(new SqlParameter("@EarthConnectionInfo", l.EarthConnectionInfo));
                parameters.Add(new SqlParameter("@ShortCircuitInfo", l.ShortCircuitInfo));
                parameters.Add(new SqlParameter("@CableInfo", l.CableInfo));
                parameters.Add(new SqlParameter("@ClimateInfo", l.ClimateInfo));
                parameters.Add(new SqlParameter("@CustomerInfo", l.CustomerInfo));
                parameters.Add(new SqlParameter("@ComponentAgeInfo", l.ComponentAgeInfo));
                parameters.Add(new SqlParameter("@CustomerComplaintsInfo", l.CustomerComplaintInfo));
                parameters.Add(new SqlParameter("@DistributedProductionInfo", l.DistributedProductionInfo));           
                
                string query = @"
                INSERT 
                    LocationNode
                (
                    NodeId,
                    ParentId,
                    Name,
                    NodeType,
                    SynchronizeTime,
                    Info,
                    MapLat,
                    MapLng,
                    Unom,
                    EarthConnectionInfo,
                    ShortCircuitInfo,
                    CableInfo,
                    ClimateInfo,
                    CustomerInfo,
                    ComponentAgeInfo,
                    CustomerComplaintsInfo,
                    DistributedProductionInfo
                
                )
                VALUES
                (
                    @NodeId,
                    @ParentId,
                    @Name,
                    @NodeType,
                    @SynchronizeTime,
                    @Info,
                    @MapLat,
                    @MapLng,
                    @Unom,
                    @EarthConnectionInfo,
                    @ShortCircuitInfo,
                    @CableInfo,
                    @ClimateInfo,
                    @CustomerInfo,
                    @ComponentAgeInfo,
                    @CustomerComplaintsInfo,
                    @DistributedProductionInfo
                
                ) 
";


                SqlCommand cmd = new SqlCommand(query, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                // Any constraint violation raised by the insert surfaces here as a SqlException
                // and is rethrown to the caller, whose transaction stays open for it to roll back.
                cmd.ExecuteNonQuery();
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes only this node. Child rows pointing at it are untouched and stay valid only
        /// while the parent constraint is disabled.
        /// </summary>
        public static void Delete(Int64 nodeId, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // Only the LocationNode row is removed; meter info rows linked to this node are
                // not touched by this method.
                SqlParameter pNodeId = new SqlParameter("@NodeId", nodeId);

                string query = @"
                        DELETE FROM 
                            LocationNode
                        WHERE 
                            NodeId = @NodeId
        ";
                SqlCommand cmd = new SqlCommand(query, conn, trans);
                cmd.Parameters.Add(pNodeId);
                // The affected row count is ignored, so deleting an id that does not exist raises
                // no error.
                cmd.ExecuteNonQuery();               
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns the parent foreign key back on and, with WITH CHECK, validates every existing row.
        /// It fails if any ParentId points at a node that no longer exists.
        /// </summary>
        public static void EnableParentRelation(SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // The constraint is named literally, so renaming it in the schema breaks both this
                // method and DisableParentRelation. The first WITH CHECK validates the existing
                // rows, and the second CHECK turns the constraint on.
                string query = @"
        ALTER TABLE LocationNode WITH CHECK CHECK CONSTRAINT FK_LocationNode_LocationNode1
        ";
                // This is DDL inside the caller's transaction, so a rollback also undoes the
                // re-enable.
                SqlCommand cmd = new SqlCommand(query, conn, trans);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns off the parent foreign key, so nodes can be inserted or deleted in any order
        /// within the transaction. Call EnableParentRelation before committing to check the tree
        /// again.
        /// </summary>
        public static void DisableParentRelation(SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // NOCHECK stops the constraint from being checked on later inserts and updates.
                // Because SQL Server DDL is transactional, rolling back the caller's transaction
                // restores the constraint to its previous state.
                string query = @"
        ALTER TABLE LocationNode NOCHECK CONSTRAINT FK_LocationNode_LocationNode1
        ";
                // Altering the table takes a schema lock on LocationNode that is held until the
                // transaction ends, so other sessions using the table wait until the caller
                // commits or rolls back.
                SqlCommand cmd = new SqlCommand(query, conn, trans);
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

    }
}
