/*
 * Reads profile and account data from the profile database through SqlHelper.ExecuteReader, one
 * parameterized query per method on SqlHelper.ConnectionStringProfile. Each method builds fresh
 * SqlParameter objects and disposes the reader in a using block, which also closes the connection
 * because the reader was opened with CloseConnection. A lookup that finds no row returns 0 or null
 * instead of throwing. Nullable text columns go through GetText, so a database NULL becomes a null
 * string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using NorriTo.DBUtility;
using NorriTo.IProfileDAL;
using NorriTo.Model;

namespace NorriTo.SQLProfileDAL
{
    /// <summary>
    /// Profile数据访问类：Profiles 与 Account 表
    /// </summary>
    public class NorriToProfileProvider : INorriToProfileProvider
    {
        /// <summary>
        /// This is the base query. GetUniqueID appends SQL_AND_ISANONYMOUS to it when the
        /// authentication type matters, so the leading space in that fragment keeps the words
        /// apart.
        /// </summary>
        private const string SQL_SELECT_UNIQUEID = "SELECT UniqueID FROM Profiles WHERE Username = @Username AND ApplicationName = @ApplicationName";
        private const string SQL_AND_ISANONYMOUS = " AND IsAnonymous = @IsAnonymous";
        private const string SQL_SELECT_INACTIVE = "SELECT Username FROM Profiles WHERE ApplicationName = @ApplicationName AND LastActivityDate <= @LastActivityDate AND IsAnonymous = @IsAnonymous";
        /// <summary>
        /// The inner join means a profile with no Account row returns no row, and GetAccountInfo
        /// then returns null.
        /// </summary>
        private const string SQL_SELECT_ACCOUNT = "SELECT Account.Email, Account.Name, Account.Sex, Account.AddressId, Account.AddressDetail, Account.Phone, Account.Image FROM Profiles INNER JOIN Account ON Profiles.UniqueID = Account.UniqueID WHERE Profiles.Username = @Username AND Profiles.ApplicationName = @ApplicationName";
        /// <summary>
        /// Several accounts can match one phone; GetUsernameByPhone reads only the first row
        /// returned.
        /// </summary>
        private const string SQL_SELECT_USERNAME_BY_PHONE = "SELECT Profiles.Username FROM Profiles INNER JOIN Account ON Profiles.UniqueID = Account.UniqueID WHERE Account.Phone = @Phone";
        /// <summary>
        /// COUNT(*) returns exactly one row even when no account matches, and its value is then 0.
        /// </summary>
        private const string SQL_COUNT_PHONE = "SELECT COUNT(*) FROM Account WHERE Phone = @Phone";

        private const string PARM_USERNAME = "@Username";
        private const string PARM_APPLICATION_NAME = "@ApplicationName";
        private const string PARM_IS_ANONYMOUS = "@IsAnonymous";
        private const string PARM_LAST_ACTIVITY_DATE = "@LastActivityDate";
        private const string PARM_PHONE = "@Phone";

        /// <summary>
        /// 获取用户Profile的Id，没有时返回0
        /// </summary>
        public int GetUniqueID(string userName, bool isAuthenticated, bool ignoreAuthenticationType, string appName)
        {
            // A list is used here because the third parameter is added in only one branch.
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter(PARM_USERNAME, SqlDbType.NVarChar, 256) { Value = userName });
            parms.Add(new SqlParameter(PARM_APPLICATION_NAME, SqlDbType.NVarChar, 256) { Value = appName });
            string sql = SQL_SELECT_UNIQUEID;
            // When ignoreAuthenticationType is true, any profile with this name and application
            // matches, whether anonymous or not.
            if (!ignoreAuthenticationType)
            {
                sql += SQL_AND_ISANONYMOUS;
                // IsAnonymous is the inverse of isAuthenticated, so an authenticated caller (true)
                // matches only rows with IsAnonymous = 0.
                parms.Add(new SqlParameter(PARM_IS_ANONYMOUS, SqlDbType.Bit) { Value = !isAuthenticated });
            }
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, sql, parms.ToArray()))
            {
                // Only the first matching row is read, and no row gives 0. GetInt32 needs UniqueID
                // to be a non-null int column.
                return dr.Read() ? dr.GetInt32(0) : 0;
            }
        }

        /// <summary>
        /// 获取在指定日期之后未活动的用户名；0为已认证用户，1为匿名用户
        /// </summary>
        public IList<string> GetInactiveProfiles(int authenticationOption, DateTime userInactiveSinceDate, string appName)
        {
            IList<string> usernames = new List<string>();
            // authenticationOption 0 maps to IsAnonymous false and any other value maps to true,
            // so an option of 2 also selects anonymous profiles. The <= comparison includes
            // profiles whose last activity falls exactly on the cutoff.
            SqlParameter[] parms = {
                new SqlParameter(PARM_APPLICATION_NAME, SqlDbType.NVarChar, 256) { Value = appName },
                new SqlParameter(PARM_LAST_ACTIVITY_DATE, SqlDbType.DateTime) { Value = userInactiveSinceDate },
                new SqlParameter(PARM_IS_ANONYMOUS, SqlDbType.Bit) { Value = authenticationOption != 0 }
            };
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_SELECT_INACTIVE, parms))
            {
                // Usernames are added in reader order; when none match, the result is an empty
                // list, never null.
                while (dr.Read())
                    usernames.Add(dr.GetString(0));
            }
            return usernames;
        }

        /// <summary>
        /// 获取用户的账户信息，没有时返回null
        /// </summary>
        public AccountInfo GetAccountInfo(string userName, string appName)
        {
            SqlParameter[] parms = {
                new SqlParameter(PARM_USERNAME, SqlDbType.NVarChar, 256) { Value = userName },
                new SqlParameter(PARM_APPLICATION_NAME, SqlDbType.NVarChar, 256) { Value = appName }
            };
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_SELECT_ACCOUNT, parms))
            {
                // A missing profile or a missing Account row both end here with null.
                if (!dr.Read())
                    return null;
                // Columns are read by position in SQL_SELECT_ACCOUNT order: Email, Name, Sex,
                // AddressId, AddressDetail, Phone, Image. Sex and AddressId must be non-null
                // because GetBoolean and GetInt32 throw on DBNull; the five text columns go
                // through GetText instead.
                return new AccountInfo(GetText(dr, 0), GetText(dr, 1), dr.GetBoolean(2), dr.GetInt32(3), GetText(dr, 4), GetText(dr, 5), GetText(dr, 6));
            }
        }

        /// <summary>
        /// 根据绑定的手机号获取用户名，没有时返回null
        /// </summary>
        public string GetUsernameByPhone(string phone)
        {
            // The single SqlParameter reaches ExecuteReader through its params array as a
            // one-element array.
            SqlParameter parm = new SqlParameter(PARM_PHONE, SqlDbType.NVarChar, 20) { Value = phone };
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_SELECT_USERNAME_BY_PHONE, parm))
            {
                // Null is returned only when no account has this phone.
                return dr.Read() ? dr.GetString(0) : null;
            }
        }

        /// <summary>
        /// 手机号绑定的账户数，0表示没有可解绑的
        /// </summary>
        public int CheckIsUnbindPhone(string phone)
        {
            SqlParameter parm = new SqlParameter(PARM_PHONE, SqlDbType.NVarChar, 20) { Value = phone };
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_COUNT_PHONE, parm))
            {
                // COUNT(*) yields an int, which GetInt32 reads directly. A result of 2 means two
                // accounts share the phone.
                return dr.Read() ? dr.GetInt32(0) : 0;
            }
        }

        /// <summary>
        /// Turns DBNull in a nullable text column into null, because GetString alone would throw
        /// there.
        /// </summary>
        private static string GetText(SqlDataReader dr, int i)
        {
            return dr.IsDBNull(i) ? null : dr.GetString(i);
        }
    }
}
