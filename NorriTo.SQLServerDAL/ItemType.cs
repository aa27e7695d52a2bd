/*
 * Reads and writes rows of the ItemType table, each holding an id, a name and a typeBelongs string
 * that groups types. Every method binds SqlParameter values by array position and passes them with
 * a SQL constant to SqlHelper. It then either maps reader rows into ItemTypeInfo or returns
 * SqlHelper.ExecuteNonQuery's result. The single lookup and all writes use the inventory
 * distributed-transaction connection string, while both list queries use the local-transaction
 * one.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.DBUtility;

namespace NorriTo.SQLServerDAL
{
    /// <summary>
    /// 本类完成对商品类型表的增删改查操作
    /// </summary>
    public class ItemType:IItemType
    {
        /// <summary>
        /// Selects only name and typeBelongs; GetItemType fills in the id from its own argument.
        /// </summary>
        private const string SQL_GETTYPE_BY_TYPEID =
            "SELECT name,typeBelongs  From ItemType Where TypeId= @TypeId";

        private const string SQL_GETALLTYPE =
            "SELECT typeId, Name,typeBelongs From ItemType";

        private const string SQL_ADDTYPE =
            "INSERT INTO ItemType (Name,typeBelongs) VALUES (@Name,@typeBelongs)";

        private const string SQL_CHANGETYPE =
            "UPDATE ItemType SET Name=@Name,Typebelongs=@typeBelongs   Where TypeId= @TypeId";

        private const string SQL_DELETETYPE =
            "DELETE  From ItemType Where TypeId=@TypeId";

        private const string PARM_TYPEID = "@TypeId";
        private const string PARM_NAME = "@Name";
        private const string PARM_TYPE_BELONGS = "@TypeBelongs";

        /// <summary>
        /// 根据类型Id获取类型信息
        /// </summary>
        /// <param name="typeId"> 类型Id</param>
        public ItemTypeInfo GetItemType(int typeId)
        {
            SqlParameter[] parms = { new SqlParameter(PARM_TYPEID, SqlDbType.Int) };
            parms[0].Value = typeId;

            using (SqlDataReader sdr = SqlHelper.ExecuteReader(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_GETTYPE_BY_TYPEID, parms))
            {
                // An unknown id returns null before Read is called, so callers must check for
                // null.
                if (!sdr.HasRows)
                {
                    sdr.Close();
                    return null;
                }
                sdr.Read();
                try
                {
                    // Only the first matching row is used. GetString throws on a NULL or
                    // non-string column, and the catch turns that into null, just like a missing
                    // row.
                    return new ItemTypeInfo(typeId, sdr.GetString(0), sdr.GetString(1));
                }
                catch
                {
                    return null;
                }
            }

        }

        /// <summary>
        /// Returns every row as ItemTypeInfo; an empty table gives an empty list, not null.
        /// </summary>
        public IList<ItemTypeInfo> GetAllType()
        {
            IList<ItemTypeInfo> list = new List<ItemTypeInfo>();
            using (SqlDataReader sdr = SqlHelper.ExecuteReader(
                SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, SQL_GETALLTYPE, null))
            {
                while (sdr.Read())
                {
                    try
                    {
                        // Column indexes follow SQL_GETALLTYPE: 0 is the int id, 1 the name, 2
                        // typeBelongs. A row whose conversion throws, such as one with a NULL
                        // name, is skipped silently, so the list can be shorter than the table.
                        ItemTypeInfo type = new ItemTypeInfo(sdr.GetInt32(0), sdr.GetString(1), sdr.GetString(2));
                        list.Add(type);
                    }
                    catch { }
                }

                return list;
            }

        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int AddType(ItemTypeInfo type)
        {
            // Name is sent with a 40-character size, so a longer name is cut to 40 characters.
            // typeBelongs has no size and takes its length from the value. The INSERT names no
            // TypeId column.
            SqlParameter[] parms = { new SqlParameter(PARM_NAME, SqlDbType.NVarChar,40),
            new SqlParameter(PARM_TYPE_BELONGS, SqlDbType.NVarChar)};
            parms[0].Value = type.Name;
            parms[1].Value = type.TypeBelongs;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_ADDTYPE,parms);
        }

        /// <summary>
        /// This is an explicit interface implementation, callable only through an IItemType
        /// reference. Index 0 must stay the id for the WHERE clause, with 1 the name and 2
        /// typeBelongs.
        /// </summary>
        int IItemType.ChangeType(ItemTypeInfo type)
        {
            SqlParameter[] parms = { new SqlParameter(PARM_TYPEID, SqlDbType.Int) ,
            new SqlParameter(PARM_NAME,SqlDbType.NVarChar),
            new SqlParameter(PARM_TYPE_BELONGS,SqlDbType.NVarChar)};

            parms[0].Value = type.TypeId;
            parms[1].Value = type.Name;
            parms[2].Value = type.TypeBelongs;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_CHANGETYPE, parms);
        }

        /// <summary>
        /// Also explicit, so it is reachable only via IItemType.
        /// </summary>
        int IItemType.DeleteType(int typeId)
        {
            SqlParameter[] parms = { new SqlParameter(PARM_TYPEID, SqlDbType.Int) };
            parms[0].Value = typeId;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_DELETETYPE, parms);

        }

        public IList<ItemTypeInfo> GetTypesByBelongs(string belongs)
        {
            string SQL_GETALLTYPEINFO =
           "SELECT typeId, Name From ItemType Where typeBelongs =@belongs";

            IList<ItemTypeInfo> list = new List<ItemTypeInfo>();
            SqlParameter parm = new SqlParameter("@belongs", SqlDbType.NVarChar);
            parm.Value = belongs;


            using (SqlDataReader sdr = SqlHelper.ExecuteReader(
                SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, SQL_GETALLTYPEINFO,parm))
            {
                while (sdr.Read())
                {
                    try
                    {
                        // typeBelongs is not selected, so the argument is stored in each item; the
                        // WHERE clause filtered on that value.
                        ItemTypeInfo type = new ItemTypeInfo(sdr.GetInt32(0), sdr.GetString(1), belongs);
                        list.Add(type);
                    }
                    catch { }
                }

                return list;
            }

        }
    }
}
