/*
 * Reads and writes rows of the Address table through SqlHelper, always against
 * SqlHelper.ConnectionStringProfile. The three readers run a fixed SELECT of AddrId, Name,
 * AddrLevel and ParentId, and they map each row by column position into an AddressInfo, so the
 * column order in the queries and the constructor arguments must stay in step. GetAreas returns
 * the level-1 rows and GetSchools returns the children of a given ParentId, so a caller can chain
 * the two to walk the hierarchy one level at a time. The insert, update and delete methods bind
 * AddressInfo fields or an id to named parameters and return what SqlHelper.ExecuteNonQuery
 * returns.
 */
using NorriTo.IDAL;
using NorriTo.Model;
using NorriTo.DBUtility;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;

namespace NorriTo.SQLServerDAL
{
    /// <summary>
    /// 地区数据访问类
    /// </summary>
    public class Address : IAddress
    {
        #region SQL语句

        /// <summary>
        /// Only rows with AddrLevel 1 are returned; the rows below them are reached through the
        /// ParentId query that follows.
        /// </summary>
        private const string SQL_SELECT_ADDRESS_AREAS = "SELECT AddrId,Name,AddrLevel,ParentId FROM Address WHERE AddrLevel = 1";
        private const string SQL_SELECT_ADDRESS_SCHOOL = "SELECT AddrId,Name,AddrLevel,ParentId FROM Address WHERE ParentId=@ParentId";
        private const string SQL_SELECT_ADDRESS_BY_AddressId = "SELECT AddrId,Name,AddrLevel,ParentId FROM Address WHERE AddrId=@AddressId";
        /// <summary>
        /// AddrId is left out of the column list, so the new row's key comes from the database side
        /// and not from the AddressInfo passed in.
        /// </summary>
        private const string SQL_INSERT_ADDRESS = "INSERT INTO Address(Name,AddrLevel,ParentId) VALUES(@Name,@AddrLevel,@ParentId)";
        private const string SQL_UPDATE_ADDRESS = "UPDATE Address SET Name=@Name,AddrLevel=@Addrlevel,ParentId=@ParentId WHERE AddrId=@AddressId";
        private const string SQL_DELETE_ADDRESS = "DELETE FROM Address Where AddrId=@AddressId";

        #endregion

        #region Parameters

        /// <summary>
        /// Each name must match its placeholder in the SQL text above, because the parameters below
        /// are bound by name.
        /// </summary>
        private const string PARM_ADDRESS_NAME = "@Name";
        private const string PARM_ADDRESS_ADDRLEVEL = "@AddrLevel";
        private const string PARM_ADDRESS_PARENTID = "@ParentId";
        private const string PARM_ADDRESS_AddressId = "@AddressId";

        #endregion

        #region IAddress 成员

        /// <summary>
        /// 获取一级地区的数据集
        /// </summary>
        /// <returns></returns>
        public IList<AddressInfo> GetAreas()
        {
            IList<AddressInfo> areas = new List<AddressInfo>();
            // The using block disposes the reader once every row has been copied into the list.
            // When no row has AddrLevel 1, the method returns an empty list, not null.
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_SELECT_ADDRESS_AREAS))
            {
                AddressInfo area;
                while (reader.Read())
                {
                    // Columns are read by position 0 to 3 in the order of the SELECT list.
                    // GetString and GetInt32 throw on a database NULL, so Name and ParentId must
                    // hold values in every row, top-level rows included.
                    area = new AddressInfo(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), reader.GetInt32(3));
                    areas.Add(area);
                }
            }
            return areas;
        }

        /// <summary>
        /// 根据ParentId获取元素集
        /// </summary>
        /// <returns>元素集</returns>
        public IList<AddressInfo> GetSchools(int areaId)
        {
            IList<AddressInfo> areas = new List<AddressInfo>();
            List<SqlParameter> parameters = new List<SqlParameter>();
            // The parent id is sent as a typed Int parameter; for example, areaId 3 returns every
            // row whose ParentId is 3, whatever its AddrLevel.
            parameters.Add(new SqlParameter(PARM_ADDRESS_PARENTID, SqlDbType.Int) { Value = areaId });
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_SELECT_ADDRESS_SCHOOL, parameters.ToArray()))
            {
                AddressInfo area;
                while (reader.Read())
                {
                    area = new AddressInfo(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), reader.GetInt32(3));
                    areas.Add(area);
                }
                // Returning inside the using block still disposes the reader before the caller
                // gets the list.
                return areas;
            }
        }

        /// <summary>
        /// 根据AddressId 获取地区对象
        /// </summary>
        /// <param name="addressId">Address主键</param>
        /// <returns>Address 对象</returns>
        public AddressInfo GetAddress(int addressId)
        {
            AddressInfo area = null;
            SqlParameter parameter = new SqlParameter(PARM_ADDRESS_AddressId, SqlDbType.Int) { Value = addressId };
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_SELECT_ADDRESS_BY_AddressId, parameter))
            {
                // Only the first matching row is read, and an id with no row gives null rather
                // than an exception.
                if (reader.Read())
                    area = new AddressInfo(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), reader.GetInt32(3));
                else return null;
            }
            return area;
        }

        /// <summary>
        /// 添加地区信息
        /// </summary>
        /// <param name="area">地区对象</param>
        /// <returns>插入的结果 0-失败，1-成功</returns>
        public int AddAddress(AddressInfo area)
        {
            // Parameters are matched to the SQL by name, so the array order matters only for the
            // index-based assignments below.
            SqlParameter[] parameters = {
                                    new SqlParameter(PARM_ADDRESS_NAME,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADDRESS_ADDRLEVEL,SqlDbType.Int),
                                    new SqlParameter(PARM_ADDRESS_PARENTID,SqlDbType.Int)
                                };

            parameters[0].Value = area.Name;
            parameters[1].Value = area.AddrLevel;
            parameters[2].Value = area.ParentId;

            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_INSERT_ADDRESS, parameters);
        }

        /// <summary>
        /// 修改地区信息
        /// </summary>
        /// <param name="area">地区对象</param>
        /// <returns>修改的结果 0-失败，1-成功</returns>
        public int ChangeAddress(AddressInfo area)
        {
            SqlParameter[] parameters = {
                                    new SqlParameter(PARM_ADDRESS_NAME,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADDRESS_ADDRLEVEL,SqlDbType.Int),
                                    new SqlParameter(PARM_ADDRESS_PARENTID,SqlDbType.Int),
                                    new SqlParameter(PARM_ADDRESS_AddressId,SqlDbType.Int)
                                };

            parameters[0].Value = area.Name;
            parameters[1].Value = area.AddrLevel;
            parameters[2].Value = area.ParentId;
            // AddressId picks the row, and the other three values overwrite its columns, so the
            // caller must pass the full current object, not only the changed fields.
            parameters[3].Value = area.AddressId;

            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_UPDATE_ADDRESS, parameters);
        }

        /// <summary>
        /// 删除地区信息
        /// </summary>
        /// <param name="areaId">地区信息主键</param>
        /// <returns>删除的结果 0-失败，1-成功</returns>
        public int DeleteAddress(int areaId)
        {
            SqlParameter parameter = new SqlParameter(PARM_ADDRESS_AddressId, SqlDbType.Int) { Value = areaId };
            // Deletes by key alone; rows whose ParentId points at this id are not touched here.
            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringProfile, CommandType.Text, SQL_DELETE_ADDRESS, parameter);
        }

        #endregion
    }
}
