/*
 * Loads and saves collection schemas in the [schema] table. Reading goes through GetAllSchemas,
 * which returns the rows not marked erased and maps each one through ReadSchemaRow. Writing is
 * driven by UpdateAllSchemas, which walks an edited list and calls Create, Update or Delete for
 * each schema on a connection and transaction supplied by the caller, so all changes commit or
 * roll back together under that caller's control. Delete only sets the erased flag, which is why
 * GetAllSchemas filters on it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using DomainEntities;
using ZalraNo;
using ZalraNo.DB;

namespace DaMetDac
{
    public static class DaSchema
    {
        /// <summary>
        /// Opens and disposes its own connection, unlike the write methods, which use the caller's.
        /// </summary>
        public static List<Schema> GetAllSchemas()
        {
            List<Schema> schemaList = new List<Schema>();

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand comm = new SqlCommand("SELECT * FROM [schema] WHERE erased = 'false'", conn);

                    using (CalrevelSqlDataReader reader = new CalrevelSqlDataReader(comm.ExecuteReader()))
                    {
                        // This runs after ExecuteReader has succeeded, so a failing query leaves
                        // the previously loaded static collection untouched; once past this point
                        // it is emptied even if reading a later row throws.
                        Schema.AllLoadedSchemas.Clear(); //Rensa dictionaryt!

                        while (reader.Read())
                        {
                            schemaList.Add(ReadSchemaRow(reader));
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return schemaList;
        }

        private static Schema ReadSchemaRow(CalrevelSqlDataReader reader)
        {
            try
            {
                // Values are fetched by column name from a SELECT *, so these names must match the
                // table's columns exactly.
                Schema schema = new Schema(reader.GetInt32("Id"));
                schema.Name = reader.GetString("Name");
                schema.StartDate = reader.GetDateTime("StartDate");
                schema.CollectPeriod = reader.GetInt32("CollectPeriod");
                // EraseData is stored as an integer; any nonzero value, not only 1, reads as true.
                schema.EraseData = (reader.GetInt32("EraseData") == 0) ? false : true;
                schema.ReqMedMinMax = reader.GetBoolean("ReqMedMinMax");
                schema.ReqHarmonics = reader.GetBoolean("ReqHarmonics");
                schema.ReqFreq = reader.GetBoolean("ReqFreq");
                schema.ReqEnergyVals = reader.GetBoolean("ReqEnergy");
                schema.ReqAllExceptEnergy = reader.GetBoolean("AllExceptEnergy");

                return schema;
            }
            catch (Exception)
            {
                throw;
            }
        }


        public static int Create(Schema schema, SqlConnection conn, SqlTransaction trans)
        {
            //Build the param lis
            List<SqlParameter> paramList = new List<SqlParameter>();
            paramList.Add(new SqlParameter("@Name", schema.Name));
            // DateTime.MinValue is written as NULL, since SQL Server datetime cannot hold dates
            // before 1753.
            if (schema.StartDate != DateTime.MinValue)
            {
                paramList.Add(new SqlParameter("@StartDate", schema.StartDate));
            }
            else
            {
                paramList.Add(new SqlParameter("@StartDate", DBNull.Value));
            }
            paramList.Add(new SqlParameter("@CollectPeriod", schema.CollectPeriod));
            paramList.Add(new SqlParameter("@EraseData", schema.EraseData));
            paramList.Add(new SqlParameter("@ReqMedMinMax", schema.ReqMedMinMax));
            paramList.Add(new SqlParameter("@ReqHarmonics", schema.ReqHarmonics));
            paramList.Add(new SqlParameter("@ReqFreq", schema.ReqFreq));
            paramList.Add(new SqlParameter("@ReqEnergy", schema.ReqEnergyVals));
            paramList.Add(new SqlParameter("@AllExceptEnergy", schema.ReqAllExceptEnergy));

            string sql_string = @"
                INSERT [schema]
                    ( [Name], StartDate, CollectPeriod, EraseData, ReqMedMinMax, ReqHarmonics, ReqFreq, ReqEnergy, AllExceptEnergy, Erased )
                VALUES
                    ( @Name, @StartDate, @CollectPeriod, @EraseData, @ReqMedMinMax, @ReqHarmonics, @ReqFreq, @ReqEnergy, @AllExceptEnergy, 'False' )
";

            try
            {
                SqlCommand comm = new SqlCommand(sql_string, conn, trans);

                foreach(SqlParameter param in paramList)
                {
                    comm.Parameters.Add(param);
                }
                
                // ExecuteNonQuery returns the affected row count; zero means nothing was inserted,
                // so there would be no valid identity to read.
                if (comm.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Unexpected error. No schema row created.");
                }

                return (int)MetDacDbConnection.GetLatestIdentity(conn, trans);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The row stays in the table with erased set, and GetAllSchemas no longer returns it. An
        /// Id that matches no row throws MetDacDbException.
        /// </summary>
        public static void Delete(Schema schema, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                SqlCommand comm = new SqlCommand("UPDATE [schema] SET erased='true' WHERE Id = @Id", conn, trans);
                comm.Parameters.Add(new SqlParameter("@Id", schema.Id));

                if (comm.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Unexpected error. No schema row deleted.");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Overwrites every column except Erased, so an update never brings back or hides a schema.
        /// StartDate follows the same MinValue-to-NULL rule as Create.
        /// </summary>
        public static void Update(Schema schema, SqlConnection conn, SqlTransaction trans)
        {
            //Build the param list.
            List<SqlParameter> paramList = new List<SqlParameter>();
            paramList.Add(new SqlParameter("@Id", schema.Id));
            paramList.Add(new SqlParameter("@Name", schema.Name));
            if (schema.StartDate != DateTime.MinValue)
            {
                paramList.Add(new SqlParameter("@StartDate", schema.StartDate));
            }
            else
            {
                paramList.Add(new SqlParameter("@StartDate", DBNull.Value));
            }
            paramList.Add(new SqlParameter("@CollectPeriod", schema.CollectPeriod));
            paramList.Add(new SqlParameter("@EraseData", schema.EraseData));
            paramList.Add(new SqlParameter("@ReqMedMinMax", schema.ReqMedMinMax));
            paramList.Add(new SqlParameter("@ReqHarmonics", schema.ReqHarmonics));
            paramList.Add(new SqlParameter("@ReqFreq", schema.ReqFreq));
            paramList.Add(new SqlParameter("@ReqEnergy", schema.ReqEnergyVals));
            paramList.Add(new SqlParameter("@AllExceptEnergy", schema.ReqAllExceptEnergy));

            string sql_string = @"
                UPDATE [schema] SET
                    [Name] = @Name, 
                    StartDate = @StartDate,
                    CollectPeriod = @CollectPeriod, 
                    EraseData = @EraseData, 
                    ReqMedMinMax = @ReqMedMinMax, 
                    ReqHarmonics = @ReqHarmonics, 
                    ReqFreq = @ReqFreq,
                    ReqEnergy = @ReqEnergy,
                    AllExceptEnergy = @AllExceptEnergy
                WHERE
                    Id = @Id
";

            try
            {
                SqlCommand comm = new SqlCommand(sql_string, conn, trans);

                foreach (SqlParameter param in paramList)
                {
                    comm.Parameters.Add(param);
                }

                // Zero affected rows means schema.Id matched no row, e.g. an id never saved, and
                // is reported as an error so the caller's transaction can be rolled back.
                if (comm.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Unexpected error. No schema row updated.");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The order of the checks matters: DeletedByUser wins over CreatedByUser, so a schema that
        /// is both is skipped entirely because it never reached the database; one that is only
        /// deleted is soft-deleted, one only created is inserted, and all others are updated. Every
        /// failure is wrapped in MetDacDbException with the inner exception kept; rolling back
        /// trans is left to whoever owns it.
        /// </summary>
        public static void UpdateAllSchemas(List<Schema> newSchemaList, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                foreach (Schema schemaToSave in newSchemaList)
                {
                    if (!schemaToSave.CreatedByUser || !schemaToSave.DeletedByUser) //Only save evereything that is not newly created AND deleted
                    {
                        //Save what we need to save!
                        if (schemaToSave.DeletedByUser)
                        {
                            DaSchema.Delete(schemaToSave, conn, trans);
                        }
                        else if (schemaToSave.CreatedByUser)
                        {
                            // The new id is set on the object at once, so it stays there even if a
                            // later schema fails and the transaction is rolled back.
                            schemaToSave.SetId(DaSchema.Create(schemaToSave, conn, trans));
                        }
                        else
                        {
                            DaSchema.Update(schemaToSave, conn, trans);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new MetDacDbException("Updating all schemas failed. Transaction rolled back.", e);
            }
        }
    }
}
