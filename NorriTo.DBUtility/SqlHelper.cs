/*
 * Runs SQL commands on SQL Server connections and keeps a process-wide cache of parameter arrays
 * keyed by a caller-chosen string. Every execute method builds a fresh SqlCommand and sends it
 * through PrepareCommand, which opens the connection if needed, attaches any transaction and adds
 * the caller's parameters. A finally block then empties the command's parameter collection, so the
 * same SqlParameter objects can be added to another command later. The connection string fields
 * are static readonly, so they are set up once when the type is first used.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace NorriTo.DBUtility
{
    /// <summary>
    /// 数据访问帮助类：连接字符串、执行命令和参数缓存
    /// </summary>
    public abstract class SqlHelper
    {
        /// <summary>
        /// Read once, from the connectionStrings section.
        /// </summary>
        public static readonly string ConnectionStringLocalTransaction = ConfigurationManager.ConnectionStrings["SQL_Local_ConnString"].ConnectionString;
        /// <summary>
        /// Each field reads its own named configuration entry. If any entry is missing, the indexer
        /// returns null and the static initializer throws, so every SqlHelper member then fails
        /// with TypeInitializationException.
        /// </summary>
        public static readonly string ConnectionStringInventoryDistributedTransaction = ConfigurationManager.ConnectionStrings["SQL_Inventory_ConnString"].ConnectionString;
        public static readonly string ConnectionStringOrderDistributedTransaction = ConfigurationManager.ConnectionStrings["SQL_Order_ConnString"].ConnectionString;
        public static readonly string ConnectionStringProfile = ConfigurationManager.ConnectionStrings["SQL_Profile_ConnString"].ConnectionString;

        /// <summary>
        /// One parameter array per SQL text; callers reuse the cached array with new values.
        /// </summary>
        private static Hashtable parmCache = Hashtable.Synchronized(new Hashtable());

        /// <summary>
        /// 执行命令，返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            SqlCommand cmd = new SqlCommand();
            // The using block closes the connection when the method returns or throws, so the
            // connection lives for this one command only.
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                try
                {
                    // Opening happens inside PrepareCommand, so a connection failure throws here
                    // and the finally block still clears the parameters.
                    PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                    return cmd.ExecuteNonQuery();
                }
                finally
                {
                    // SqlClient rejects a parameter that still belongs to another command's
                    // collection. Detaching the parameters here lets the caller reuse them,
                    // including a cached array.
                    cmd.Parameters.Clear();
                }
            }
        }

        /// <summary>
        /// 在已有事务中执行命令，返回受影响的行数
        /// </summary>
        public static int ExecuteNonQuery(SqlTransaction trans, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            SqlCommand cmd = new SqlCommand();
            try
            {
                // The command runs on the transaction's own connection, and nothing here closes,
                // commits or rolls back, so the caller keeps ownership of both.
                PrepareCommand(cmd, trans.Connection, trans, cmdType, cmdText, commandParameters);
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// 返回一个SqlDataReader；关闭reader时连接随之关闭，出错时关闭连接并抛出异常
        /// </summary>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType cmdType, string cmdText, params SqlParameter[] commandParameters)
        {
            SqlCommand cmd = new SqlCommand();
            // The connection is kept out of a using block because it must outlive this method: the
            // returned reader owns it.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                PrepareCommand(cmd, conn, null, cmdType, cmdText, commandParameters);
                // With CloseConnection, closing or disposing the reader also closes the
                // connection, so callers must dispose the reader, as the profile provider does
                // with its using blocks.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // On failure there is no reader to close the connection, so it is closed here and
                // the original exception is rethrown unchanged.
                conn.Close();
                throw;
            }
            finally
            {
                // This runs on both paths after the reader is created, so the caller's parameter
                // objects are free again while the reader is still open.
                cmd.Parameters.Clear();
            }
        }

        /// <summary>
        /// 缓存参数数组
        /// </summary>
        public static void CacheParameters(string cacheKey, params SqlParameter[] commandParameters)
        {
            // Assigning through the indexer replaces any array already stored under the key. The
            // array reference itself is stored, so every later reader of this key gets that same
            // instance.
            parmCache[cacheKey] = commandParameters;
        }

        /// <summary>
        /// 取出缓存的参数数组，没有时返回null
        /// </summary>
        public static SqlParameter[] GetCachedParameters(string cacheKey)
        {
            // A missing key gives null from the Hashtable indexer, and casting null succeeds, so
            // callers get null and must check for it.
            return (SqlParameter[])parmCache[cacheKey];
        }

        /// <summary>
        /// This is the shared setup for all execute methods. The transaction is attached only when
        /// one is passed, and a null parameter array adds no parameters.
        /// </summary>
        private static void PrepareCommand(SqlCommand cmd, SqlConnection conn, SqlTransaction trans, CommandType cmdType, string cmdText, SqlParameter[] cmdParms)
        {
            // A connection that is already open, such as a transaction's, is used as it is.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;
            cmd.CommandText = cmdText;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.CommandType = cmdType;

            if (cmdParms != null)
            {
                foreach (SqlParameter parm in cmdParms)
                    cmd.Parameters.Add(parm);
            }
        }
    }
}
