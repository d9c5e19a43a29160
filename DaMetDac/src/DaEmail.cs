/*
 * Reads and writes the email notification configuration and the queue of pending email
 * notifications in SQL Server. GetSettings loads the first settings row plus every recipient row.
 * SetSettings writes them back in one transaction by updating the settings and replacing all
 * recipient rows. NotifyEvent and NotifyXtraEvent walk the recipients held in
 * Common.EventMailSettings and pick those whose event-type list matches; InsertNotification then
 * adds one emailNotifications row for each match. GetNotifications reads that queue back and loads
 * the related device and event for each row, and DeleteNotificationsBefore trims the queue by
 * insert time.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Mail;
using CommonMetDac;
using DomainEntities;
using ZalraNo.DB;
using ZalraNo.Model.Event;

namespace DaMetDac
{
    /// <summary>
    /// Static data access class for emails.
    /// </summary>
    public static class DaEmail
    {
        #region Settings

        /// <summary>
        /// Get current email settings from DB.
        /// </summary>
        public static EmailSettings GetSettings()
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // Both commands share one connection and run one after the other. Each reader
                    // is closed before the next ExecuteReader because a SqlConnection without
                    // multiple active result sets allows only one open reader at a time.
                    SqlCommand settingsCmd = new 
                        SqlCommand("SELECT * FROM [emailSettings]", conn);

                    SqlCommand recipientsCmd = new
                        SqlCommand("SELECT * FROM [emailAddresses]", conn);

                    // If emailSettings has no rows, the returned object keeps the values set by
                    // the EmailSettings constructor, and recipients are still loaded.
                    EmailSettings settings = new EmailSettings();

                    CalrevelSqlDataReader reader
                        = new CalrevelSqlDataReader(settingsCmd.ExecuteReader());
                    try
                    {
                        // Get the first row 
                        if (reader.HasRows && reader.Read())
                        {
                            // Columns are read by name, so renaming a column in emailSettings
                            // breaks this mapping. Only the first row is used even when the table
                            // holds more.
                            settings.Enabled = reader.GetBoolean("enabled");
                            settings.SmtpServer = reader.GetString("smtp_server");
                            settings.SmtpPort = reader.GetInt32("smtp_port");
                            settings.SmtpUser = reader.GetString("smtp_user");
                            settings.SmtpPsswd = reader.GetString("smtp_psswd");
                        }
                   }
                    finally
                    {
                        reader.Close();
                    }

                    // Reusing the variable is valid only because the previous reader was closed in
                    // the finally block above.
                    reader = new CalrevelSqlDataReader(recipientsCmd.ExecuteReader());

                    try
                    {
                        while (reader.Read())
                        {
                            // Every row becomes a recipient. A malformed address makes MailAddress
                            // throw FormatException, which ends the loop and propagates out of
                            // GetSettings.
                            settings.Recipients.Add(DaEmail.ReadRecipientRow(reader));
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }

                    return settings;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read a recipient row from database.
        /// </summary>
        private static EventEmailRecipient ReadRecipientRow(CalrevelSqlDataReader reader)
        {
            try
            {
                EventEmailRecipient recipient = new EventEmailRecipient();

                // The stored text was written by CreateEmailRecipient with MailAddress.ToString(),
                // so that format must stay parseable by the MailAddress constructor.
                recipient.Address = new MailAddress(reader.GetString("emailAddress"));
                // The eventTypes column holds the string GetEventTypeString produced when the
                // recipient was saved, and SetEventTypesFromString parses it back.
                recipient.SetEventTypesFromString(reader.GetString("eventTypes"));

                return recipient;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set current email settings on Db.
        /// </summary>
        public static void SetSettings(EmailSettings settings)
        {
            try
            {
                // The parameters are built before any connection is taken, so a null settings
                // argument fails here, before any database work.
                List<SqlParameter> prms = new List<SqlParameter>();
                prms.Add(new SqlParameter("@enabled", settings.Enabled));
                prms.Add(new SqlParameter("@smtp_server", settings.SmtpServer));
                prms.Add(new SqlParameter("@smtp_port", settings.SmtpPort));
                prms.Add(new SqlParameter("@smtp_user", settings.SmtpUser));
                prms.Add(new SqlParameter("@smtp_psswd", settings.SmtpPsswd));

                // The UPDATE has no WHERE clause, so every row of emailSettings receives the same
                // values.
                string settingsSql =
                    "\r\n" +
                    "                UPDATE [emailSettings] SET\r\n" +
                    "                    enabled = @enabled,\r\n" +
                    "                    smtp_server = @smtp_server,\r\n" +
                    "                    smtp_port = @smtp_port,\r\n" +
                    "                    smtp_user = @smtp_user,\r\n" +
                    "                    smtp_psswd = @smtp_psswd\r\n";

                string deleteRecipientsSql =
                    "\r\n" +
                    "                DELETE FROM [emailAddresses]\r\n";

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // The update, the delete and the reinserts all run in this one transaction, so
                    // a failure part-way leaves the stored settings and recipients as they were.
                    SqlTransaction trans = conn.BeginTransaction();

                    try
                    {
                        SqlCommand settingsCmd = new SqlCommand(settingsSql, conn, trans);

                        foreach (SqlParameter prm in prms)
                        {
                            settingsCmd.Parameters.Add(prm);
                        }

                        // An empty emailSettings table gives zero affected rows. The exception
                        // thrown here is caught below, rolled back and wrapped again with the
                        // generic failure message.
                        if (settingsCmd.ExecuteNonQuery() < 1)
                        {
                            throw new MetDacDbException(
                                "Unexpected error - No email setting parameters updated.");
                        }

                        // Recipients are replaced rather than merged: every existing row is
                        // deleted and the current list is inserted, so a recipient removed from
                        // settings.Recipients disappears from the table. Example: with 3
                        // recipients this runs 1 update, 1 delete and 3 inserts before the commit.
                        SqlCommand deleteCmd = new SqlCommand(deleteRecipientsSql, conn, trans);
                        deleteCmd.ExecuteNonQuery();

                        foreach (EventEmailRecipient recipient in settings.Recipients)
                        {
                            // Create recipients
                            DaEmail.CreateEmailRecipient(recipient, conn, trans);
                        }

                        trans.Commit();
                    }
                    catch (Exception e)
                    {
                        trans.Rollback();
                        // Any failure, including the MetDacDbException above, surfaces as a
                        // MetDacDbException with the original error as its inner exception.
                        throw new MetDacDbException("Updating email settings failed", e);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Create a recipient.
        /// </summary>
        private static void CreateEmailRecipient(
            EventEmailRecipient recipient, 
            SqlConnection conn, 
            SqlTransaction trans)
        {
            try
            {
                List<SqlParameter> prms = new List<SqlParameter>();
                // The address is stored as MailAddress.ToString(), the text that ReadRecipientRow
                // later passes back to the MailAddress constructor.
                prms.Add(new SqlParameter("@emailAddress", recipient.Address.ToString()));
                prms.Add(new SqlParameter("@eventTypes", recipient.GetEventTypeString()));

                string sql =
                    "\r\n" +
                    "                    INSERT [emailAddresses] \r\n" +
                    "                            (emailAddress, eventTypes)\r\n" +
                    "                    VALUES      \r\n" +
                    "                            (@emailAddress, @eventTypes)\r\n";

                // The command must carry the caller's transaction, because SqlClient rejects
                // commands on a connection with a pending transaction unless they are enlisted in
                // it.
                SqlCommand cmd = new SqlCommand(sql, conn, trans);

                foreach (SqlParameter prm in prms)
                {
                    cmd.Parameters.Add(prm);
                }

                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }

        }
        #endregion

        #region Notifications

        /// <summary>
        /// Delete all notifications inserted before the specified time.
        /// </summary>
        public static void DeleteNotificationsBefore(DateTime time)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // The delete runs in its own transaction, which is committed on success and
                    // rolled back before rethrowing on failure.
                    SqlTransaction trans = conn.BeginTransaction();

                    try
                    {
                        DaEmail.DeleteNotificationsBefore(time, conn, trans);
                        trans.Commit();
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Delete notifications inserted before the specified time.
        /// </summary>
        private static void DeleteNotificationsBefore(
            DateTime time, 
            SqlConnection conn, 
            SqlTransaction trans)
        {
            try
            {
                SqlParameter prm = new SqlParameter("@time", time);

                // The comparison is strictly less-than, so rows whose insertDate equals time are
                // kept. Example: a time of 12:00:00 deletes a row inserted at 11:59:59 but not one
                // inserted at 12:00:00.
                string sql = "DELETE FROM [emailNotifications] WHERE insertDate < @time";

                SqlCommand cmd = new SqlCommand(sql, conn, trans);

                cmd.Parameters.Add(prm);
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get notifications.
        /// </summary>
        public static NotificationList GetNotifications()
        {
            try
            {
                NotificationList notifications = new NotificationList();

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // Every queued row is read, with no filter and no ORDER BY.
                    string sql =
                        "\r\n" +
                        "            SELECT \r\n" +
                        "                *\r\n" +
                        "            FROM \r\n" +
                        "                [emailNotifications]\r\n";

                    SqlCommand cmd = new SqlCommand(sql, conn);

                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());

                    while (reader.Read())
                    {
                        // ReadNotificationRow runs further queries on separate connections while
                        // this reader is still open on the current one.
                        notifications.InsertNotification(ReadNotificationRow(reader));
                    }
                }

                // The timestamp is local time, taken after all rows have been read and the
                // connection released.
                notifications.GotFromDbTime = DateTime.Now;

                return notifications;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read a notification row.
        /// </summary>
        private static EmailNotification ReadNotificationRow(CalrevelSqlDataReader reader)
        {
            try
            {
                MailAddress emailAddress = new MailAddress(reader.GetString("emailAddress"));

                EmailNotification notification = new EmailNotification(emailAddress);
                // notificationType and status are stored as the integer values of the enums (see
                // InsertNotification), so renumbering either enum changes the meaning of rows
                // already stored.
                notification.Type = 
                    (EmailNotification.NotificationType)reader.GetInt32("notificationType");

                int deviceId = reader.GetInt32("deviceId");
                // DaDevice.Get is called once for every notification row.
                notification.Device = DaDevice.Get(deviceId);

                // Only EVENT rows carry an event id; other types use the extra event time
                // instead.
                if (notification.Type == EmailNotification.NotificationType.EVENT)
                {
                    long dbEventId = reader.GetInt64("eventId");
                    // DaEvent.GetEvent opens another connection for each EVENT row and returns
                    // null when no events row has this id, so Event can be null.
                    notification.Event = DaEvent.GetEvent(dbEventId);
                }
                else
                {
                    // Rows queued by NotifyXtraEvent hold the local time of that call in this
                    // column.
                    notification.ExtraEventTime = reader.GetDateTime("xtraEventTime");
                }

                notification.InsertTime = reader.GetDateTime("insertDate");
                notification.Status =
                    (EmailNotification.NotificationStatus)reader.GetInt32("status");

                return notification;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Notify recipients if email is enabled of a new event.
        /// </summary>
        public static void NotifyEvent(long dbEventId, Event ev, int deviceId)
        {
            try
            {
                // Recipients come from the settings object held in Common.EventMailSettings; this
                // method queries no recipient table.
                foreach( EventEmailRecipient recipient in Common.EventMailSettings.Recipients)
                {
                    if (ShouldBeNotified(ev, recipient))
                    {
                        // Each match is inserted in its own transaction. DateTime(1,1,1) is
                        // DateTime.MinValue, which is below 1800-01-01, so InsertNotification
                        // stores 1800-01-01 for these rows.
                        InsertNotification(
                            EmailNotification.NotificationType.EVENT,
                            recipient.Address.ToString(),
                            deviceId,
                            dbEventId,
                            new DateTime(1,1,1,0,0,0),
                            EmailNotification.NotificationStatus.NOT_ATTEMPTED
                            );
                    }
                }
            }
            catch (Exception e)
            {
                // A failure on one recipient skips the remaining recipients, and the exception
                // goes to Utilities.HandleException instead of being rethrown here.
                Utilities.HandleException(e);
            }
        }

        /// <summary>
        /// Check if the recipient wants this event type and, for a report, that it is complete.
        /// </summary>
        private static bool ShouldBeNotified(Event ev, EventEmailRecipient r)
        {
            // EventType is the EvNo string read by DaEvent. For a report, IsComplete7Days must
            // also be true on a ReportHeaderAndData built over a new Report(false). Example: a
            // recipient listing only "12" gets nothing for an event of type "13", and gets a type
            // "12" report only if it is complete.
            if (r.EventTypes.Contains(ev.EventType))
            {
                if (ev.IsReport)
                {
                    if (!new ReportHeaderAndData(ev, new Report(false)).IsComplete7Days)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Notify recipients on extra event.
        /// </summary>
        public static void NotifyXtraEvent(
            EmailNotification.NotificationType notificationType,
            int deviceId
            )
        {
            try
            {
                foreach (EventEmailRecipient recipient in Common.EventMailSettings.Recipients)
                {
                    // The notification type value is used for comparing with the settings
                    if (recipient.EventTypes.Contains(((int)notificationType).ToString()))
                    {
                        // These rows store eventId -1 and the current local time.
                        // ReadNotificationRow reads back xtraEventTime and reads eventId only for
                        // EVENT rows.
                        DaEmail.InsertNotification(
                            notificationType,
                            recipient.Address.ToString(),
                            deviceId,
                            -1,
                            DateTime.Now,
                            EmailNotification.NotificationStatus.NOT_ATTEMPTED);
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.HandleException(e);
            }
        }

        /// <summary>
        /// Insert a notification of the specified type.
        /// </summary>
        public static void InsertNotification(
            EmailNotification.NotificationType type,
            string email,
            int deviceId,
            long eventId,
            DateTime xtraEventTime, 
            EmailNotification.NotificationStatus status
            )
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // This overload opens a connection and a transaction for a single insert.
                    // Callers that already hold a transaction use the overload that takes conn and
                    // trans.
                    SqlTransaction trans = conn.BeginTransaction();
                    try
                    {
                        DaEmail.InsertNotification(
                            type,
                            email,
                            deviceId,
                            eventId,
                            xtraEventTime,
                            status,
                            conn,
                            trans);
                        trans.Commit();
                    }
                    catch
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Insert a notification of the specified type.
        /// </summary>
        public static void InsertNotification(
            EmailNotification.NotificationType type, 
            string email, 
            int deviceId, 
            long eventId, 
            DateTime xtraEventTime,
            EmailNotification.NotificationStatus status,
            SqlConnection conn, 
            SqlTransaction trans)
        {
           try
            {
                List<SqlParameter> prms = new List<SqlParameter>();
                // Type and status are stored as their underlying integer values, matching the
                // casts in ReadNotificationRow.
                prms.Add(new SqlParameter("@type", (int) type));
                prms.Add(new SqlParameter("@email", email));
                prms.Add(new SqlParameter("@deviceId", MetDacDbConnection.GetIntOrDBNull(deviceId)));
                prms.Add(new SqlParameter("@eventId", MetDacDbConnection.GetLongOrDBNull(eventId)));

                // Example: the DateTime(1,1,1) passed by NotifyEvent takes this branch and is
                // stored as 1800-01-01 00:00:00, while 1800-01-01 itself or any later value passes
                // through unchanged.
                if (xtraEventTime < new DateTime(1800, 1, 1))
                {
                    // very small values (earliest possible in SQL server)
                    // will be turned into 1900-01-01 00:00:00.000
                    // If this happens when we read the date back we will
                    // get an invalid date, which inmost cases will later
                    // cause unexpected errors so we have to adjust it
                    // on this time too so that reading works
                    xtraEventTime = new DateTime(1800, 1, 1);
                }


                prms.Add(new SqlParameter("@xtraEventTime", xtraEventTime));

                // insertDate comes from the client's local clock at insert time and is the value
                // DeleteNotificationsBefore compares against, so times passed there should be
                // local too.
                prms.Add(new SqlParameter("@now", DateTime.Now));
                prms.Add(new SqlParameter("@status", (int)status));

                string sql =
                    "\r\n" +
                    "            INSERT [emailNotifications]\r\n" +
                    "                (notificationType, emailAddress, deviceId, eventId, xtraEventTime, insertDate, status)\r\n" +
                    "            VALUES\r\n" +
                    "                (@type, @email, @deviceId, @eventId, @xtraEventTime, @now, @status)\r\n";

                SqlCommand cmd = new SqlCommand(sql, conn, trans);

                foreach (SqlParameter prm in prms)
                {
                    cmd.Parameters.Add(prm);
                }

                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
