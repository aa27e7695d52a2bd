/*
 * Reads and writes rows of the Advertisement table through SqlHelper, always against
 * SqlHelper.ConnectionStringInventoryDistributedTransaction. Every query selects the same ten
 * columns in the same order and maps each row by position into an AdvertisementInfo, so that
 * column list and the constructor call must change together. The list readers all sort by priority
 * descending, then by creation time descending, and they share two switches: a positive count adds
 * TOP(@count), and ignoreEnable = false adds a filter on Enable. GetAdvertisementsByPriority and
 * GetAdvertisementsByPriorityAndType build their SQL from fragments, while the other readers pick
 * among fixed strings. The write methods bind AdvertisementInfo fields to named parameters and
 * return what SqlHelper.ExecuteNonQuery returns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using NorriTo.IDAL;
using NorriTo.Model;
using NorriTo.DBUtility;


namespace NorriTo.SQLServerDAL
{
    /// <summary>
    ///  公告系统 - 广告部分数据访问类
    /// </summary>
    public class Advertisement : IAdvertisement
    {
        #region SQL语句

        private const string SQL_SELECT_ADVERTISEMENT = "SELECT AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE AdId=@Id Order BY priority desc,createTime desc";
        private const string SQL_SELECT_ADVERTISEMENTS = "SELECT AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement Order BY priority desc,createTime desc";
        private const string SQL_SELECT_ADVERTISEMENTS_BY_SHOPID = "SELECT AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE ShopId=@ShopId Order BY priority desc,createTime desc";
        private const string SQL_INSERT_ADVERTISEMENT = "INSERT INTO Advertisement(ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable) VALUES(@ShopId,@ShopName,@ShopTypeId,@Detail,@Image,@Priority,@createTime,@endTime,@Enable)";
        private const string SQL_UPDATE_ADVERTISEMENT = "UPDATE Advertisement SET ShopId=@ShopId,ShopName=@ShopName,ShopType=@ShopTypeId,Detail=@Detail,Image=@Image,Priority=@priority,createTime=@createTime,endTime=@endTime,Enable=@Enable WHERE AdId=@Id";
        /// <summary>
        /// Only the Enable column changes and every other column keeps its value;
        /// DisableAdvertisement supplies the new value.
        /// </summary>
        private const string SQL_DISABLE_ADVERTISEMENT = "UPDATE Advertisement SET Enable=@Enable WHERE AdId=@Id";

        #endregion

        #region 参数名称

        /// <summary>
        /// Each name must match its placeholder in the SQL text. PARM_AD_SHOP_TYPE supplies the
        /// value that the insert and update write into the ShopType column.
        /// </summary>
        private const string PARM_ADVERTISEMENT_ID = "@Id";
        private const string PARM_ADVERTISEMENT_SHOPID = "@ShopId";
        private const string PARM_ADVERTISEMENT_SHOP_Name = "@ShopName";
        private const string PARM_ADVERTISEMENT_DETAIL = "@Detail";
        private const string PARM_ADVERTISEMENT_IMAGE = "@Image";
        private const string PARM_AD_SHOP_TYPE = "@shopTypeId";
        private const string PARM_AD_PRIORITY = "@priority";
        private const string PARM_ADVERTISEMENT_createTIME = "@createTime";
        private const string PARM_ADVERTISEMENT_endTIME = "@endTime";
        private const string PARM_ADVERTISEMENT_ENABLE = "@Enable";

        #endregion

        #region IAdvertisement 成员

        /// <summary>
        /// 根据ID获取广告
        /// </summary>
        /// <param name="id">广告主键</param>
        /// <returns>广告信息</returns>
        public AdvertisementInfo GetAdvertisement(int id)
        {
            AdvertisementInfo advert = null;
            SqlParameter parameter = new SqlParameter(PARM_ADVERTISEMENT_ID, SqlDbType.Int) { Value = id };
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_SELECT_ADVERTISEMENT, parameter))
            {
                // Only the first row is read, and an id with no row gives null. Positions 0 to 9
                // follow the SELECT list, and GetString throws on a NULL ShopName, Detail or
                // Image, so those columns must hold values.
                if (reader.Read())
                    advert = new AdvertisementInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4), reader.GetString(5), reader.GetInt32(6), reader.GetDateTime(7), reader.GetDateTime(8), reader.GetBoolean(9));
                else return null;
            }
            return advert;
        }

        /// <summary>
        /// 获取指定数目的广告
        /// </summary>
        /// <param name="count">0表示获取所有</param>
        /// <returns></returns>
        public IList<AdvertisementInfo> GetAdvertisements(int count = 0, bool ignoreEnable = true)
        {
            // The unfiltered query is the default. It is used as is when count is 0 or negative
            // and ignoreEnable is true.
            string sql = SQL_SELECT_ADVERTISEMENTS;
            IList<AdvertisementInfo> adverts = new List<AdvertisementInfo>();
            // Only a positive count adds TOP. For example, count = 5 with ignoreEnable = false
            // returns at most 5 enabled ads, sorted by priority.
            if (count > 0)
            {
                // Enable = 'true' relies on SQL Server converting the string to bit 1, so only
                // enabled rows pass the filter.
                if (!ignoreEnable) { sql = "SELECT top(@count) AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE Enable= 'true' Order BY priority desc, createTime desc"; }
                else { sql = "SELECT top(@count) AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement Order BY priority desc, createTime desc"; }
                // TOP takes the count as a typed parameter instead of a number spliced into the
                // SQL text.
                SqlParameter parameter = new SqlParameter("@count", SqlDbType.Int) { Value = count };
                using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql, parameter))
                {
                    AdvertisementInfo advert;
                    while (reader.Read())
                    {
                        advert = new AdvertisementInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4), reader.GetString(5), reader.GetInt32(6), reader.GetDateTime(7), reader.GetDateTime(8), reader.GetBoolean(9));
                        adverts.Add(advert);
                    }
                    // Returning inside the using block means the second query below never runs
                    // when count is positive.
                    return adverts;
                }
            }
            // With no count, ignoreEnable = false still keeps only the enabled ads.
            if (!ignoreEnable) { sql = "SELECT AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE Enable= 'true' Order BY priority desc,createTime desc"; }
            // No parameters are passed here, since neither of the two queries that can reach this
            // point has a placeholder.
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql))
            {
                AdvertisementInfo advert;
                while (reader.Read())
                {
                    advert = new AdvertisementInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4), reader.GetString(5), reader.GetInt32(6), reader.GetDateTime(7), reader.GetDateTime(8), reader.GetBoolean(9));
                    adverts.Add(advert);
                }
                return adverts;

            }
        }

        /// <summary>
        /// 获取指定店铺的指定数目的广告信息
        /// </summary>
        /// <param name="shopId">店铺主键</param>
        /// <param name="count">0表示获取所有</param>
        /// <returns>广告信息集</returns>
        public IList<AdvertisementInfo> GetAdvertisementsByShop(int shopId, int count = 0, bool ignoreEnable = true)
        {
            // Starts from the query for all of a shop's ads; it runs unchanged only when count <=
            // 0 and ignoreEnable is true.
            string sql = SQL_SELECT_ADVERTISEMENTS_BY_SHOPID;
            IList<AdvertisementInfo> adverts = new List<AdvertisementInfo>();
            // The same two parameters are passed to whichever query runs; the versions without TOP
            // have no @count placeholder.
            SqlParameter[] parameters = new SqlParameter[]{
                                    new SqlParameter(PARM_ADVERTISEMENT_SHOPID,shopId),
                                    new SqlParameter("@count",SqlDbType.Int)
                                    };
            // The values are set again by index. For @count this is where the parameter gets its
            // value, because it was built with a type only.
            parameters[0].Value = shopId;
            parameters[1].Value = count;
            // For example, shopId 7, count 3 and ignoreEnable false return at most three enabled
            // ads of shop 7, highest priority first and newest first among ads of equal priority.
            if (count > 0)
            {
                if (!ignoreEnable) { sql = "SELECT top(@count) AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE ShopId=@ShopId and Enable='true' Order BY priority desc,createTime desc"; }
                else { sql = "SELECT top(@count) AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE ShopId=@ShopId Order BY priority desc,createTime desc"; }
                using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql, parameters))
                {
                    AdvertisementInfo advert;
                    while (reader.Read())
                    {
                        advert = new AdvertisementInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4), reader.GetString(5), reader.GetInt32(6), reader.GetDateTime(7), reader.GetDateTime(8), reader.GetBoolean(9));
                        adverts.Add(advert);
                    }
                }
                return adverts;
            }
            // Reached only when count <= 0. This path returns all of the shop's ads, disabled ones
            // included unless ignoreEnable is false.
            if (!ignoreEnable) { sql = "SELECT AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE ShopId=@ShopId and Enable='true' Order BY priority desc,createTime desc"; }
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql, parameters))
            {
                AdvertisementInfo advert;
                while (reader.Read())
                {
                    advert = new AdvertisementInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4), reader.GetString(5), reader.GetInt32(6), reader.GetDateTime(7), reader.GetDateTime(8), reader.GetBoolean(9));
                    adverts.Add(advert);
                }
                return adverts;
            }
        }

        /// <summary>
        /// 添加广告
        /// </summary>
        /// <param name="advert">广告信息</param>
        /// <returns>插入的结果 0-失败，1-成功</returns>
        public int InsertAdvertisement(AdvertisementInfo advert)
        {
            SqlParameter[] parameters = new SqlParameter[]{
                                    new SqlParameter(PARM_ADVERTISEMENT_ID,SqlDbType.Int),
                                    new SqlParameter(PARM_ADVERTISEMENT_SHOPID,SqlDbType.Int),
                                    new SqlParameter(PARM_ADVERTISEMENT_SHOP_Name,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADVERTISEMENT_DETAIL,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADVERTISEMENT_IMAGE,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADVERTISEMENT_createTIME,SqlDbType.DateTime),
                                    new SqlParameter(PARM_ADVERTISEMENT_ENABLE,SqlDbType.Bit),
                                    new SqlParameter(PARM_AD_PRIORITY,SqlDbType.Int),
                                    new SqlParameter(PARM_AD_SHOP_TYPE,SqlDbType.Int),
                                    new SqlParameter(PARM_ADVERTISEMENT_endTIME,SqlDbType.DateTime)
                                    };
            // Values are set by position, so each index must match the array above. For example,
            // index 5 is @createTime and takes advert.Datetime, and index 9 is @endTime and takes
            // advert.EndDatetime.
            parameters[0].Value = advert.Id;
            parameters[1].Value = advert.ShopId;
            parameters[2].Value = advert.ShopName;
            parameters[3].Value = advert.Detail;
            parameters[4].Value = advert.Image;
            parameters[5].Value = advert.Datetime;
            parameters[6].Value = advert.Enable;
            parameters[7].Value = advert.Priority;
            parameters[8].Value = advert.ShopTypeId;
            parameters[9].Value = advert.EndDatetime;
            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_INSERT_ADVERTISEMENT, parameters);
        }

        /// <summary>
        /// 修改广告
        /// </summary>
        /// <param name="advert">广告信息</param>
        /// <returns>修改的结果 0-失败，1-成功</returns>
        public int ChangeAdvertisement(AdvertisementInfo advert)
        {
            // Same parameter set as the insert. Here @Id picks the row in the WHERE clause and the
            // other values overwrite every column, so the caller must pass the full object,
            // createTime included.
            SqlParameter[] parameters = new SqlParameter[]{
                                    new SqlParameter(PARM_ADVERTISEMENT_ID,SqlDbType.Int),
                                    new SqlParameter(PARM_ADVERTISEMENT_SHOPID,SqlDbType.Int),
                                    new SqlParameter(PARM_ADVERTISEMENT_SHOP_Name,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADVERTISEMENT_DETAIL,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADVERTISEMENT_IMAGE,SqlDbType.NVarChar),
                                    new SqlParameter(PARM_ADVERTISEMENT_createTIME,SqlDbType.DateTime),
                                    new SqlParameter(PARM_ADVERTISEMENT_ENABLE,SqlDbType.Bit),
                                    new SqlParameter(PARM_AD_PRIORITY,SqlDbType.Int),
                                    new SqlParameter(PARM_AD_SHOP_TYPE,SqlDbType.Int),
                                    new SqlParameter(PARM_ADVERTISEMENT_endTIME,SqlDbType.DateTime)
                                    };
            parameters[0].Value = advert.Id;
            parameters[1].Value = advert.ShopId;
            parameters[2].Value = advert.ShopName;
            parameters[3].Value = advert.Detail;
            parameters[4].Value = advert.Image;
            parameters[5].Value = advert.Datetime;
            parameters[6].Value = advert.Enable;
            parameters[7].Value = advert.Priority;
            parameters[8].Value = advert.ShopTypeId;
            parameters[9].Value = advert.EndDatetime;
            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_UPDATE_ADVERTISEMENT, parameters);
        }

        /// <summary>
        /// 使广告不可用
        /// </summary>
        /// <param name="advertId">广告主键</param>
        /// <param name="disable">是否禁用</param>
        /// <returns>修改的结果 0-失败，1-成功</returns>
        public int DisableAdvertisement(int advertId, bool disable)
        {
            // The values given to the constructors are replaced by the assignments below. The flag
            // is inverted before binding: disable = true writes Enable = 0, and disable = false
            // writes Enable = 1, so this one method turns an ad off and back on.
            SqlParameter[] parameters = { new SqlParameter(PARM_ADVERTISEMENT_ID, advertId), new SqlParameter(PARM_ADVERTISEMENT_ENABLE, disable) };
            parameters[0].Value = advertId;
            parameters[1].Value = !disable;
            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_DISABLE_ADVERTISEMENT, parameters);
        }

        /// <summary>
        /// 根据优先级获取广告
        /// </summary>
        /// <param name="minPriority">最小优先级</param>
        /// <param name="maxPriority">最大优先级</param>
        /// <param name="count">小于等于0表示获取所有</param>
        /// <param name="ignoreEnable">是否忽略enable与否</param>
        /// <returns>广告信息合集</returns>
        public IList<AdvertisementInfo> GetAdvertisementsByPriority(int minPriority, int maxPriority, int count = -1, bool ignoreEnable = true)
        {
            // The query is assembled from these fragments in this order: SELECT, the optional TOP,
            // the columns with the priority range, the optional Enable filter, then the sort.
            string top = "top(@count) ";
            // Both bounds are inclusive; for example, minPriority 2 and maxPriority 5 keep rows
            // with priority 2, 3, 4 or 5. If minPriority is greater than maxPriority, no row
            // matches and the list comes back empty.
            string columnsAndFilter = "AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE priority >= @minPriority and priority <=@maxPriority ";
            string enabledOnly = "and Enable = 'true' ";
            string order = "Order BY priority desc,createTime desc";

            string sql = "SELECT ";
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter("@minPriority", SqlDbType.Int) { Value = minPriority });
            parms.Add(new SqlParameter("@maxPriority", SqlDbType.Int) { Value = maxPriority });
            IList<AdvertisementInfo> adverts = new List<AdvertisementInfo>();
            // Only a positive count adds TOP and its parameter, so the default -1 and also 0
            // return every matching row. With count 4 and ignoreEnable false, the text becomes
            // SELECT top(@count) AdId,... WHERE priority >= @minPriority and priority
            // <=@maxPriority and Enable = 'true' Order BY priority desc,createTime desc.
            if (count > 0)
            {
                parms.Add(new SqlParameter("@count", SqlDbType.Int) { Value = count });
                sql += top;
            }
            sql += columnsAndFilter;
            // The Enable filter starts with "and", so it must come after the fragment that holds
            // the WHERE clause and before the ORDER BY.
            if (!ignoreEnable)
            {
                sql += enabledOnly;
            }
            sql += order;
            // Only the fixed fragments go into the SQL text; every value from the caller reaches
            // the server through parms.
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql, parms.ToArray()))
            {
                AdvertisementInfo advert;
                while (reader.Read())
                {
                    // Same positional mapping as the other readers; a NULL in any of the three
                    // string columns makes GetString throw.
                    advert = new AdvertisementInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4), reader.GetString(5), reader.GetInt32(6), reader.GetDateTime(7), reader.GetDateTime(8), reader.GetBoolean(9));
                    adverts.Add(advert);
                }
                return adverts;
            }
        }

        /// <summary>
        /// 根据店铺类型优先级获取广告
        /// </summary>
        /// <param name="minPriority">最小优先级</param>
        /// <param name="maxPriority">最大优先级</param>
        /// <param name="shopType">店铺类型</param>
        /// <param name="count">小于等于0表示获取所有</param>
        /// <param name="ignoreEnable">是否忽略enable与否</param>
        /// <returns>广告信息合集</returns>
        public IList<AdvertisementInfo> GetAdvertisementsByPriorityAndType(int minPriority, int maxPriority, int shopType, int count = -1, bool ignoreEnable = true)
        {
            // Built the same way as GetAdvertisementsByPriority, with ShopType = @shopType added
            // to the WHERE clause.
            string top = "top(@count) ";
            string columnsAndFilter = "AdId,ShopId,ShopName,ShopType,Detail,Image,Priority,CreateTime,EndTime,Enable FROM Advertisement WHERE priority >= @minPriority and priority <=@maxPriority and ShopType = @shopType ";
            string enabledOnly = "and Enable = 'true' ";
            string order = "Order BY priority desc,createTime desc";

            string sql = "SELECT ";
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter("@minPriority", SqlDbType.Int) { Value = minPriority });
            parms.Add(new SqlParameter("@maxPriority", SqlDbType.Int) { Value = maxPriority });
            // shopType is compared with the ShopType column, the column that the insert and update
            // fill from ShopTypeId.
            parms.Add(new SqlParameter("@shopType", SqlDbType.Int) { Value = shopType });
            IList<AdvertisementInfo> adverts = new List<AdvertisementInfo>();
            // For example, minPriority 1, maxPriority 10, shopType 2 and count 5 give at most five
            // ads of shop type 2 with priority 1 to 10, highest priority first.
            if (count > 0)
            {
                parms.Add(new SqlParameter("@count", SqlDbType.Int) { Value = count });
                sql += top;
            }
            sql += columnsAndFilter;
            if (!ignoreEnable)
            {
                sql += enabledOnly;
            }
            sql += order;
            // The using block closes the reader when the method returns, so the list holds
            // AdvertisementInfo objects built from the rows and no open reader.
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql, parms.ToArray()))
            {
                AdvertisementInfo advert;
                while (reader.Read())
                {
                    advert = new AdvertisementInfo(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetInt32(3), reader.GetString(4), reader.GetString(5), reader.GetInt32(6), reader.GetDateTime(7), reader.GetDateTime(8), reader.GetBoolean(9));
                    adverts.Add(advert);
                }
                return adverts;
            }
        }

        #endregion
    }
}
