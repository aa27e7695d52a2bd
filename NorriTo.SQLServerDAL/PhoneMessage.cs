/*
 * Stores and reads phone confirmation records in the PhoneMessage table of the profile database.
 * Add stamps each row with the current local time, and Get uses that timestamp to return only a
 * user's latest row, so a newer Add supersedes older ones.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using NorriTo.DBUtility;

using NorriTo.Model;
using NorriTo.IDAL;

namespace NorriTo.SQLServerDAL
{
    public class PhoneMessage : IPhoneMessage
    {
        public int Add(PhoneNumberConfirmInfo info)
        {
            string sql = "INSERT INTO PhoneMessage(UserID,PhoneNumber,ReturnKey,CreateOn) VALUES(@UserID,@PhoneNumber,@Key,@CreateOn)";

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@UserID",SqlDbType.Int),
                new SqlParameter("@PhoneNumber",SqlDbType.NVarChar),
                new SqlParameter("@Key",SqlDbType.NVarChar),
                new SqlParameter("@CreateOn",SqlDbType.DateTime)};

            parameters[0].Value = info.UserID;
            parameters[1].Value = info.PhoneNumber;
            parameters[2].Value = info.ReturnKey;
            // CreateOn comes from this clock rather than from info, so the ordering in Get follows
            // insertion order.
            parameters[3].Value = DateTime.Now;

            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringProfile, CommandType.Text, sql, parameters);
        }

        public PhoneNumberConfirmInfo Get(int userID)
        {
            // SELECT * ties the ordinal reads below to the table's column order, so reordering
            // columns changes what is read.
            string sql = "SELECT TOP 1 * FROM PhoneMessage WHERE UserID = @userID ORDER BY CreateOn DESC";

            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@userID",SqlDbType.Int),};

            parameters[0].Value = userID;

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, sql, parameters))
            {
                if (dr.Read())
                {
                    // Any read failure, such as a NULL or mismatched type in the five columns,
                    // returns null, the same as no row.
                    try
                    {
                        return new PhoneNumberConfirmInfo(dr.GetInt32(0),
                            dr.GetInt32(1), dr.GetString(2), dr.GetString(3), dr.GetDateTime(4));
                    }
                    catch
                    { return null; }
                }
            }

            return null;
        }
    }
}
