/*
 * Performs lookup, listing, insert, update and delete on the ShopType table, whose rows pair a
 * type name with a flagName used for grouping. Each method binds SqlParameter values by array
 * position and passes them with a SQL constant to SqlHelper. It then either maps reader rows into
 * ShopTypeInfo or returns SqlHelper.ExecuteNonQuery's result. The id lookup and all writes use the
 * inventory distributed-transaction connection string, while both list queries use the
 * local-transaction one.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using NorriTo.IDAL;
using NorriTo.Model;
using NorriTo.DBUtility;

namespace NorriTo.SQLServerDAL
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly and reached
    /// from outside only through IShopType.
    /// </summary>
    class ShopType : IShopType
    {
        private const string SQL_GETTYPE_BY_TYPEID =
            "SELECT typeName,flagName  From ShopType Where TypeId= @TypeId";

        /// <summary>
        /// SELECT * depends on the table's column order. GetAllType reads column 0 as the int id, 1
        /// as the type name and 2 as flagName, so adding or reordering columns changes what it
        /// reads.
        /// </summary>
        private const string SQL_GETALLTYPE =
            "SELECT * From ShopType";

        private const string SQL_ADDTYPE =
            "INSERT INTO ShopType (TypeName,flagName) VALUES (@Name,@flagName)";

        private const string SQL_CHANGETYPE =
            "UPDATE ShopType SET TypeName=@Name,flagName=@flagName   Where TypeId= @TypeId";

        private const string SQL_DELETETYPE =
            "DELETE  From ShopType Where TypeId=@TypeId";

        private const string PARM_TYPEID = "@TypeId";
        private const string PARM_NAME = "@Name";
        private const string PARM_FLAG_NAME = "@flagName";

        public ShopTypeInfo GetShopType(int typeId)
        {
            SqlParameter[] parms = { new SqlParameter(PARM_TYPEID, SqlDbType.Int) };
            parms[0].Value = typeId;

            using (SqlDataReader sdr = SqlHelper.ExecuteReader(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_GETTYPE_BY_TYPEID, parms))
            {
                // A missing id returns null. Only the first row is read, and a NULL typeName or
                // flagName makes GetString throw, which the catch also turns into null.
                if (!sdr.HasRows)
                {
                    sdr.Close();
                    return null;
                }
                sdr.Read();
                try
                {
                    return new ShopTypeInfo(typeId, sdr.GetString(0), sdr.GetString(1));
                }
                catch
                {
                    return null;
                }
            }

        }

        public IList<ShopTypeInfo> GetAllType()
        {
            IList<ShopTypeInfo> list = new List<ShopTypeInfo>();
            using (SqlDataReader sdr = SqlHelper.ExecuteReader(
                SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, SQL_GETALLTYPE, null))
            {
                while (sdr.Read())
                {
                    try
                    {
                        // A row that fails conversion is dropped silently instead of aborting the
                        // whole list; an empty table yields an empty list.
                        ShopTypeInfo type = new ShopTypeInfo(sdr.GetInt32(0), sdr.GetString(1), sdr.GetString(2));
                        list.Add(type);
                    }
                    catch { }
                }
                sdr.Close();

                return list;
            }

        }


        public int AddType(ShopTypeInfo type)
        {
            // TypeName is sent with a 20-character size, so longer names are cut to 20; flagName
            // takes its size from the value.
            SqlParameter[] parms = { new SqlParameter(PARM_NAME, SqlDbType.NVarChar,20),
            new SqlParameter(PARM_FLAG_NAME, SqlDbType.NVarChar)};
            parms[0].Value = type.TypeName;
            parms[1].Value = type.FlagName;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_ADDTYPE, parms);
        }

        public int ChangeType(ShopTypeInfo type)
        {
            // Binding is positional: index 0 carries type.Id for the WHERE clause, and 1 and 2
            // carry the new name and flag.
            SqlParameter[] parms = { new SqlParameter(PARM_TYPEID, SqlDbType.Int) ,
            new SqlParameter(PARM_NAME,SqlDbType.NVarChar),
            new SqlParameter(PARM_FLAG_NAME,SqlDbType.NVarChar)};

            parms[0].Value = type.Id;
            parms[1].Value = type.TypeName;
            parms[2].Value = type.FlagName;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_CHANGETYPE, parms);
        }

        public int DeleteType(int typeId)
        {
            SqlParameter[] parms = { new SqlParameter(PARM_TYPEID, SqlDbType.Int) };
            parms[0].Value = typeId;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_DELETETYPE, parms);

        }


        /// <summary>
        /// Returns the types whose flagName matches the argument; an unmatched flag gives an empty
        /// list.
        /// </summary>
        public IList<ShopTypeInfo> GetAllTypeByFlag(string flagName)
        {
            string SQL_GETALLTYPEINFO =
           "SELECT TypeId, typeName  From ShopType Where FlagName= @flagName";

            SqlParameter[] parms = { new SqlParameter(PARM_FLAG_NAME, SqlDbType.NVarChar) };
            parms[0].Value = flagName;


            IList<ShopTypeInfo> list = new List<ShopTypeInfo>();
            using (SqlDataReader sdr = SqlHelper.ExecuteReader(
                SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, SQL_GETALLTYPEINFO, parms))
            {
                while (sdr.Read())
                {
                    try
                    {
                        // flagName is not selected, so the argument is stored in each item instead
                        // of a column value.
                        ShopTypeInfo type = new ShopTypeInfo(sdr.GetInt32(0), sdr.GetString(1), flagName);
                        list.Add(type);
                    }
                    catch { }
                }
                return list;
            }

        }

    }
}
