/*
 * Reads and updates rows of the events table and the recorded sample data linked to an event.
 * GetEvents and GetEvent(long) run parameterised selects and turn each row into an Event through
 * the private GetEvent(reader). Whether that method reads the Code column depends on the shared
 * static EventCodeEnabled flag. GetRecordedEventData joins each data header with its sample blob,
 * and AddEventData splits the blob into per-channel value lists. DeleteEvents, UpdateComment and
 * UpdateCode each run one statement on their own connection, and most public methods wrap failures
 * in an Exception with a short message.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using ZalraNo.Model.Event;
using ZalraNo.DB;
using ZalraNo.Parsing;

namespace DaMetDac
{
    /// <summary>
    /// DA class for handling the data access to stored events
    /// </summary>
    public static class DaEvent
    {
        /// <summary>
        /// Flag to indicate if the Code field should be fetched for events
        /// </summary>
        private static bool eventCodeEnabled;

        /// <summary>
        /// The flag is static and shared by every caller in the process, so setting it changes how
        /// all later event reads map columns. When it is false the Code column is not read, and
        /// Event.Code keeps whatever the Event constructor gives it.
        /// </summary>
        public static bool EventCodeEnabled
        {
            get { return DaEvent.eventCodeEnabled; }
            set { DaEvent.eventCodeEnabled = value; }
        }

        /// <summary>
        /// Get all events for the specified device and time interval 
        /// </summary>
        public static List<Event> GetEvents(int devId, DateTime from, DateTime to)
        {
            List<Event> eventList = new List<Event>();

            SqlParameter prmDevId = new SqlParameter("@DevId", devId);

            // Both bounds are typed as SQL datetime and are inclusive, so a bound before
            // 1753-01-01 cannot be converted and the command fails. Example: From 08:00 and To
            // 09:00 include rows stamped exactly 08:00 and exactly 09:00.
            SqlParameter prmFrom = new SqlParameter("@From", System.Data.SqlDbType.DateTime);
            prmFrom.Value = from;

            SqlParameter prmTo = new SqlParameter("@To", System.Data.SqlDbType.DateTime);
            prmTo.Value = to;
            
            const string getEventsSql =
                "\r\n" +
                "SELECT * FROM events\r\n" +
                "WHERE\r\n" +
                "    devid = @DevId\r\n" +
                "AND\r\n" +
                "    dateTime >= @From\r\n" +
                "AND\r\n" +
                "    dateTime <= @To\r\n" +
                "ORDER BY\r\n" +
                "    dateTime\r\n";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(getEventsSql.ToString(), conn);
                    cmd.Parameters.Add(prmDevId);
                    cmd.Parameters.Add(prmFrom);
                    cmd.Parameters.Add(prmTo);
                    CalrevelSqlDataReader reader
                        = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        // Build a list of the events
                        while (reader.Read())
                        {
                            // Rows are mapped in dateTime order, so the returned list is
                            // chronological.
                            eventList.Add(DaEvent.GetEvent(reader));
                        }
                    }
                    catch
                    {
                        // rethrow after finally block
                        throw;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from a single bad row, discards the partial list and
                // is rethrown with the device id in the message.
                throw new Exception(
                    "Getting events failed for device id " +
                        devId, e);
            }
            return eventList;
        }

        /// <summary>
        /// Get the event in the events table identified by the specified values.
        /// </summary>
        public static Event GetEvent(
             long dbId
             )
        {
            // ev stays null when no row has this id, and DaEmail.ReadNotificationRow receives that
            // null as the notification's Event.
            Event ev = null;

            SqlParameter param = new SqlParameter("@DbId", dbId);

            const string getEventSql =
                "\r\n" +
                "SELECT * FROM events\r\n" +
                "WHERE id = @DbId\r\n";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(getEventSql, conn);
                    cmd.Parameters.Add(param);
                    CalrevelSqlDataReader reader
                        = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        // Read the matching row
                        while (reader.Read())
                        {
                            // The id is matched exactly. If several rows matched, the loop would
                            // keep the last one.
                            ev = DaEvent.GetEvent(reader);
                        }
                    }
                    catch
                    {
                        // rethrow after finally block
                        throw;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(
                    "Failed to get event from database", e
                    );
            }
            return ev;
        }

        /// <summary>
        /// Delete all events in the list.
        /// </summary>
        public static void DeleteEvents(
            List<long> eventIds)
        {
            // An empty list returns without touching the database, and this check guarantees that
            // eventIds[0] exists below. A null list throws NullReferenceException.
            if (eventIds.Count > 0)
            {
                // Build delete sql
                string sql =
                    "\r\n" +
                    "DELETE FROM events \r\n" +
                    "WHERE id = \r\n";

                // The ids are long values appended as text, one OR term each. Example: ids 5, 7
                // and 9 give WHERE id = 5 OR id=7 OR id=9.
                sql += eventIds[0].ToString();
                for (int i = 1; i < eventIds.Count; i++)
                {
                    sql += " OR id=" + eventIds[i].ToString();
                }

                try
                {
                    using (SqlConnection conn = MetDacDbConnection.GetConnection())
                    {
                        SqlCommand cmd = new SqlCommand(sql, conn);
                        // All ids are removed in one statement, and ids with no matching row are
                        // ignored.
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(
                        "Failed to delete events", e
                        );
                }

            }
            return;
        }

        #region Private functions

        /// <summary>
        /// Create an Event from a data reader having performed Read().
        /// </summary>
        private static Event GetEvent(
            CalrevelSqlDataReader reader)
        {
            Event ev = new Event();

            try
            {
                ///////////////////////
                // Get source data
                //
                ev.DbId = reader.GetInt64("Id");

                ev.EventType = reader.GetString("EvNo");

                ev.Time = reader.GetDateTime("DateTime");
                try
                {
                    // Ms holds milliseconds as text. When it is missing or not an integer, the
                    // exception is swallowed and Time stays at the DateTime column's value.
                    // Example: DateTime 10:15:30 with Ms "250" gives 10:15:30.250.
                    ev.Time = ev.Time.AddMilliseconds( (double) Int32.Parse(reader.GetString("Ms")));
                }
                catch {}

                // Columns f0 to f9 are read as float and widened to double. Unlike s0 to s2, a bad
                // value in these columns is not caught here.
                ev.F0 = (double)reader.GetFloat("f0");
                ev.F1 = (double)reader.GetFloat("f1");
                ev.F2 = (double)reader.GetFloat("f2");
                ev.F3 = (double)reader.GetFloat("f3");
                ev.F4 = (double)reader.GetFloat("f4");
                ev.F5 = (double)reader.GetFloat("f5");
                ev.F6 = (double)reader.GetFloat("f6");
                ev.F7 = (double)reader.GetFloat("f7");
                ev.F8 = (double)reader.GetFloat("f8");
                ev.F9 = (double)reader.GetFloat("f9");

                // s0, s1 and s2 are stored as text. Each parse failure is ignored separately,
                // leaving that property unchanged while the other two still get their values.
                try
                {
                    ev.S0 = Int32.Parse(reader.GetString("s0"));
                }
                catch { }

                try
                {
                    ev.S1 = Int32.Parse(reader.GetString("s1"));
                }
                catch { }
    
                try
                {
                    ev.S2 = Int32.Parse(reader.GetString("s2"));
                }
                catch { }

                ev.Comment = reader.GetString("Comment");

                // Code is read only when the shared EventCodeEnabled flag is set.
                if (eventCodeEnabled)
                {
                    ev.Code = reader.GetString("Code");
                }
            }
            catch
            {
                throw;
            }

            return ev;
        }

        /// <summary>
        /// Get recorded event data from database.
        /// </summary>
        public static RecordedEventData GetRecordedEventData(
             long dbId
             )
        {
            RecordedEventData red = new RecordedEventData();

            SqlParameter prmDbId = new SqlParameter("@DbId", dbId);

            // The LEFT JOIN keeps headers that have no sample row. Each result row is one header
            // of this event plus its channelData blob.
            const string getEventDataSql =
                "\r\n" +
                "SELECT\r\n" +
                "                 dataType,\r\n" +
				"\t\t\t\t[dataLength],\r\n" +
				"\t\t\t\tnrOfChannels,\r\n" +
				"\t\t\t\tpreTrigTime,\r\n" +
				"\t\t\t\tpostTrigTime,\r\n" +
				"\t\t\t\tsampleRate,\r\n" +
				"\t\t\t\tchannelData\r\n" +
				"            FROM\r\n" +
				"                    eventDataHeader\r\n" +
				"\t\t\t    LEFT JOIN\r\n" +
				"\t\t\t\t\teventChSampleData\r\n" +
				"\t\t\t    ON \r\n" +
				"\t\t\t\t\teventDataHeader.id = eventChSampleData.evDataHeaderId\r\n" +
                "            WHERE eventDataHeader.evId = @DbId\r\n";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(getEventDataSql.ToString(), conn);
                    cmd.Parameters.Add(prmDbId);
                    CalrevelSqlDataReader reader
                        = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        // Add the data of each row
                        while (reader.Read())
                        {
                            // Each row adds one RecordDataModel to red, keyed by its dataType.
                            DaEvent.AddEventData(red, reader);
                        }
                    }
                    catch
                    {
                        // rethrow after finally block
                        throw;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
            return red;
        }


        /// <summary>
        /// Add a data from the data base to the RecordEvent.
        /// </summary>
        private static void AddEventData( RecordedEventData red, CalrevelSqlDataReader reader)
        {
            try
            {
                RecordDataModel rdm = new RecordDataModel();

                rdm.DataType = reader.GetString("dataType");
                
                // dataLength is a hexadecimal string giving the blob size in bytes. Example: "18"
                // parses to 24, which the loop below reads as 6 four-byte floats.
                rdm.DataLength
                    = Int32.Parse( reader.GetString("dataLength"), System.Globalization.NumberStyles.HexNumber);
 
                // The channel count and timing fields are text parsed by Parser.SpcAFToDouble, and
                // the int cast truncates any fraction.
                rdm.NrOfChannels
                   = (int) Parser.SpcAFToDouble(reader.GetString("nrOfChannels"));
                rdm.PreTrigTime
                   = (int)Parser.SpcAFToDouble(reader.GetString("preTrigTime"));
                rdm.PostTrigTime
                   = (int)Parser.SpcAFToDouble(reader.GetString("postTrigTime"));
                
                rdm.SampleRate
                   = (int)Parser.SpcAFToDouble(reader.GetString("sampleRate"));
                
                // The blob holds the values of all channels interleaved, one 4-byte float per
                // value.
                byte[] dataBlob = reader.GetBlob("channelData");

                int nrOfChannels = rdm.NrOfChannels;

                // Channels
                int currentChannel = 0;
                ChannelDataModel[] chDataModels = new ChannelDataModel[nrOfChannels];

                for (int i = 0; i < nrOfChannels; i++)
                {
                    chDataModels[i] = new ChannelDataModel();
                }

                int ix = 0;
                // i steps by 4 bytes while ix counts floats, so ix * 4 always equals i. Values are
                // dealt round-robin: with 3 channels and 24 bytes, floats 0 to 5 go to channels 0,
                // 1, 2, 0, 1, 2, two values each. A blob shorter than DataLength, or zero channels
                // with a non-zero length, throws IndexOutOfRangeException.
                for (int i = 0; i < rdm.DataLength; i += 4)
                {
                    // Create  float datavalue from 4 bytes
                    byte[] floatBytes = new byte[4];
                    floatBytes[0] = dataBlob[ix  *  4];
                    floatBytes[1] = dataBlob[ix * 4 + 1];
                    floatBytes[2] = dataBlob[ix * 4 + 2];
                    floatBytes[3] = dataBlob[ix * 4 + 3];

                    // Every value is added with isOutOfLimits false, and no limit check happens
                    // here.
                    bool isOutOfLimits = false;

                    // BitConverter.ToSingle reads the four bytes in the byte order of the machine
                    // running the code.
                    double dataValue = BitConverter.ToSingle(floatBytes,0);

                    // Add value to channel
                    chDataModels[currentChannel].addValue(dataValue, isOutOfLimits);

                    // Increment to next channel
                    currentChannel++;

                    if ( currentChannel == nrOfChannels ) 
                    {
                        currentChannel = 0;
                    }

                    ix++;
                }

                for (int i = 0; i < nrOfChannels; i++)
                {
                    // Channels are keyed by their zero-based index as a string: "0", "1" and so
                    // on.
                    rdm.addChannelData(i.ToString(), chDataModels[i]);
                }

                red.Add(rdm.DataType, rdm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Update the comment on the specified event.
        /// </summary>
        public static void UpdateComment(
             long dbId, 
             string comment
             )
        {
            List<SqlParameter> prms = new List<SqlParameter>();
            prms.Add(new SqlParameter("@Comment", comment));
            prms.Add(new SqlParameter("@EvId", dbId));
            
            const string updateCommentSql =
                "\r\n" +
                "UPDATE events \r\n" +
                "SET Comment = @Comment\r\n" +
                "WHERE id = @EvId\r\n";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(updateCommentSql, conn);
                    foreach (SqlParameter prm in prms)
                    {
                        cmd.Parameters.Add(prm);
                    }
                    // The affected row count is not checked, so an unknown id updates nothing and
                    // raises no error.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception(
                    "Failed to update event comment", e
                    );
            }
        }

        /// <summary>
        /// Update the code on the specified event.
        /// </summary>
        public static void UpdateCode(
             long dbId,
             string code
             )
        {
            List<SqlParameter> prms = new List<SqlParameter>();
            prms.Add(new SqlParameter("@Code", code));
            prms.Add(new SqlParameter("@EvId", dbId));

            const string updateCodeSql =
                "\r\n" +
                "UPDATE events \r\n" +
                "SET Code = @Code\r\n" +
                "WHERE id = @EvId\r\n";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(updateCodeSql, conn);
                    foreach (SqlParameter prm in prms)
                    {
                        cmd.Parameters.Add(prm);
                    }
                    // As in UpdateComment, an id with no matching row updates nothing and raises
                    // no error.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                throw new Exception(
                    "Failed to update event code", e
                    );
            }
        }
        #endregion

    }
}
