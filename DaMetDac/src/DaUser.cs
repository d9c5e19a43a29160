using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZalraNo.DB;
using DomainEntities;
namespace DaMetDac
{
    /// <summary>
    /// Data access class for User objects
    /// 
    /// Probably not entirely correct to let User data access create userDevice rows,
    /// but I think it is ok to assume that SetAll is called when the user is considered no
    /// longer valid.
    /// </summary>
    public static class DaUser
    {


        /// <summary>
        /// Holds the last user built by GetUserRow, so consecutive rows of one user share one
        /// object. It is thread-static so GetAll calls on separate threads do not mix users.
        /// </summary>
        [ThreadStatic]
        static User hackLatestUser;
        /// <summary>
        /// Gets all the users from the database
        /// </summary>
        /// <returns> A list of the users</returns>
        /// <exception cref="Exception">On database failure</exception>
        public static List<User> GetAll()
        {
            List<User> userList = new List<User>();
            // Reset so a user left over from an earlier call is never matched by the first row.
            hackLatestUser = null;
            // GetUserRow merges only adjacent rows, so the order by userid is needed. Without it a
            // user could be added several times. The left join still returns users that have no
            // devices.
            string queryString =
                "SELECT [user].userid, [user].username, [user].psswd, userDevice.deviceId" +
                    " FROM [user] left join userDevice on [user].userid = userDevice.userid order by [user].userid, deviceId";
            try
            {
                using (SqlConnection connection = MetDacDbConnection.GetConnection())
                {
                    SqlCommand selectCommand = new SqlCommand(queryString, connection);
                    CalrevelSqlDataReader r = new CalrevelSqlDataReader(selectCommand.ExecuteReader());
                    try
                    {
                        while (r.Read())
                        {
                            GetUserRow(r, userList);
                        }
                    }
                    catch { throw; }
                    finally
                    { r.Close(); }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Getting user list failed", ex);
            }
            return userList;
        }
        private static void GetUserRow(CalrevelSqlDataReader reader, List<User> userList)
        {
            int userId = reader.GetInt32("userid");

            User u = hackLatestUser;
            if (hackLatestUser == null || userId != hackLatestUser.UserId)
            {
                u = new User();
                u.UserId = userId;
                u.UserName = reader.GetString("username");
                u.Psswd =reader.GetString("psswd");
                userList.Add(u);
                hackLatestUser = u;
            }
            int deviceId = reader.GetInt32("deviceid");
            // Only positive device ids are kept. A user whose rows carry none ends with an empty
            // DeviceIds list.
            if (deviceId > 0)
            {
                u.DeviceIds.Add(deviceId);
            }
        }

        /// <summary>
        /// Sets all user entries in the database
        /// 
        /// Deletes all prior entries, loops over supplied list, inserting each one
        /// into the database.
        /// </summary>
        /// <param name="userList">The complete list of users</param>
        /// <exception cref="Exception">On database failure</exception>
        public static void SetAll(List<User> userList)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    using (SqlTransaction trans = conn.BeginTransaction())
                    {
                        SqlCommand cmd = new SqlCommand("delete from [user]", conn, trans);
                        cmd.ExecuteNonQuery();
                        foreach (User u in userList)
                        {
                            CreateUser(u, conn, trans);
                            // Must come straight after CreateUser so that the latest identity is
                            // the user's and not that of a later insert.
                            int newUserId = (int) MetDacDbConnection.GetLatestIdentity(conn, trans);
                            foreach (int deviceId in u.DeviceIds)
                            {
                                CreateUserDevice(newUserId, deviceId, conn, trans);
                            }
                        }

                        trans.Commit();
                    }
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Inserts a user row
        /// </summary>
        /// <param name="u"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <exception cref="Exception">On database failure</exception>
        private static void CreateUser(User u, SqlConnection conn, SqlTransaction trans)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();

            parameters.Add(new SqlParameter("@UserName", u.UserName));
            parameters.Add(new SqlParameter("@Psswd", u.Psswd));
            string sql = @"
INSERT [User] 
    (UserName, Psswd)
VALUES
    (@UserName, @Psswd)
";
            SqlCommand cmd = new SqlCommand(sql, conn, trans);
            foreach (SqlParameter p in parameters)
            {
                cmd.Parameters.Add(p);
            }
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts a user device row
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="deviceId"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <exception cref="Exception">On database failure</exception>
        private static void CreateUserDevice(int userId, int deviceId, SqlConnection conn, SqlTransaction trans)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();

            parameters.Add(new SqlParameter("@UserId", userId));
            parameters.Add(new SqlParameter("@DeviceId", deviceId));
            string sql = @"
INSERT [UserDevice] 
    (UserId, DeviceId)
VALUES
    (@UserId, @DeviceId)
";
            SqlCommand cmd = new SqlCommand(sql, conn, trans);
            foreach (SqlParameter p in parameters)
            {
                cmd.Parameters.Add(p);
            }
            cmd.ExecuteNonQuery();
        }
    }
}
