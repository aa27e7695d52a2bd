/*
 * Maps rows of the item table and its ItemImage child table to Model.ItemInfo objects for the
 * IDAL.IItem contract, and runs every command through DBUtility.SqlHelper. Each read method
 * selects the same twelve columns in the same order, builds an ItemInfo from ordinals 0 to 11, and
 * then calls GetItemImagesById, so every returned item costs one more query for its pictures.
 * AddItem inserts the item row alone, while ChangeItem updates the row and, when pictures are
 * supplied, replaces them inside one SqlTransaction. SearchItemsByName is the only method that
 * builds its SQL at run time, and it caches its parameter arrays by command text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace NorriTo.SQLServerDAL
{
    /// <summary>
    /// SQLServerDAL.Item类实现IItem接口，完成含参数数据增减改查功能
    /// </summary>
    public class Item:NorriTo.IDAL.IItem
    {
        #region 参数设置
        /// <summary>
        /// Parameter names shared by the commands below; each SqlParameter is bound by name, so
        /// each name here must name a placeholder in the SQL text it is passed with.
        /// </summary>
        private const string PARM_ITEMID = "@ItemId";
        private const string PARM_SHOPID = "@ShopId";
        private const string PARM_LISTPRICE = "@ListPrice";
        /// <summary>
        /// Carries the value of ItemInfo.UnitPrice, which the insert and the update write into the
        /// unitcost column.
        /// </summary>
        private const string PARM_UNITPRICE = "@Unitcost";
        private const string PARM_SUPPLIER = "@Supplier"; 
        private const string PARM_STATUS = "@Status"; 
        private const string PARM_TYPEID = "@Typeid"; 
        private const string PARM_IMAGE = "@Image";
        private const string PARM_NAME = "@Name";
        private const string PARM_Descn = "@Descn";
        private const string PARM_KEYWORD = "@Keyword";
        private const string PARM_ROWNUM = "@RowNum";
        private const string PARM_SHOP_TYPE = "@ShopType";
        private const string PARM_HOT = "@hot";

        #endregion

        #region SQL语句
        /// <summary>
        /// Every select keeps the column order itemid, shopid, listprice, unitcost, supplier,
        /// status, name, typeid, image, Descn, shoptype, hot, because the readers below fetch by
        /// ordinal; adding or reordering a column here shifts every Get call.
        /// </summary>
        private const string SQL_SELECT_ITEMS_BY_SHOPID = "select itemid,shopid,listprice,unitcost,supplier,status,name,typeid,image,Descn,shoptype,hot from item where item.shopid=@shopid order by supplier";
        private const string SQL_SELECT_ITEM = "select itemid,shopid,listprice,unitcost,supplier,status,name,typeid,image,Descn,shoptype,hot from item where itemid=@itemid";
        private const string SQL_SELECT_SHOPANDTYPE = "select itemid,shopid,listprice,unitcost,supplier,status,name,typeid,image,Descn,shoptype,hot from item where shopid=@shopid and typeid=@typeid";
        private const string SQL_INSERT = "INSERT INTO [Item] ([ShopId] ,[ListPrice] ,[UnitCost] ,[Supplier] ,[Status] ,[Name] ,[TypeId] ,[Image] ,[Descn],[ShopType],hot) VALUES(@Shopid,@Listprice,@Unitcost,@Supplier,@Status,@Name,@Typeid,@Image,@Descn,@ShopType,@hot)";
        private const string SQL_SELECT_TYPE = "select itemid,shopid,listprice,unitcost,supplier,status,name,typeid,image,Descn,shoptype,hot from item where typeid=@typeid";
        private const string SQL_SELECT_SHOPANDNAME = "SELECT  itemid,shopid,listprice,unitcost,supplier,status,name,typeid,image,Descn,shoptype,hot FROM ITEM WHERE  shopid=@shopid and  LOWER(Name) LIKE '%' + @name + '%' ";
        private const string SQL_SELECT_PRODUCTS_BY_SEARCH1 = "SELECT itemid,shopid,listprice,unitcost,supplier,status,name,typeid,image,Descn,shoptype,hot FROM item WHERE shopid=@shopid and ((";
        private const string SQL_SELECT_PRODUCTS_BY_SEARCH2 = "LOWER(Name) LIKE '%' + {0} + '%'";
        private const string SQL_SELECT_PRODUCTS_BY_SEARCH3 = ") OR (";
        private const string SQL_SELECT_PRODUCTS_BY_SEARCH4 = "))";
        private const string SQL_SELECT_ITEMS_BY_SHOPID_TYPEID = "SELECT [ItemId] ,[ShopId] ,[ListPrice] ,[UnitCost] ,[Supplier] ,[Status] ,[Name] ,[TypeId] ,[Image] ,[Descn],[shoptype],hot FROM [Item] WHERE ShopId = @ShopId AND TypeId=@TypeId";
        #endregion

        #region IItem Members

        /// <summary>
        /// Lists every item of one shop, ordered by supplier, each with its picture list loaded; a
        /// shop with no items gives an empty list, not null.
        /// </summary>
        public IList<Model.ItemInfo> GetItemsByShop(int shopId)
        {
            IList<Model.ItemInfo> items = new List<Model.ItemInfo>();
            SqlParameter parm = new SqlParameter(PARM_SHOPID, SqlDbType.VarChar);
            parm.Value = shopId;

            using (SqlDataReader reader = DBUtility.SqlHelper.ExecuteReader(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                 SQL_SELECT_ITEMS_BY_SHOPID, parm))
            {
                while (reader.Read())
                {
                    // Ordinals follow the select list, and the typed Get methods throw on a
                    // database NULL, so a NULL in any of these columns stops the whole read.
                    Model.ItemInfo item = new Model.ItemInfo(reader.GetInt32(0), reader.GetInt32(1)
                        , reader.GetDecimal(2), reader.GetDecimal(3), reader.GetInt32(4)
                        , reader.GetBoolean(5), reader.GetString(6), reader.GetInt32(7), reader.GetString(8),
                        reader.GetString(9),
                        GetItemImagesById(reader.GetInt32(0)), reader.GetString(10), reader.GetBoolean(11));
                    items.Add(item);
                }
            }


            return items;
        }

        /// <summary>
        /// Inserts only the item row: ItemId is left out of the column list and ImageList is never
        /// read, so nothing here stores pictures. The return is the row count reported by
        /// ExecuteNonQuery, not the new item's id.
        /// </summary>
        public int AddItem(Model.ItemInfo item)
        {
            SqlParameter[] _params = {
								new SqlParameter(PARM_SHOPID, SqlDbType.Int), 
								new SqlParameter(PARM_LISTPRICE, SqlDbType.Decimal), 
								new SqlParameter(PARM_UNITPRICE, SqlDbType.Decimal), 
								new SqlParameter(PARM_SUPPLIER, SqlDbType.Int), 
								new SqlParameter(PARM_STATUS, SqlDbType.Bit),
								new SqlParameter(PARM_NAME, SqlDbType.NVarChar),
								new SqlParameter(PARM_TYPEID, SqlDbType.Int),
                                                                new SqlParameter(PARM_IMAGE, SqlDbType.NVarChar),
                                                                new SqlParameter(PARM_Descn, SqlDbType.Text),
                                                                new SqlParameter(PARM_SHOP_TYPE, SqlDbType.NVarChar),
                                                                new SqlParameter(PARM_HOT, SqlDbType.Bit)};
            // Values must follow the array order above, one index per parameter; for example,
            // index 2 carries UnitPrice into @Unitcost and index 10 carries Hot into @hot.
            _params[0].Value = item.ShopId;
            _params[1].Value = item.ListPrice;
            _params[2].Value = item.UnitPrice;
            _params[3].Value = item.Supplier;
            _params[4].Value = item.Status;
            _params[5].Value = item.Name;
            _params[6].Value = item.TypeId;
            _params[7].Value = item.Image;
            _params[8].Value = item.Descn;
            _params[9].Value = item.ShopType;
            _params[10].Value = item.Hot;
            return DBUtility.SqlHelper.ExecuteNonQuery(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text, SQL_INSERT, _params);
        }

        /// <summary>
        /// Returns null when no row has the given id; otherwise it returns the item with its
        /// pictures, which are fetched with the same itemId that was passed in.
        /// </summary>
        public Model.ItemInfo GetItem(int itemId)
        {
            Model.ItemInfo item = null;
            SqlParameter parm = new SqlParameter(PARM_ITEMID, SqlDbType.Int);
            parm.Value = itemId;

            using (SqlDataReader reader = DBUtility.SqlHelper.ExecuteReader(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                 SQL_SELECT_ITEM, parm))
            {
                if (reader.Read())
                    item = new Model.ItemInfo(reader.GetInt32(0), reader.GetInt32(1)
                        , reader.GetDecimal(2), reader.GetDecimal(3), reader.GetInt32(4)
                        , reader.GetBoolean(5), reader.GetString(6), reader.GetInt32(7), reader.GetString(8),
                        reader.GetString(9),
                        GetItemImagesById(itemId), reader.GetString(10), reader.GetBoolean(11));
                else
                    item = null;
            }

            return item;

        }

        /// <summary>
        /// Filters on both shop and type; the two parameters are bound by name, so their order in
        /// the array differs from the SQL without effect.
        /// </summary>
        public IList<Model.ItemInfo> GetItemsByShopAndType(int shopId, int typeId)
        {
            IList<Model.ItemInfo> items = new List<Model.ItemInfo>();
            SqlParameter[] parms = {
                                    new SqlParameter(PARM_TYPEID, SqlDbType.Int),
                                    new SqlParameter(PARM_SHOPID, SqlDbType.VarChar),
                                   };
            parms[0].Value = typeId;
            parms[1].Value = shopId;

            using (SqlDataReader reader = DBUtility.SqlHelper.ExecuteReader(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                 SQL_SELECT_SHOPANDTYPE, parms))
            {
                while (reader.Read())
                {
                    Model.ItemInfo item = new Model.ItemInfo(reader.GetInt32(0), reader.GetInt32(1)
                        , reader.GetDecimal(2), reader.GetDecimal(3), reader.GetInt32(4)
                        , reader.GetBoolean(5), reader.GetString(6), reader.GetInt32(7), reader.GetString(8),
                        reader.GetString(9),
                        GetItemImagesById(reader.GetInt32(0)), reader.GetString(10), reader.GetBoolean(11));
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// Finds a shop's items whose lowercased name contains any one of the keywords; the keyword
        /// values themselves are not lowercased here. A null array throws at Length, and an empty
        /// one returns an empty list without touching the database.
        /// </summary>
        public IList<Model.ItemInfo> SearchItemsByName(int shopId, string[] keywords)
        {
            IList<Model.ItemInfo> items = new List<Model.ItemInfo>();

            int chunks = keywords.Length;
            // No keyword matches no product.
            if (chunks == 0)
                return items;

            StringBuilder builder = new StringBuilder(SQL_SELECT_PRODUCTS_BY_SEARCH1);

            // For keywords {"red","cap"} the loop yields "... shopid=@shopid and ((LOWER(Name)
            // LIKE '%' + @Keyword1 + '%') OR (LOWER(Name) LIKE '%' + @Keyword2 + '%'))"; only the
            // last chunk closes with "))" instead of ") OR (".
            for (int i = 1; i <= chunks; i++)
            {
                builder.Append(String.Format(SQL_SELECT_PRODUCTS_BY_SEARCH2, String.Concat(PARM_KEYWORD, i)));
                builder.Append((i < chunks) ? SQL_SELECT_PRODUCTS_BY_SEARCH3 : SQL_SELECT_PRODUCTS_BY_SEARCH4);
            }

            string sqlCommand = builder.ToString();

            // The SQL text depends only on how many keywords there are, so one cached array serves
            // every search with that count; on a cache miss the array is built as @ShopId plus
            // @Keyword1 to @KeywordN and stored under that text.
            SqlParameter[] parms = DBUtility.SqlHelper.GetCachedParameters(sqlCommand);

            if (parms == null)
            {
                parms = new SqlParameter[chunks + 1];

                parms[0] = new SqlParameter(PARM_SHOPID, SqlDbType.Int);
                for (int i = 1; i <= chunks; i++)
                {
                    parms[i] = new SqlParameter(String.Concat(PARM_KEYWORD, i), SqlDbType.VarChar);
                }

                DBUtility.SqlHelper.CacheParameters(sqlCommand, parms);
            }

            // Values are written after the lookup, on whichever array came back, so index 0 always
            // holds the shop and index i+1 holds the i-th keyword, matching @Keyword(i+1) in the
            // text.
            parms[0].Value = shopId;
            for (int i = 0; i < chunks; i++)
            {
                parms[1 + i].Value = keywords[i];
            }


            // This search is the only one that uses ConnectionStringLocalTransaction; every other
            // method here uses ConnectionStringInventoryDistributedTransaction.
            using (SqlDataReader dr = DBUtility.SqlHelper.ExecuteReader(DBUtility.SqlHelper.ConnectionStringLocalTransaction, CommandType.Text,

                              sqlCommand, parms))
                while (dr.Read())
                {
                    Model.ItemInfo item = new Model.ItemInfo(dr.GetInt32(0), dr.GetInt32(1)
                        , dr.GetDecimal(2), dr.GetDecimal(3), dr.GetInt32(4)
                        , dr.GetBoolean(5), dr.GetString(6), dr.GetInt32(7), dr.GetString(8),
                        dr.GetString(9),
                        GetItemImagesById(dr.GetInt32(0)), dr.GetString(10), dr.GetBoolean(11));
                    items.Add(item);
                }
            return items;
        }

        /// <summary>
        /// Lists the items of one type across all shops, in whatever order the database returns
        /// them, each with its pictures.
        /// </summary>
        public IList<Model.ItemInfo> GetItemsByType(int typeId)
        {
            IList<Model.ItemInfo> items = new List<Model.ItemInfo>();
            SqlParameter parm = new SqlParameter(PARM_TYPEID, SqlDbType.VarChar, 10);
            parm.Value = typeId;

            using (SqlDataReader reader = DBUtility.SqlHelper.ExecuteReader(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                 SQL_SELECT_TYPE, parm))
            {
                while (reader.Read())
                {
                    Model.ItemInfo item = new Model.ItemInfo(reader.GetInt32(0), reader.GetInt32(1)
                        , reader.GetDecimal(2), reader.GetDecimal(3), reader.GetInt32(4)
                        , reader.GetBoolean(5), reader.GetString(6), reader.GetInt32(7), reader.GetString(8),
                        reader.GetString(9),
                        GetItemImagesById(reader.GetInt32(0)), reader.GetString(10), reader.GetBoolean(11));
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Loads the pictures of one item by joining Item to ItemImage on ItemId; an id with no
        /// pictures, or with no item row, gives an empty list. There is no ORDER BY, so RowNum is
        /// returned as stored and is not used for sorting.
        /// </summary>
        private IList<Model.ItemImageInfo> GetItemImagesById(int itemId)
        {
            IList<Model.ItemImageInfo> itemImages = new List<Model.ItemImageInfo>();
            SqlParameter parm = new SqlParameter(PARM_ITEMID, SqlDbType.Int);
            parm.Value = itemId;
            string sql = "SELECT  ItemImage.ItemId,ItemImage.RowNum, ItemImage.ImageUrl, ItemImage.Descn FROM Item INNER JOIN ItemImage ON ItemImage.ItemId = Item.ItemId WHERE   (Item.ItemId = @ItemId)";

            using (SqlDataReader reader = DBUtility.SqlHelper.ExecuteReader(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                 sql, parm))
            {
                while (reader.Read())
                {
                    // Columns map to ItemId, RowNum, ImageUrl and Descn; ImageUrl and Descn must
                    // be non-NULL, or GetString throws.
                    Model.ItemImageInfo itemImage = new Model.ItemImageInfo(
                        reader.GetInt32(0),
                        reader.GetInt32(1),                        
                        reader.GetString(2),
                        reader.GetString(3)
                        );
                    itemImages.Add(itemImage);
                }
            }
            return itemImages;
        }



        #endregion

        /// <summary>
        /// Updates an item and, when its ImageList is non-empty, replaces all of its pictures, all
        /// inside one transaction on a connection opened and disposed here. An empty ImageList
        /// leaves the stored pictures untouched. Returns 0 when no row has item.Id or when anything
        /// throws; otherwise it returns the count from the last statement run, which is the
        /// update's count without pictures or the last picture insert's count with them.
        /// </summary>
        public int ChangeItem(Model.ItemInfo item)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction))
            {
                conn.Open();
                // The transaction is passed to every SqlHelper call below, so all of these
                // statements run on conn and commit or roll back together.
                SqlTransaction sqlTran = conn.BeginTransaction();

                SqlParameter[] sqlMaster ={
                                           new SqlParameter(PARM_SHOPID, SqlDbType.Int), 
								           new SqlParameter(PARM_LISTPRICE, SqlDbType.Decimal), 
								           new SqlParameter(PARM_UNITPRICE, SqlDbType.Decimal), 
								           new SqlParameter(PARM_SUPPLIER, SqlDbType.Int), 
								           new SqlParameter(PARM_STATUS, SqlDbType.Bit),
								           new SqlParameter(PARM_NAME, SqlDbType.NVarChar),
								           new SqlParameter(PARM_TYPEID, SqlDbType.Int),
                                           new SqlParameter(PARM_IMAGE, SqlDbType.NVarChar),
                                           new SqlParameter(PARM_Descn, SqlDbType.Text),
                                           new SqlParameter(PARM_ITEMID, SqlDbType.Int),
                                           new SqlParameter(PARM_SHOP_TYPE, SqlDbType.NVarChar),
                                           new SqlParameter(PARM_HOT, SqlDbType.Bit)
                                          };
                sqlMaster[0].Value = item.ShopId;
                sqlMaster[1].Value = item.ListPrice;
                sqlMaster[2].Value = item.UnitPrice;
                sqlMaster[3].Value = item.Supplier;
                sqlMaster[4].Value = item.Status;
                sqlMaster[5].Value = item.Name;
                sqlMaster[6].Value = item.TypeId;
                sqlMaster[7].Value = item.Image;
                sqlMaster[8].Value = item.Descn;
                sqlMaster[9].Value = item.Id;
                sqlMaster[10].Value = item.ShopType;
                sqlMaster[11].Value = item.Hot;
                //执行更新主表语句
                try
                {
                    // Zero affected rows means item.Id matched no row; the rollback ends the open
                    // transaction before the early return.
                    if ((result = DBUtility.SqlHelper.ExecuteNonQuery(sqlTran, CommandType.Text,
                        "UPDATE item set shopid = @ShopId,listprice=@ListPrice,unitcost=@UnitCost,supplier=@Supplier,status=@Status,name=@Name,typeid=@TypeId,image=@Image,Descn=@Descn,ShopType=@shopType,hot=@hot where itemid=@ItemId",
                        sqlMaster)) == 0)
                    {
                        sqlTran.Rollback();
                        return 0;
                    }
                    // Deleting first means the item ends up with exactly the pictures in
                    // ImageList, and no old rows remain beside the new ones under the same ItemId.
                    if (item.ImageList.Count > 0)
                    {
                        SqlParameter parm = new SqlParameter(PARM_ITEMID, SqlDbType.Int);
                        parm.Value = item.Id;
                        result = DBUtility.SqlHelper.ExecuteNonQuery(sqlTran, CommandType.Text, "DELETE FROM ItemImage Where ItemId = @ItemId", parm);
                        // One parameter array is reused for every picture, and its values are
                        // overwritten before each insert.
                        SqlParameter[] sqlDetail = {
                                                    new SqlParameter(PARM_ITEMID, SqlDbType.Int), 
                                                    new SqlParameter(PARM_ROWNUM, SqlDbType.Int), 
                                                    new SqlParameter(PARM_IMAGE, SqlDbType.NVarChar), 
                                                    new SqlParameter(PARM_Descn, SqlDbType.Text), 
								                    };
                        // RowNum is renumbered from 1 in list order, so three pictures become rows
                        // 1, 2 and 3, whatever RowNum they carried before.
                        int i = 1;
                        foreach (Model.ItemImageInfo itemImage in item.ImageList)
                        {
                            sqlDetail[0].Value = item.Id;
                            sqlDetail[1].Value = i++;
                            sqlDetail[2].Value = itemImage.ImageUrl;
                            sqlDetail[3].Value = itemImage.Descn;
                            //执行插入从表语句
                            result = DBUtility.SqlHelper.ExecuteNonQuery(sqlTran, CommandType.Text, "Insert into ItemImage(ItemId,RowNum,ImageUrl,Descn) values(@ItemId,@RowNum,@Image,@Descn);", sqlDetail);
                        }
                    }
                    // Commit is reached only after the update and every picture statement have run
                    // without throwing.
                    sqlTran.Commit();
                }
                catch
                {
                    // Any failure undoes both the update and the picture changes, and 0 is
                    // returned, since nothing was changed.
                    sqlTran.Rollback();
                    return 0;
                }
            }
            return result;
        }

        public IList<Model.ItemInfo> GetItemsByOptions(int shopId, int typeId, string shopType)
        {
            IList<Model.ItemInfo> items = new List<Model.ItemInfo>();
            List<SqlParameter> parms = new List<SqlParameter>();
            string sqlCommand = @"select itemid,shopid,listprice,unitcost,supplier,status,name,typeid,image,Descn,shoptype,hot from item where shopType = @shopType ";

            if (shopId > 0)
            {
                sqlCommand += " AND shopId = @shopId";
                parms.Add(new SqlParameter(PARM_SHOPID, SqlDbType.Int) { Value = shopId });
            }
            if (typeId > 0)
            {
                sqlCommand += " AND typeId = @typeId";
                parms.Add(new SqlParameter(PARM_TYPEID, SqlDbType.Int) { Value = typeId });
            }

            // The shopType parameter is added last but is bound by name, so its position in the
            // list does not matter.
            parms.Add(new SqlParameter(PARM_SHOP_TYPE, SqlDbType.NVarChar) { Value = shopType });
            using (SqlDataReader dr = DBUtility.SqlHelper.ExecuteReader(DBUtility.SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,

                              sqlCommand, parms.ToArray()))
                while (dr.Read())
                {
                    Model.ItemInfo item = new Model.ItemInfo(dr.GetInt32(0), dr.GetInt32(1)
                        , dr.GetDecimal(2), dr.GetDecimal(3), dr.GetInt32(4)
                        , dr.GetBoolean(5), dr.GetString(6), dr.GetInt32(7), dr.GetString(8),
                        dr.GetString(9),
                        GetItemImagesById(dr.GetInt32(0)), dr.GetString(10), dr.GetBoolean(11));
                    items.Add(item);
                }
            return items;

        }
    }
}
