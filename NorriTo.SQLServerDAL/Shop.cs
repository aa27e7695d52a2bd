/*
 * Reads and writes merchant records: the Shop table, the ServiceArea rows that link a shop to
 * school ids, and the ShopImage rows that hold its gallery. Most reads build ShopInfo by ordinal
 * from a 14-column select and then run two more queries per shop, one for its school ids and one
 * for its images. Some list methods read only ShopId and reload each shop through GetShop. AddShop
 * and ChangeShop each open their own connection and transaction so the shop row, its schools and
 * its images are written or rolled back together. Keyword search builds its SQL per keyword count
 * and caches the matching parameter set through SqlHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using NorriTo.DBUtility;
using NorriTo.Model;
using System.Data;
using NorriTo.IDAL;
using System.Configuration;
namespace NorriTo.SQLServerDAL
{
    /// <summary>
    /// Data access for merchants. Reads build ShopInfo with its service school ids and gallery
    /// images, and writes keep the Shop, ServiceArea and ShopImage rows in one transaction.
    /// </summary>
    public class Shop : NorriTo.IDAL.IShop
    {
        #region Sql
        /// <summary>
        /// Column order here matters only for ShopId, since GetShopsByArea reads that column by
        /// name and reloads everything else through GetShop.
        /// </summary>
        private const string SQL_SEARCH_SHOPLIST = "SELECT shopid ,areaid ,name ,descn, image, phone, address, enable ,BossId,ShopTypeId,longitude,latitude,notice,couponUrl From Shop Where AreaId= @AreaId";
        /// <summary>
        /// Prefix of the keyword search. It ends with two open brackets that the fragments below
        /// fill and close.
        /// </summary>
        private const string SQL_SEARCH_SHOPLIST_SEARCH = "SELECT shopid ,areaid ,name ,descn, image, phone, address, enable ,BossId,ShopTypeId,longitude,latitude,notice,couponUrl From Shop Where AreaId=@AreaId  and ((";
        /// <summary>
        /// {0} receives a parameter name, not a keyword. The column side is lowered in SQL while
        /// the keyword value is bound unchanged, and the pattern matches a name that contains the
        /// keyword anywhere.
        /// </summary>
        private const string SQL_SELECT_SHOPLIST_BY_SEARCH2 = "lower( Name) Like'%'+{0}+ '%'";
        /// <summary>
        /// Separator placed between two keyword groups. Because it is an OR, a shop matches when
        /// its name contains any one of the keywords.
        /// </summary>
        private const string SQL_SELECT_SHOPLIST_BY_SEARCH3 = ") OR (";
        /// <summary>
        /// Closes the last keyword group and the outer bracket left open by the prefix.
        /// </summary>
        private const string SQL_SELECT_SHOPLIST_BY_SEARCH4 = "))";
        private const string SQL_SEARCH_BY_SHOPID = "SELECT shopid ,areaid ,name ,descn, image, phone, address, enable ,BossId,ShopTypeId,longitude,latitude,notice,couponUrl FROM Shop Where ShopId=@ShopId";
        /// <summary>
        /// ShopId is not in the column list, so the database supplies it. AddShop has to find the
        /// new id afterwards by Phone and Name.
        /// </summary>
        private const string SQL_ADD_SHOP = "INSERT INTO Shop(AreaId,Name,Descn,Image,Phone,Address,Enable,BossId,ShopTypeId,Longitude,latitude,notice,couponUrl) VALUES(@AreaId,@Name,@Descn,@Image,@Phone,@Address,@Enable,@BossId,@ShopTypeId,@longitude,@latitude,@Notice,@couponUrl)";
        /// <summary>
        /// Overwrites every shop column by ShopId, so the ShopInfo passed in must carry every
        /// field, not only the ones being changed.
        /// </summary>
        private const string SQL_UPDATE_SHOP = "UPDATE SHOP SET AreaId=@AreaId,Name=@Name,Descn=@Descn,Image=@Image,Phone=@Phone,Address=@Address, Enable=@Enable,BossId = @BossId,ShopTypeId = @ShopTypeId,longitude=@longitude,latitude=@latitude,Notice=@Notice,couponUrl=@couponUrl Where shopId=@ShopId";
        /// <summary>
        /// Touches only the Enable flag and leaves schools and images as they are.
        /// </summary>
        private const string SQL_DISABLESHOP = "UPDATE SHOP SET Enable=@Enable Where shopId= @ShopId ";
        /// <summary>
        /// ServiceArea holds one row per shop and school pair, so a shop serving three schools has
        /// three rows.
        /// </summary>
        private const string SQL_SELECT_SCHOOLIDS_BY_SHOPID = "SELECT [ShopId] ,[SchoolId] FROM [ServiceArea] WHERE ShopId = @ShopId";
        private const string SQL_INSERT_SERVICESCHOOL = "INSERT INTO [ServiceArea] ([ShopId] ,[SchoolId]) VALUES (@ShopId, @SchoolId)";
        /// <summary>
        /// Removes every school link of a shop so ChangeShop can write the new set from scratch.
        /// </summary>
        private const string SQL_DELETE_SERVICESCHOOLS_BY_SHOPID = "DELETE FROM [ServiceArea] WHERE ShopId = @ShopId";
        /// <summary>
        /// GetShopByAreaAndType runs this but uses only column 0, reloading each shop through
        /// GetShop.
        /// </summary>
        private const string SQL_SELECT_SHOPLIST_BY_AREAID_SHOPTYPEID = "SELECT [ShopId] ,[AreaId] ,[Name] ,[Descn] ,[Image] ,[Phone] ,[Address] ,[Enable] ,[BossId] ,[ShopTypeId] ,[Longitude] ,[Latitude] ,[Notice],[couponUrl] FROM [Shop] WHERE AreaId = @AreaId AND ShopTypeId = @ShopTypeId";
        #endregion Sql
        #region Parm
        private const string PARM_SHOP_AREAID = "@AreaId";
        private const string PARM_SHOP_KEYWORDS = "@KeyWords";
        private const string PARM_SHOPID = "@ShopId";
        private const string PARM_AREAID = "@AreaId";
        private const string PARM_NAME = "@Name";
        private const string PARM_DESCN = "@Descn";
        private const string PARM_IMAGE = "@Image";
        private const string PARM_PHONE = "@Phone";
        private const string PARM_ADDRESS = "@Address";
        private const string PARM_ENABLE = "@Enable";
        private const string PARM_SCHOOLID = "@SchoolId";
        private const string PARM_BOSSID = "@BossId";
        private const string PARM_LONGITUDE = "@Longitude";
        private const string PARM_Latitude = "@Latitude";
        private const string PARM_SHOP_TYPE_ID = "@ShopTypeId";
        private const string PARM_NOTICE = "@Notice";
        private const string PARM_CouponUrl = "@couponUrl";
        #endregion Parm
        /// <summary>
        /// Returns every shop in the area. Each row is reloaded through GetShop, so every shop
        /// costs extra queries for its details, schools and images.
        /// </summary>
        public IList<ShopInfo> GetShopsByArea(int areaId)
        {
            IList<ShopInfo> shops = new List<ShopInfo>();
            SqlParameter[] parameters = { new SqlParameter("@AreaId",SqlDbType.Int) };
            parameters[0].Value = areaId;
            // The reader is not in a using block, and the finally below disposes it whether the
            // loop ends normally or throws.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_SEARCH_SHOPLIST, parameters);
            try
            {
                while (dataReader.Read())
                {
                    // A shop that disappears between the list read and the reload returns null and
                    // is left out.
                    ShopInfo shop = GetShop(int.Parse(dataReader["ShopId"].ToString().Trim()));
                    if (null != shop)
                    {
                        shops.Add(shop);
                    }
                }
                // The finally still disposes the reader after this Close.
                dataReader.Close();
                return shops;
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
        }

        /// <summary>
        /// 从到地点区域取，取出店家列表
        /// </summary>
        /// <param name="areaId">地点区域</param>
        /// <param name="keywords">关键字</param>
        /// <returns>符合查询条件的店家列表</returns>
        public IList<ShopInfo> GetShopsBySearch(int areaId, string[] keywords)
        {
            IList<ShopInfo> shops = new List<ShopInfo>();
            // keywords must not be null, since its Length is read at once. Each element becomes
            // its own OR group in the SQL.
            int keywordCount = keywords.Length;

            StringBuilder commandText = new StringBuilder(SQL_SEARCH_SHOPLIST_SEARCH);
            // Builds one OR group per keyword. For two keywords the text ends with "((lower( Name)
            // Like'%'+@KeyWords1+ '%') OR (lower( Name) Like'%'+@KeyWords2+ '%'))".
            for (int i = 1; i < keywordCount + 1; i++)
            {
                // Only the parameter name is written into the SQL text. The keyword itself is
                // always bound as a parameter value.
                commandText.Append(string.Format(SQL_SELECT_SHOPLIST_BY_SEARCH2, PARM_SHOP_KEYWORDS + i));
                // Every group but the last is followed by ") OR (", and the last one closes both
                // open brackets.
                commandText.Append((i < keywordCount) ? SQL_SELECT_SHOPLIST_BY_SEARCH3 : SQL_SELECT_SHOPLIST_BY_SEARCH4);
            }

            // The text depends only on how many keywords there are, never on their values. The
            // same string is also the command text executed below.
            string cacheKey = commandText.ToString();
            // Parameter sets are cached under the full SQL text, so each keyword count gets its
            // own set. The cached set is shared and only its values are overwritten on each call.
            SqlParameter[] parameters = SqlHelper.GetCachedParameters(cacheKey);
            if (parameters == null)
            {
                // One slot for the area and one per keyword: three keywords give an array of four,
                // @AreaId followed by @KeyWords1 to @KeyWords3.
                parameters = new SqlParameter[keywordCount + 1];
                parameters[0] = new SqlParameter(PARM_SHOP_AREAID, SqlDbType.Int);

                for (int i = 1; i < keywordCount + 1; i++)
                {
                    // The number appended here matches the one written into the SQL text above for
                    // the same i, which is what binds each keyword to its LIKE.
                    parameters[i] = new SqlParameter(PARM_SHOP_KEYWORDS + i, SqlDbType.VarChar);
                }

                // Stored only on the first use of a given keyword count. Later calls with the same
                // count get the cached array back and skip this block.
                SqlHelper.CacheParameters(cacheKey, parameters);
            }

            // Values are assigned by position: index 0 is the area, and index i+1 holds
            // keywords[i]. This must match the order in which the parameters were created.
            parameters[0].Value = areaId;
            for (int i = 0; i < keywordCount; i++)
            {
                parameters[i + 1].Value = keywords[i];
            }

            // This search uses the LocalTransaction connection string, while every other read in
            // this class uses InventoryDistributedTransaction.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringLocalTransaction, CommandType.Text, cacheKey, parameters);
                try
                {
                    while (dataReader.Read())
                    {
                        // Shops here are built straight from the search row rather than through
                        // GetShop. Ordinals follow the select, and Notice (12) and couponUrl (13)
                        // are passed last, after the school ids and images. A NULL in any string
                        // column makes GetString throw, and since only a finally follows, the
                        // exception leaves the method.
                        ShopInfo shop = new ShopInfo(
                            dataReader.GetInt32(0),
                            dataReader.GetInt32(1),
                            dataReader.GetString(2),
                            dataReader.GetString(3),
                            dataReader.GetString(4),
                            dataReader.GetString(5),
                            dataReader.GetString(6),
                            dataReader.GetBoolean(7),
                            dataReader.GetInt32(8),
                            dataReader.GetInt32(9),
                            (float)dataReader.GetDouble(10),
                            (float)dataReader.GetDouble(11),
                            GetSchoolsByShopId(dataReader.GetInt32(0)),
                            GetImagesByShopId(dataReader.GetInt32(0)),
                            dataReader.GetString(12),
                            dataReader.GetString(13)
                        );
                        // Each matching shop is added once, however many of the keywords its name
                        // contains, because the groups are joined with OR in a single query.
                        shops.Add(shop);
                    }
                }
                finally
                {
                    if (dataReader != null) dataReader.Dispose();
                }
            
            return shops;
        }

        /// <summary>
        /// 根据ShopId取得店家
        /// </summary>
        /// <param name="shopId">店家Id</param>
        /// <returns>店家信息</returns>
        public ShopInfo GetShop(int shopId)
        {
            // A single id parameter is enough, since the select filters on ShopId alone.
            SqlParameter[] parameters = { new SqlParameter(PARM_SHOPID, SqlDbType.Int) };
            parameters[0].Value = shopId;

            // The reader closes at the end of the using, including on the early return for an
            // unknown id.
            using (SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_SEARCH_BY_SHOPID, parameters))
            {
                // An unknown shopId gives null rather than an exception.
                if (!dataReader.HasRows)
                {
                    dataReader.Close();
                    return null;
                }
                // Only the first row is used, since ShopId identifies a single shop.
                while (dataReader.Read())
                {
                    // The constructor takes the school ids and images before notice and couponUrl,
                    // although those two sit at ordinals 12 and 13 of the select. Each list comes
                    // from its own query. A NULL string column throws out of this method, since
                    // nothing here catches it.
                    return new ShopInfo(
                        dataReader.GetInt32(0),
                        dataReader.GetInt32(1),
                        dataReader.GetString(2),
                        dataReader.GetString(3),
                        dataReader.GetString(4),
                        dataReader.GetString(5),
                        dataReader.GetString(6),
                        dataReader.GetBoolean(7),
                        dataReader.GetInt32(8),
                        dataReader.GetInt32(9),
                        (float)dataReader.GetDouble(10),
                        (float)dataReader.GetDouble(11),
                        GetSchoolsByShopId(dataReader.GetInt32(0)),
                        GetImagesByShopId(dataReader.GetInt32(0)),
                        dataReader.GetString(12),
                        dataReader.GetString(13)
                        );
                }
            }
            // Reached only if HasRows was true but Read found no row.
            return null;
        }

        /// <summary>
        /// 增加一个店家
        /// 包括
        /// 增加店家信息
        /// 增加店家服务区域及图片信息
        /// </summary>
        /// <param name="shop">店家信息</param>
        /// <returns>成功或失败</returns>
        public int AddShop(ShopInfo shop)
        {
            // SqlHelper's connection string is used to open a connection owned by this method, so
            // the insert, the id lookup and the link rows can share one transaction.
            using (SqlConnection connection=new SqlConnection(SqlHelper.ConnectionStringInventoryDistributedTransaction))
            {
                try
                {
                    connection.Open();
                }
                catch
                {
                    // A failed open returns 0 before any transaction exists, so there is nothing
                    // to roll back.
                    return 0;
                }
                // Every later step is given this transaction. Each failure path rolls it back and
                // returns 0, and 1 is returned only after Commit.
                SqlTransaction sqlTransaction = connection.BeginTransaction();

                // The parameters are filled by position below, so their order here must match the
                // assignments, from index 0 (@AreaId) to 12 (@couponUrl).
                SqlParameter[] parameters = {
                                                new SqlParameter("@AreaId", SqlDbType.Int),
                                                new SqlParameter(PARM_NAME, SqlDbType.VarChar),
                                                new SqlParameter(PARM_DESCN, SqlDbType.VarChar),
                                                new SqlParameter(PARM_IMAGE, SqlDbType.VarChar),
                                                new SqlParameter(PARM_PHONE, SqlDbType.VarChar),
                                                new SqlParameter(PARM_ADDRESS, SqlDbType.NVarChar),
                                                new SqlParameter(PARM_ENABLE, SqlDbType.Bit),
                                                new SqlParameter(PARM_BOSSID,SqlDbType.Int),
                                                new SqlParameter(PARM_SHOP_TYPE_ID,SqlDbType.Int),
                                                new SqlParameter(PARM_LONGITUDE,SqlDbType.Float),
                                                new SqlParameter(PARM_Latitude,SqlDbType.Float),
                                                new SqlParameter(PARM_NOTICE,SqlDbType.NVarChar,250),
                                                new SqlParameter(PARM_CouponUrl,SqlDbType.NVarChar,255)
                                            };

                // Enable, longitude and latitude are taken from the ShopInfo as given, so a new
                // shop can be stored already disabled.
                parameters[0].Value = shop.AreaId;
                parameters[1].Value = shop.Name;
                parameters[2].Value = shop.Description;
                parameters[3].Value = shop.Image;
                parameters[4].Value = shop.Phone;
                parameters[5].Value = shop.Address;
                parameters[6].Value = shop.Enable;
                parameters[7].Value = shop.BossId;
                parameters[8].Value = shop.ShopTypeId;
                parameters[9].Value = shop.Longitude;
                parameters[10].Value = shop.Latitude;
                parameters[11].Value = shop.Notice;
                parameters[12].Value = shop.CouponUrl;
                // Zero affected rows means the shop row was not written, so the whole add is
                // abandoned.
                if (0 == SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, SQL_ADD_SHOP, parameters))
                {
                    sqlTransaction.Rollback();
                    return 0;
                }

                List<SqlParameter> parms = new List<SqlParameter>();

                //Phone, Name
                parms.Add(new SqlParameter(PARM_PHONE, SqlDbType.VarChar, 20) { Value = shop.Phone });
                parms.Add(new SqlParameter(PARM_NAME, SqlDbType.NVarChar, 80) { Value = shop.Name });
                // The new row is still uncommitted, so its ShopId can only be read on this same
                // connection and transaction. It is looked up by Phone and Name, and when several
                // rows match, the newest (highest ShopId) is used.
                string sql = "SELECT [ShopId] FROM  [dbo].[Shop] WHERE Phone = @Phone AND Name = @Name ORDER BY ShopId DESC";
                SqlCommand command = new SqlCommand(sql, connection, sqlTransaction);
                command.Parameters.AddRange(parms.ToArray());
                // -1 survives only on the paths that return 0 early, so the inserts below always
                // get an id read from the new row.
                int shopId = -1;
                // The lookup runs on the same connection and transaction as the insert, which is
                // why the uncommitted row can be seen here.
                using (SqlDataReader sqldr = command.ExecuteReader())
                {
                    // If the inserted row cannot be found again, there is no id to link schools
                    // and images to, so the add is rolled back.
                    if (!sqldr.HasRows)
                    {
                        sqlTransaction.Rollback();
                        return 0;
                    }
                    sqldr.Read();
                    try
                    {
                        // A null or non-integer ShopId lands here and aborts the add.
                        shopId = sqldr.GetInt32(0);
                    }
                    catch
                    {
                        sqlTransaction.Rollback();
                        return 0;
                    }
                    // The reader is closed before the link inserts that follow. A connection
                    // without multiple active result sets cannot run another command while a
                    // reader is open on it.
                    sqldr.Close();
                }

                // Each service school must insert exactly one row. One failed insert rolls back
                // the shop as well, and an empty Schools list adds no rows.
                foreach (int schoolId in shop.Schools)
                {
                    // A fresh parameter list is built per school, with both values set at
                    // creation. For schools 3 and 8 the loop writes (shopId, 3) and then (shopId,
                    // 8).
                    List<SqlParameter> parmsForShopSvc = new List<SqlParameter>();
                    parmsForShopSvc.Add(new SqlParameter(PARM_SHOPID, SqlDbType.Int) { Value = shopId });
                    parmsForShopSvc.Add(new SqlParameter(PARM_SCHOOLID, SqlDbType.Int) { Value = schoolId });
                    if (0 == SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, SQL_INSERT_SERVICESCHOOL, parmsForShopSvc.ToArray()))
                    {
                        sqlTransaction.Rollback();
                        return 0;
                    }
                }

                //插入ShopImage
                string sql2 = "INSERT INTO ShopImage(shopId,image,descn) VALUES(@shopId,@image,@descn)";
                // One parameter array is reused for every image; only the image and description
                // values change per row.
                SqlParameter[] parameters2 = { new SqlParameter(PARM_SHOPID, SqlDbType.Int), new SqlParameter(PARM_IMAGE, SqlDbType.NVarChar), new SqlParameter(PARM_DESCN, SqlDbType.Text) };
                // Set once, since every image row belongs to the same new shop.
                parameters2[0].Value = shopId;
                // An empty Images list adds no rows, and the shop still commits with its schools.
                foreach ( ShopImageInfo shopImage in shop.Images)
                {
                    parameters2[1].Value = shopImage.Image;
                    parameters2[2].Value = shopImage.Descn;
                    if (0 == SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, sql2, parameters2))
                    {
                        sqlTransaction.Rollback();
                        return 0;
                    }
                }

                // Nothing is visible to other connections until this commit.
                sqlTransaction.Commit();
                // 1 means the shop row, every school link and every image were all written.
                return 1;
            }
        }
     
        /// <summary>
        /// 修改店家
        /// 包括
        /// 修改店家信息
        /// 修改店家服务区域
        /// 修改店家服务区域图
        /// </summary>
        /// <param name="shop">店家信息</param>
        /// <returns>成功或失败</returns>
        public int ChangeShop(ShopInfo shop)
        {
            // This method reads the connection string straight from the configuration section
            // "SQL_Inventory_ConnString" rather than through SqlHelper.
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["SQL_Inventory_ConnString"].ToString().Trim()))
            {
                try
                {
                    connection.Open();
                }
                catch
                {
                    // The open failed, so no transaction was begun; Close is called and 0 is
                    // returned.
                    connection.Close();
                    return 0;
                }

                // The update, the school replacement and the image replacement all run in this
                // transaction. A failing step rolls back the lot and leaves the old row, schools
                // and images in place.
                SqlTransaction sqlTransaction = connection.BeginTransaction();
                
                // Same fields as AddShop with @ShopId added at index 0, so every other index is
                // one higher than in AddShop: @AreaId is at 1 and @couponUrl at 13.
                SqlParameter[] parameters = {
                                                new SqlParameter(PARM_SHOPID, SqlDbType.Int),
                                                new SqlParameter("@AreaId", SqlDbType.Int),                                                   
                                                new SqlParameter(PARM_NAME, SqlDbType.VarChar),
                                                new SqlParameter(PARM_DESCN, SqlDbType.VarChar),
                                                new SqlParameter(PARM_IMAGE, SqlDbType.VarChar),
                                                new SqlParameter(PARM_PHONE, SqlDbType.VarChar),
                                                new SqlParameter(PARM_ADDRESS, SqlDbType.NVarChar),
                                                new SqlParameter(PARM_ENABLE, SqlDbType.Bit),
                                                new SqlParameter(PARM_BOSSID,SqlDbType.Int),
                                                new SqlParameter(PARM_SHOP_TYPE_ID,SqlDbType.Int),
                                                new SqlParameter(PARM_LONGITUDE,SqlDbType.Float),
                                                new SqlParameter(PARM_Latitude,SqlDbType.Float),
                                                new SqlParameter(PARM_NOTICE,SqlDbType.NVarChar,250),
                                                new SqlParameter(PARM_CouponUrl,SqlDbType.NVarChar,255)
                                            };
                // The ShopId of the passed ShopInfo picks the row to update, and every other value
                // below overwrites its column.
                parameters[0].Value = shop.ShopId;
                parameters[1].Value = shop.AreaId;
                parameters[2].Value = shop.Name;
                parameters[3].Value = shop.Description;
                parameters[4].Value = shop.Image;
                parameters[5].Value = shop.Phone;
                parameters[6].Value = shop.Address;
                parameters[7].Value = shop.Enable;
                parameters[8].Value = shop.BossId;
                parameters[9].Value = shop.ShopTypeId;
                parameters[10].Value = shop.Longitude;
                parameters[11].Value = shop.Latitude;
                parameters[12].Value = shop.Notice;
                parameters[13].Value = shop.CouponUrl;
                // Zero rows updated means no shop has this ShopId, and the change stops before its
                // schools or images are touched.
                if (0 == SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, SQL_UPDATE_SHOP, parameters))
                {
                    sqlTransaction.Rollback();
                    return 0;
                }
                // At this point the list holds only @ShopId, which is all the delete needs.
                List<SqlParameter> parms = new List<SqlParameter>();
                parms.Add(new SqlParameter(PARM_SHOPID, SqlDbType.Int) { Value = shop.ShopId });
                // The delete's row count is not checked, because a shop may have had no schools.
                // The full list is then inserted again from shop.Schools.
                SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, SQL_DELETE_SERVICESCHOOLS_BY_SHOPID, parms.ToArray());
                // The list is reused: index 0 holds the shop id and index 1 the school id. ToArray
                // is called for each insert with the current value.
                parms.Add(new SqlParameter(PARM_SCHOOLID, SqlDbType.Int));
                foreach (int schoolId in shop.Schools)
                {
                    // For schools 3 and 8 this writes the pair (ShopId, 3) and then (ShopId, 8).
                    // An empty Schools list leaves the shop with no school links after the delete
                    // above.
                    parms[1].Value = schoolId;
                    if (SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, SQL_INSERT_SERVICESCHOOL, parms.ToArray()) == 0)
                    {
                        sqlTransaction.Rollback();
                        return 0;
                    }
                }

                #region ShopImage
                //删除原来的ShopImage
                string sqlDel = "DELETE FROM [ShopImage] WHERE ShopId = @ShopId";
                // The shop id is bound on its own parameter for the image delete.
                SqlParameter parmShopid = new SqlParameter("@shopId", SqlDbType.Int) { Value = shop.ShopId };
                // All existing images are removed first and then replaced by shop.Images. An empty
                // list therefore leaves the shop with no images.
                SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, sqlDel,parmShopid);
                //插入ShopImage
                string sql2 = "INSERT INTO ShopImage(shopId,image,descn) VALUES(@shopId,@image,@descn)";
                // Same insert and parameter layout as in AddShop, but keyed by shop.ShopId rather
                // than an id looked up after an insert.
                SqlParameter[] parameters2 = { new SqlParameter(PARM_SHOPID, SqlDbType.Int), new SqlParameter(PARM_IMAGE, SqlDbType.NVarChar), new SqlParameter(PARM_DESCN, SqlDbType.Text) };
                parameters2[0].Value = shop.ShopId;
                foreach (ShopImageInfo shopImage in shop.Images)
                {
                    parameters2[1].Value = shopImage.Image;
                    parameters2[2].Value = shopImage.Descn;
                    if (0 == SqlHelper.ExecuteNonQuery(sqlTransaction, CommandType.Text, sql2, parameters2))
                    {
                        sqlTransaction.Rollback();
                        return 0;
                    }
                }
                #endregion
                // Committing here makes the update, school replacement and image replacement
                // visible together.
                sqlTransaction.Commit();
                // 1 is returned only after Commit; every failure path above has already returned
                // 0.
                return 1;
            }
        }

        /// <summary>
        /// 增加或解除停用家
        /// </summary>
        /// <param name="shopId">店家Id</param>
        /// <param name="isDisable">true=停用，false=解除</param>
        /// <returns>成功或失败</returns>
        public int DisableShop(int shopId, bool isDisable)
        {
            // Only the id and the flag are bound, matching the two parameters of the update.
            SqlParameter[] parameters = { new SqlParameter(PARM_SHOPID, SqlDbType.Int),
                                          new SqlParameter(PARM_ENABLE, SqlDbType.Bit) };
            parameters[0].Value = shopId;
            // The column stores Enable, the inverse of isDisable. isDisable true writes 0, and
            // false writes 1.
            parameters[1].Value = !isDisable;
            // Returns the number of rows changed, which is 0 when no shop has this id.
            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_DISABLESHOP, parameters);
        }

        /// <summary>
        /// 获取指定学校的Shop列表
        /// </summary>
        /// <param name="schoolId">学校ID</param>
        /// <returns>Shop列表</returns>
        public IList<ShopInfo> GetShopByServiceArea(int schoolId)
        {
            IList<ShopInfo> shops = new List<ShopInfo>();
            SqlParameter parm = new SqlParameter(PARM_SCHOOLID, SqlDbType.Int) { Value = schoolId };
            // The join to ServiceArea means only shops with a link row for this school are
            // returned, one entry per matching link row. There is no filter on Enable, so disabled
            // shops are included.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                @"SELECT  Shop.ShopId, Shop.AreaId, Shop.Name, Shop.Descn, Shop.Image,Shop.Phone, Shop.Address, Shop.Enable, Shop.BossId, Shop.ShopTypeId,Shop.Longitude,Shop.Latitude,Shop.Notice,Shop.couponUrl FROM ServiceArea INNER JOIN Shop ON ServiceArea.ShopId = Shop.ShopId WHERE (ServiceArea.SchoolId = @SchoolId)",
                parm);
            try
            {
                while (dataReader.Read())
                {
                    // Uses the same ordinal mapping as GetShop, with one school query and one
                    // image query per shop. A NULL string column throws out of the method, as only
                    // a finally follows.
                    ShopInfo shop = new ShopInfo(
                        dataReader.GetInt32(0),
                        dataReader.GetInt32(1),
                        dataReader.GetString(2),
                        dataReader.GetString(3),
                        dataReader.GetString(4),
                        dataReader.GetString(5),
                        dataReader.GetString(6),
                        dataReader.GetBoolean(7),
                        dataReader.GetInt32(8),
                        dataReader.GetInt32(9),
                        (float)dataReader.GetDouble(10),
                        (float)dataReader.GetDouble(11),
                        GetSchoolsByShopId(dataReader.GetInt32(0)),
                        GetImagesByShopId(dataReader.GetInt32(0)),
                        dataReader.GetString(12),
                        dataReader.GetString(13));
                    shops.Add(shop);
                }
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
            // The list is empty when no shop serves the school.
            return shops;

        }

        /// <summary>
        /// 获取指定类别的商家
        /// </summary>
        /// <param name="shopType"></param>
        /// <returns>Shop列表</returns>
        public IList<ShopInfo> GetShopByType(int shopType)
        {
            IList<ShopInfo> shops = new List<ShopInfo>();
            SqlParameter parm = new SqlParameter(PARM_SHOP_TYPE_ID, SqlDbType.Int) { Value = shopType };
            // Filters on type alone, across every area and school, and returns shops whatever
            // their Enable flag.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                @"SELECT  Shop.ShopId, Shop.AreaId, Shop.Name, Shop.Descn, Shop.Image,Shop.Phone, Shop.Address, Shop.Enable, Shop.BossId, Shop.ShopTypeId,Shop.Longitude,Shop.Latitude,Shop.notice,Shop.couponUrl FROM Shop WHERE (ShopTypeId = @ShopTypeId)",
                parm);
            try
            {
                while (dataReader.Read())
                {
                    // Ordinal mapping as in GetShop, so the select's column order here must stay
                    // in step with the constructor arguments.
                    ShopInfo shop = new ShopInfo(
                        dataReader.GetInt32(0),
                        dataReader.GetInt32(1),
                        dataReader.GetString(2),
                        dataReader.GetString(3),
                        dataReader.GetString(4),
                        dataReader.GetString(5),
                        dataReader.GetString(6),
                        dataReader.GetBoolean(7),
                        dataReader.GetInt32(8),
                        dataReader.GetInt32(9),
                        (float)dataReader.GetDouble(10),
                        (float)dataReader.GetDouble(11),
                        GetSchoolsByShopId(dataReader.GetInt32(0)),
                        GetImagesByShopId(dataReader.GetInt32(0)),
                        dataReader.GetString(12),
                        dataReader.GetString(13));
                    shops.Add(shop);
                }
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
            return shops;

        }

        /// <summary>
        /// 获取某学校指定类型的店家列表
        /// </summary>
        /// <param name="schoolId"></param>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public IList<ShopInfo> GetShopByServiceAreaAndType(int schoolId, int typeId)
        {
            IList<ShopInfo> shops = new List<ShopInfo>();
            // Both conditions must hold: the shop serves this school and has this type.
            SqlParameter[] parms  = {   new SqlParameter(PARM_SCHOOLID, SqlDbType.Int){ Value = schoolId},
                                        new SqlParameter(PARM_SHOP_TYPE_ID, SqlDbType.Int) { Value = typeId }
                                    };            
            // The join makes a shop appear once per ServiceArea row that matches the school and
            // type.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                @"SELECT  Shop.ShopId, Shop.AreaId, Shop.Name, Shop.Descn, Shop.Image,Shop.Phone, Shop.Address, Shop.Enable, Shop.BossId, Shop.ShopTypeId,Shop.Longitude,Shop.Latitude,Shop.Notice,Shop.CouponUrl FROM Shop INNER JOIN ServiceArea ON ServiceArea.ShopId = Shop.ShopId WHERE (ServiceArea.SchoolId = @SchoolId and Shop.ShopTypeId = @ShopTypeId)",
                parms);
            try
            {
                while (dataReader.Read())
                {
                    // Ordinal mapping as in GetShop, with the school id list holding every school
                    // the shop serves, not only schoolId.
                    ShopInfo shop = new ShopInfo(
                        dataReader.GetInt32(0),
                        dataReader.GetInt32(1),
                        dataReader.GetString(2),
                        dataReader.GetString(3),
                        dataReader.GetString(4),
                        dataReader.GetString(5),
                        dataReader.GetString(6),
                        dataReader.GetBoolean(7),
                        dataReader.GetInt32(8),
                        dataReader.GetInt32(9),
                        (float)dataReader.GetDouble(10),
                        (float)dataReader.GetDouble(11),
                        GetSchoolsByShopId(dataReader.GetInt32(0)),
                        GetImagesByShopId(dataReader.GetInt32(0)),
                        dataReader.GetString(12),
                        dataReader.GetString(13));
                    shops.Add(shop);
                }
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
            return shops;
        }

        /// <summary>
        /// 获取指定地区、指定类别的Shop列表
        /// </summary>
        /// <param name="areaId">店家地区</param>
        /// <param name="shopTypeId">店家类型</param>
        /// <returns>Shop列表</returns>
        public IList<ShopInfo> GetShopByAreaAndType(int areaId, int shopTypeId)
        {
            IList<ShopInfo> shops = new List<ShopInfo>();
            List<SqlParameter> parms = new List<SqlParameter>();
            // Parameters are matched by name, so their order in the list does not have to follow
            // the SQL.
            parms.Add(new SqlParameter(PARM_SHOP_TYPE_ID, SqlDbType.Int) { Value = shopTypeId });
            parms.Add(new SqlParameter(PARM_SHOP_AREAID, SqlDbType.Int) { Value = areaId });
            // From each row only ShopId (ordinal 0) is used.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_SELECT_SHOPLIST_BY_AREAID_SHOPTYPEID, parms.ToArray());
            try
            {
                while (dataReader.Read())
                {
                    // The full shop, its schools and its images come from GetShop, so each result
                    // costs three more queries. A shop that is gone by the time of the reload is
                    // left out.
                    ShopInfo shop = GetShop(dataReader.GetInt32(0));
                    if (null != shop)
                    {
                        shops.Add(shop);
                    }
                }
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
            return shops;
        }
        /// <summary>
        /// 取出店家相应的服务学校编号列表
        /// </summary>
        /// <param name="shopId">店家编号</param>
        /// <returns>学校编号列表</returns>
        private IList<int> GetSchoolsByShopId(int shopId)
        {
            // Returns an empty list, never null, for a shop with no ServiceArea rows.
            IList<int> schoolsIds = new List<int>();
            List<SqlParameter> parms = new List<SqlParameter>();
            parms.Add(new SqlParameter(PARM_SHOPID, SqlDbType.Int) { Value = shopId });
            // Reads only from ServiceArea; there is no check here that each school id exists
            // anywhere else.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_SELECT_SCHOOLIDS_BY_SHOPID, parms.ToArray());
            try
            {
                while (dataReader.Read())
                {
                    try
                    {
                    // A null or non-numeric SchoolId is skipped without any error, so the list may
                    // be shorter than the row count.
                    schoolsIds.Add(int.Parse(dataReader["SchoolId"].ToString().Trim()));
                    }
                    catch {}
                }
                // The finally still disposes the reader after this Close.
                dataReader.Close();
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }

            return schoolsIds;
        }

        /// <summary>
        /// 获取一个店家的所有图片
        /// </summary>
        /// <param name="shopId">店家Id</param>
        /// <returns>图片列表</returns>
        private IList<ShopImageInfo> GetImagesByShopId(int shopId)
        {
            // Only Image and Descn are selected. The shop id stored in each ShopImageInfo is the
            // argument, not a column.
            string sql = "SELECT Image,Descn From ShopImage Where ShopId = @shopId";
            // The list is empty when the shop has no images, and callers store it in ShopInfo as
            // it is.
            IList<ShopImageInfo> shopImages = new List<ShopImageInfo>();
            SqlParameter parm = new SqlParameter(PARM_SHOPID, SqlDbType.Int) { Value = shopId };
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql, parm);
            try
            {
                while (dataReader.Read())
                {
                    try
                    {
                        // A row whose Image or Descn is NULL makes GetString throw, and that image
                        // is left out.
                        ShopImageInfo shopImage = new ShopImageInfo(shopId, dataReader.GetString(0), dataReader.GetString(1));
                        shopImages.Add(shopImage);
                    }
                    catch { }
                }
                dataReader.Close();
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
            return shopImages;
        }

        /// <summary>
        /// 通过店家BossId 查找店家
        /// </summary>
        /// <param name="bossId"></param>
        /// <returns></returns>
        public ShopInfo GetShopByBossId(int bossId)
        {
            // Stays null when no shop has this BossId.
            ShopInfo shop = null;
            SqlParameter parm = new SqlParameter(PARM_BOSSID,SqlDbType.Int){Value = bossId};
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                @"SELECT  Shop.ShopId, Shop.AreaId, Shop.Name, Shop.Descn, Shop.Image,Shop.Phone, Shop.Address, Shop.Enable, Shop.BossId, Shop.ShopTypeId,Longitude,Latitude,Notice,couponUrl FROM Shop WHERE (BossId = @BossId)",
                parm);
            try
            {
                // Only the first matching row is read. With no ORDER BY, if several shops share a
                // BossId, the one returned depends on the order the rows come back in.
                if (dataReader.Read())
                {
                            shop = new ShopInfo(
                                       dataReader.GetInt32(0),
                                       dataReader.GetInt32(1),
                                       dataReader.GetString(2),
                                       dataReader.GetString(3),
                                       dataReader.GetString(4),
                                       dataReader.GetString(5),
                                       dataReader.GetString(6),
                                       dataReader.GetBoolean(7),
                                       dataReader.GetInt32(8),
                                       dataReader.GetInt32(9),
                                       (float)dataReader.GetDouble(10),
                                       (float)dataReader.GetDouble(11),
                                       GetSchoolsByShopId(dataReader.GetInt32(0)),
                                       GetImagesByShopId(dataReader.GetInt32(0)),
                                       dataReader.GetString(12),
                                       dataReader.GetString(13)
                                   );
                }
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
            return shop;
        }       

        /// <summary>
        /// 通过地点和指定类型来获取Shop列表
        /// </summary>
        /// <param name="areaId">商店的i地点</param>
        /// <param name="typeId">商店类型</param>
        /// <returns>Shop列表</returns>
        public IList<ShopInfo> GetShopsByAreaAndType(int areaId, int typeId)
        {
            // Same filter as SQL_SELECT_SHOPLIST_BY_AREAID_SHOPTYPEID, which GetShopByAreaAndType
            // uses. Both methods reload each shop through GetShop.
            string sql = "SELECT shopid ,areaid ,name ,descn, image, phone, address, enable ,BossId,ShopTypeId,longitude,latitude,Notice,couponUrl From Shop Where AreaId= @AreaId AND ShopTypeId = @ShopTypeId";
            IList<ShopInfo> shops = new List<ShopInfo>();
            SqlParameter[] parameters = { new SqlParameter(PARM_SHOP_AREAID,SqlDbType.Int),
                                          new SqlParameter(PARM_SHOP_TYPE_ID,SqlDbType.Int)
                                        };
            parameters[0].Value = areaId;
            parameters[1].Value = typeId;
            // The reader is not in a using block; the finally below disposes it on every exit.
            SqlDataReader dataReader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, sql  ,parameters);
            try
            {
                while (dataReader.Read())
                {
                    // ShopId is read as text and parsed, so a NULL ShopId makes int.Parse throw
                    // and ends the whole read.
                    ShopInfo shop = GetShop(int.Parse(dataReader["ShopId"].ToString().Trim()));
                    if (null != shop)
                    {
                        shops.Add(shop);
                    }
                }
                dataReader.Close();
                // The list is empty when no shop in the area has this type.
                return shops;
            }
            finally
            {
                if (dataReader != null) dataReader.Dispose();
            }
        }
    }
}
