/*
 * Stores and reads site messages in the SiteMessage table, each with an id, user id, user name,
 * content, creation time and integer status. Reads go through SqlHelper.ExecuteReader and are
 * mapped by column name into SiteMessageInfo. Insert and delete return SqlHelper.ExecuteNonQuery's
 * result. Every call uses the order distributed-transaction connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using NorriTo.DBUtility;
using NorriTo.IDAL;
using NorriTo.Model;

namespace NorriTo.SQLServerDAL
{
    public class SiteMessage:ISiteMessage
    {
        #region const
        private const string SELECT_ALL = "SELECT [Id] ,[UserId] ,[UserName] ,[MessageContent] ,[CreateTime] ,[Status] FROM [SiteMessage]";
        private const string SELECT = "SELECT [Id] ,[UserId] ,[UserName] ,[MessageContent] ,[CreateTime] ,[Status] FROM [SiteMessage] WHERE [Id] = @Id";
        private const string INSERT = "INSERT INTO [SiteMessage] ([UserId] ,[UserName] ,[MessageContent] ,[CreateTime] ,[Status]) VALUES (@UserId, @UserName, @MessageContent, @CreateTime, @Status)";
        private const string DELETE = "DELETE FROM [SiteMessage] WHERE Id = @Id";

        private const string PARM_Id = "@Id";
        private const string PARM_UserId = "@UserId";
        private const string PARM_UserName = "@UserName";
        private const string PARM_MessageContent = "@MessageContent";
        private const string PARM_CreateTime = "@CreateTime";
        private const string PARM_Status = "@Status";
        #endregion
        /// <summary>
        /// Reads the whole table with no filter or ORDER BY, so the list follows whatever order the
        /// server returns.
        /// </summary>
        public IList<SiteMessageInfo> GetAllSiteMessage()
        {
            List<SiteMessageInfo> list = new List<SiteMessageInfo>();

            using (SqlDataReader sdr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction, CommandType.Text, SELECT_ALL, null))
            {
                while (sdr.Read())
                {
                    try
                    {
                        // Columns are read by name, so the column order in SELECT_ALL does not
                        // matter. Convert.ToInt32 and Convert.ToDateTime throw on DBNull, and the
                        // empty catch then skips that row. A NULL UserName or MessageContent
                        // instead becomes an empty string through DBNull.ToString.
                        int id = Convert.ToInt32(sdr["Id"]);
                        int userId = Convert.ToInt32(sdr["UserId"]);
                        string userName = sdr["UserName"].ToString();
                        string messageContent = sdr["MessageContent"].ToString();
                        DateTime createTime = Convert.ToDateTime(sdr["CreateTime"]);
                        int status = Convert.ToInt32(sdr["Status"]);

                        SiteMessageInfo info = new SiteMessageInfo(id, userId, userName, messageContent, createTime, status);

                        list.Add(info);
                    }
                    catch { }
                }

            }

            return list;
        }

        /// <summary>
        /// There is no try block here, so a conversion failure propagates to the caller; an id with
        /// no row returns null.
        /// </summary>
        public SiteMessageInfo GetSiteMessage(int id)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            paramList.Add(new SqlParameter(PARM_Id, SqlDbType.Int) { Value = id });

            using (SqlDataReader sdr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, SELECT, paramList.ToArray()))
            {
                // Only the first row is read, and the id comes from the argument rather than the
                // row.
                if (sdr.Read())
                {
                    int userId = Convert.ToInt32(sdr["UserId"]);
                    string userName = sdr["UserName"].ToString();
                    string messageContent = sdr["MessageContent"].ToString();
                    DateTime createTime = Convert.ToDateTime(sdr["CreateTime"]);
                    int status = Convert.ToInt32(sdr["Status"]);

                    return new SiteMessageInfo(id, userId, userName, messageContent, createTime, status);
                }
            }
            return null;
        }

        public int AddSiteMessage(SiteMessageInfo messageInfo)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            paramList.Add(new SqlParameter(PARM_Id, SqlDbType.Int) { Value = messageInfo.ID });
            paramList.Add(new SqlParameter(PARM_UserId, SqlDbType.Int) { Value = messageInfo.UserId });
            // UserName is sent with a 15-character size and MessageContent with 400, so longer
            // values are cut to those lengths. CreateTime comes from the object, not from the
            // server clock.
            paramList.Add(new SqlParameter(PARM_UserName, SqlDbType.NVarChar,15) { Value = messageInfo.UserName });
            paramList.Add(new SqlParameter(PARM_MessageContent, SqlDbType.NVarChar,400) { Value = messageInfo.MessageContent });
            paramList.Add(new SqlParameter(PARM_CreateTime, SqlDbType.DateTime) { Value = messageInfo.CreateTime });
            paramList.Add(new SqlParameter(PARM_Status, SqlDbType.Int) { Value = messageInfo.Status });

            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, INSERT, paramList.ToArray());
        }

        /// <summary>
        /// Deletes the row with the given id and returns SqlHelper.ExecuteNonQuery's result.
        /// </summary>
        public int DeleteSiteMessage(int id)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            paramList.Add(new SqlParameter(PARM_Id, SqlDbType.Int) { Value = id });

            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, DELETE, paramList.ToArray());
        }
    }
}
