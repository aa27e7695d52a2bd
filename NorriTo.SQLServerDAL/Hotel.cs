/*
 * Reads and writes hotels and their image lists in SQL Server. Hotel lookups read one Hotel row
 * and then load that hotel's images with GetImagesByHotelId. The list methods first fetch only ids
 * and then call GetHotel once for each id. AddHotel and ChangeHotelInfo open their own connection
 * from the "SQL_Inventory_ConnString" setting and run every statement in one SqlTransaction. They
 * roll back and return 0 at the first step that fails, and return 1 after commit. DisableHotel
 * changes only the Enable flag, in a single statement outside any transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NorriTo.IDAL;
using NorriTo.Model;
using NorriTo.DBUtility;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace NorriTo.SQLServerDAL
{
    public class Hotel : IHotel
    {
        /// <summary>
        /// Selects ids only, so each full hotel for the area is loaded afterwards through GetHotel.
        /// </summary>
        private const string SQL_SELECT_HOTEL_BY_AREAID = "SELECT [HotelId] FROM [Hotel] where AreaId = @AreaId";        
        /// <summary>
        /// The column order here fixes the ordinals 0 to 10 that GetHotel passes to the HotelInfo
        /// constructor, so reordering columns breaks the mapping.
        /// </summary>
        private const string SQL_SELECT_HOTEL_BY_HOTELID = "SELECT [HotelId] ,[AreaId] ,[HotelName] ,[Descn] ,[Face] ,[Phone] ,[Address] ,[Enable] ,[BossId] ,[Longitude] ,[Latitude] FROM [Hotel] where HotelId = @HotelId";
        private const string SQL_SELECT_IMAGES_BY_HOTELID = "SELECT [HotelId],[Image] FROM [HotelImage] WHERE HotelId = @HotelId;";

        private const string SQL_INSERT_HOTEL = "INSERT INTO [Hotel] ([AreaId] ,[HotelName] ,[Descn] ,[Face] ,[Phone] ,[Address] ,[Enable] ,[BossId] ,[Longitude] ,[Latitude]) VALUES (@AreaId,@HotelName, @Descn, @Face,@Phone,@Address,@Enable,@BossId, @Longitude,@Latitude)";
        /// <summary>
        /// Shares the column order of the HotelId select, because GetHotelByBossId reads the same
        /// ordinals. AddHotel also reuses this text with an ORDER BY appended.
        /// </summary>
        private const string SQL_SELECT_HOTEL_BY_BOSSID = "SELECT [HotelId] ,[AreaId] ,[HotelName] ,[Descn] ,[Face] ,[Phone] ,[Address] ,[Enable] ,[BossId] ,[Longitude] ,[Latitude] FROM [Hotel] WHERE BossId = @BossId";

        /// <summary>
        /// Unlike the other statements, this one names its database and schema explicitly, so it
        /// writes there whatever the connection's default database is.
        /// </summary>
        private const string SQL_INSERT_IMAGES = "INSERT INTO [MSPetShop4].[dbo].[HotelImage] ([HotelId] ,[Image]) VALUES (@HotelId, @Image)";

        /// <summary>
        /// HotelId appears only in the WHERE clause, so an update never changes a hotel's id. It
        /// finds no row when the id does not exist.
        /// </summary>
        private const string SQL_UPDATE_HOTEL = "UPDATE [Hotel] SET [AreaId] = @AreaId ,[HotelName] = @HotelName" +
                                                                ",[Descn] = @Descn ,[Face] = @Face ,[Phone] = @Phone" +
                                                                ",[Address] = @Address ,[Enable] = @Enable ,[BossId] = @BossId" +
                                                                " ,[Longitude] = @Longitude, [Latitude] = @Latitude WHERE HotelId = @HotelId";
        /// <summary>
        /// Used by ChangeHotelInfo to clear every image of a hotel before the current list is
        /// inserted again.
        /// </summary>
        private const string SQL_DELETE_IMAGES_BY_HOTELID = "DELETE FROM [HotelImage] WHERE HotelId = @HotelId";

        private const string SQL_UPDATE_HOTEL_ENABLE = "UPDATE [Hotel] SET [Enable] = @Enable WHERE HotelId = @HotelId";

        /// <summary>
        /// Like the area query, this returns ids only, and GetHotels expands each one.
        /// </summary>
        private const string SQL_SELECT_HOTELSALL = "SELECT [HotelId] FROM [Hotel]";

        private const string PARM_Hotel_HotelId = "@HotelId";
        private const string PARM_Hotel_AreaId = "@AreaId";
        private const string PARM_Hotel_HotelName = "@HotelName";
        private const string PARM_Hotel_Descn = "@Descn";
        private const string PARM_Hotel_Face = "@Face";
        private const string PARM_Hotel_Phone = "@Phone";
        private const string PARM_Hotel_Address = "@Address";
        private const string PARM_Hotel_Enable = "@Enable";
        private const string PARM_Hotel_BossId = "@BossId";
        private const string PARM_Hotel_Longitude = "@Longitude";
        private const string PARM_Hotel_Latitude = "@Latitude";
        private const string PARM_Hotel_Image = "@Image";

        #region IHotel 成员

        /// <summary>
        /// Runs one query for the area's ids, then one GetHotel call per id, and each of those
        /// reads the images too. An area with 3 hotels therefore issues 1 + 3 × 2 queries.
        /// </summary>
        public IList<HotelInfo> GetHotelsByArea(int areaId)
        {
            IList<HotelInfo> hotels = new List<HotelInfo>();
            SqlParameter[] parms = new SqlParameter[] { 
                new SqlParameter(PARM_Hotel_AreaId,SqlDbType.Int)
            };

            parms[0].Value = areaId;

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction,
                CommandType.Text, SQL_SELECT_HOTEL_BY_AREAID, parms))
            {
                while(dr.Read())
                {
                    // The id is parsed from its text form, so a value that is not an integer
                    // throws out of this method instead of being skipped.
                    HotelInfo hotel = GetHotel(int.Parse(dr["HotelId"].ToString().Trim()));
                    // GetHotel returns null when the row is gone or any column fails to read, and
                    // such hotels are left out of the result instead of failing the whole list.
                    if (null != hotel)
                    {
                        hotels.Add(hotel);
                    }
                }
                dr.Close();
            }
            return hotels;
        }

        /// <summary>
        /// Returns the first matching row as a HotelInfo with its images, or null when no row
        /// exists.
        /// </summary>
        public HotelInfo GetHotel(int hotelId)
        {
            SqlParameter[] parms = new SqlParameter[] { 
                new SqlParameter(PARM_Hotel_HotelId, SqlDbType.Int)
            };
            parms[0].Value = hotelId;

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction,
                CommandType.Text, SQL_SELECT_HOTEL_BY_HOTELID, parms))
            {
                // An empty result returns null straight away, without entering the read loop.
                if(!dr.HasRows)
                {
                    dr.Close();
                    return null;
                }
                while(dr.Read())
                {
                    // Any exception while mapping the row, for example a NULL column that
                    // GetString or GetInt32 cannot read, turns into a null result. So a hotel with
                    // an empty Phone stored as NULL is treated as missing.
                    try
                    {
                        return new HotelInfo(dr.GetInt32(0),
                            dr.GetInt32(1), dr.GetString(2), dr.GetString(3),
                            dr.GetString(4), dr.GetString(5), dr.GetString(6),
                            dr.GetBoolean(7), dr.GetInt32(8), (float)dr.GetDouble(9), (float)dr.GetDouble(10),
                            this.GetImagesByHotelId(dr.GetInt32(0)));
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
            // Reached only if the reader reported rows but Read returned false.
            return null;
        }

        /// <summary>
        /// Inserts the hotel, finds its new id, and inserts one HotelImage row per image, all in a
        /// single transaction. The result is 1 on commit and 0 on any detected failure, not a row
        /// count.
        /// </summary>
        public int AddHotel(HotelInfo hotelInfo)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SQL_Inventory_ConnString"].ToString().Trim()))
            {
                try
                {
                    conn.Open();
                }
                catch
                {
                    // A connection that cannot be opened is reported as 0 rather than thrown,
                    // before any transaction exists.
                    return 0;
                }

                // Every later command must be given this transaction. A command on this connection
                // without it would be rejected while the transaction is open.
                SqlTransaction tran = conn.BeginTransaction();
                SqlParameter[] parms = new SqlParameter[]{
                    new SqlParameter(PARM_Hotel_AreaId,SqlDbType.Int),
                    new SqlParameter(PARM_Hotel_HotelName,SqlDbType.NVarChar,80),
                    new SqlParameter(PARM_Hotel_Descn,SqlDbType.NVarChar,255),
                    new SqlParameter(PARM_Hotel_Face,SqlDbType.NVarChar,200),
                    new SqlParameter(PARM_Hotel_Phone,SqlDbType.NVarChar,20),
                    new SqlParameter(PARM_Hotel_Address,SqlDbType.NVarChar,200),
                    new SqlParameter(PARM_Hotel_Enable,SqlDbType.Bit),
                    new SqlParameter(PARM_Hotel_BossId,SqlDbType.Int),
                    new SqlParameter(PARM_Hotel_Longitude,SqlDbType.Float),
                    new SqlParameter(PARM_Hotel_Latitude,SqlDbType.Float)
                };
                parms[0].Value = hotelInfo.AreaId;
                parms[1].Value = hotelInfo.HotelName;
                parms[2].Value = hotelInfo.Description;
                parms[3].Value = hotelInfo.Face;
                parms[4].Value = hotelInfo.Phone;
                parms[5].Value = hotelInfo.Address;
                parms[6].Value = hotelInfo.Enable;
                parms[7].Value = hotelInfo.BossId;
                parms[8].Value = hotelInfo.Longitude;
                parms[9].Value = hotelInfo.Latitude;

                // Zero affected rows means the insert did not take effect, so the transaction is
                // rolled back before anything else is written.
                if (0 == SqlHelper.ExecuteNonQuery(tran,
                    CommandType.Text, SQL_INSERT_HOTEL, parms))
                {
                    tran.Rollback();

                    return 0;
                }

                List<SqlParameter> args = new List<SqlParameter>();
                args.Add(new SqlParameter(PARM_Hotel_BossId, SqlDbType.Int));
                args[0].Value = hotelInfo.BossId;

                // The new HotelId is read back by BossId on the same connection and transaction,
                // so the uncommitted insert is visible here. The newest id comes first, so an
                // owner's older hotel is not taken for the new one.
                SqlCommand cmd = new SqlCommand(SQL_SELECT_HOTEL_BY_BOSSID + " ORDER BY HotelId DESC", conn, tran);
                cmd.Parameters.AddRange(args.ToArray());
                // The -1 is never used: the code below either assigns a parsed id or returns 0.
                int hotelId = -1;
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // No row for this owner after the insert means the new hotel cannot be
                    // identified, so nothing is kept.
                    if (!dr.HasRows)
                    {
                        tran.Rollback();
                        return 0;
                    }
                    // Only the first row, the newest hotel of this owner, is used.
                    dr.Read();                
                    try
                    {
                        // A HotelId that does not parse rolls back the hotel insert as well.
                        hotelId = int.Parse(dr["HotelId"].ToString().Trim());
                    }
                    catch
                    {
                        tran.Rollback();
                        return 0;
                    }
                    dr.Close();
                }
                // Each image is inserted with the id read above. If any single insert affects no
                // rows, the hotel and all images inserted so far are rolled back together. An
                // empty list commits the hotel with no images.
                foreach (string image in hotelInfo.Images)
                {
                    List<SqlParameter> args1 = new List<SqlParameter>();
                    args1.Add(new SqlParameter(PARM_Hotel_HotelId, SqlDbType.Int));
                    args1[0].Value = hotelId;
                    // No size is given, so the parameter size is taken from each image string's
                    // length.
                    args1.Add(new SqlParameter(PARM_Hotel_Image, SqlDbType.NVarChar));
                    args1[1].Value = image;
                    if (0 == SqlHelper.ExecuteNonQuery(tran, CommandType.Text,
                        SQL_INSERT_IMAGES, args1.ToArray()))
                    {
                        tran.Rollback();
                        return 0;
                    }
                }

                tran.Commit();

                return 1;
            }
        }

        /// <summary>
        /// Replaces a hotel's columns and its whole image list in one transaction, returning 1 on
        /// commit and 0 when the update or an image insert affects no rows.
        /// </summary>
        public int ChangeHotelInfo(HotelInfo hotelInfo)
        {
            using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["SQL_Inventory_ConnString"].ToString().Trim()))
            {
                try
                {
                    conn.Open();
                }
                catch
                {
                    // The open failed, so nothing needs rolling back, and 0 is returned as in
                    // AddHotel.
                    conn.Close();
                    return 0;
                }
                SqlTransaction tran = conn.BeginTransaction();
                SqlParameter[] parms = new SqlParameter[]{
                    new SqlParameter(PARM_Hotel_AreaId,SqlDbType.Int),
                    new SqlParameter(PARM_Hotel_HotelName,SqlDbType.NVarChar,80),
                    new SqlParameter(PARM_Hotel_Descn,SqlDbType.NVarChar,255),
                    new SqlParameter(PARM_Hotel_Face,SqlDbType.NVarChar,200),
                    new SqlParameter(PARM_Hotel_Phone,SqlDbType.NVarChar,20),
                    new SqlParameter(PARM_Hotel_Address,SqlDbType.NVarChar,200),
                    new SqlParameter(PARM_Hotel_Enable,SqlDbType.Bit),
                    new SqlParameter(PARM_Hotel_BossId,SqlDbType.Int),
                    new SqlParameter(PARM_Hotel_Longitude,SqlDbType.Float),
                    new SqlParameter(PARM_Hotel_Latitude,SqlDbType.Float),
                    new SqlParameter(PARM_Hotel_HotelId,SqlDbType.Int)
                };
                parms[0].Value = hotelInfo.AreaId;
                parms[1].Value = hotelInfo.HotelName;
                parms[2].Value = hotelInfo.Description;
                parms[3].Value = hotelInfo.Face;
                parms[4].Value = hotelInfo.Phone;
                parms[5].Value = hotelInfo.Address;
                parms[6].Value = hotelInfo.Enable;
                parms[7].Value = hotelInfo.BossId;
                parms[8].Value = hotelInfo.Longitude;
                parms[9].Value = hotelInfo.Latitude;
                parms[10].Value = hotelInfo.HotelId;

                // Zero rows means no hotel has this HotelId, so nothing else is touched and 0 is
                // returned.
                if (0 == SqlHelper.ExecuteNonQuery(tran,
                    CommandType.Text, SQL_UPDATE_HOTEL, parms))
                {
                    tran.Rollback();

                    return 0;
                }

                List<SqlParameter> args = new List<SqlParameter>();
                args.Add(new SqlParameter(PARM_Hotel_HotelId,SqlDbType.Int));
                args[0].Value = hotelInfo.HotelId ;
                // The delete count is not checked, so a hotel that had no images (zero rows
                // deleted) still goes on to insert its new list.
                SqlHelper.ExecuteNonQuery(tran,
                    CommandType.Text, SQL_DELETE_IMAGES_BY_HOTELID, args.ToArray());

                // The same list is reused: index 0 keeps the HotelId and index 1 is reassigned for
                // each image. An empty Images list therefore leaves the hotel with no images after
                // commit.
                args.Add(new SqlParameter(PARM_Hotel_Image,SqlDbType.NVarChar));

                foreach (string image in hotelInfo.Images)
                {
                    args[1].Value = image;
                    if (0 == SqlHelper.ExecuteNonQuery(tran,
                        CommandType.Text, SQL_INSERT_IMAGES, args.ToArray()))
                    {
                        tran.Rollback();

                        return 0;
                    }
                }

                tran.Commit();

                return 1;
            }
        }

        /// <summary>
        /// The flag is inverted, so isDisable = true stores Enable = 0 and false stores Enable = 1.
        /// The result is the number of rows updated, which is 0 when no hotel has that id.
        /// </summary>
        public int DisableHotel(int hotelId, bool isDisable)
        {
            SqlParameter[] parms = new SqlParameter[]{
                new SqlParameter(PARM_Hotel_HotelId,SqlDbType.Int),
                new SqlParameter(PARM_Hotel_Enable,SqlDbType.Bit)                
            };
            parms[0].Value = hotelId;
            parms[1].Value = !isDisable;

            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringInventoryDistributedTransaction,
                CommandType.Text, SQL_UPDATE_HOTEL_ENABLE, parms);
        }

        /// <summary>
        /// Maps only the first row the query returns, with no ORDER BY, so an owner with several
        /// hotels gets whichever one the server returns first. Null means the owner has none.
        /// </summary>
        public HotelInfo GetHotelByBossId(int bossId)
        {
            HotelInfo hotelInfo = null;
            SqlParameter parmBossId = new SqlParameter(PARM_Hotel_BossId, SqlDbType.Int);
            parmBossId.Value = bossId;

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction
                , CommandType.Text, SQL_SELECT_HOTEL_BY_BOSSID, new SqlParameter[] { parmBossId }))
            {
                // Unlike GetHotel, mapping errors here are not caught, so a NULL column throws to
                // the caller instead of giving null.
                if (dr.Read())
                {
                    hotelInfo = new HotelInfo(
                        dr.GetInt32(0), dr.GetInt32(1), dr.GetString(2), dr.GetString(3),
                        dr.GetString(4), dr.GetString(5), dr.GetString(6), dr.GetBoolean(7),
                        dr.GetInt32(8), (float)dr.GetDouble(9), (float)dr.GetDouble(10), GetImagesByHotelId(dr.GetInt32(0)));                       
                }
            }

            return hotelInfo;
        }

        /// <summary>
        /// Returns the trimmed image strings for a hotel, or an empty list, never null, when it has
        /// none.
        /// </summary>
        private IList<string> GetImagesByHotelId(int hotelId)
        {
            IList<string> images = new List<string>();
            SqlParameter parmHotelId = new SqlParameter(PARM_Hotel_HotelId, SqlDbType.Int);
            parmHotelId.Value = hotelId;
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction,
                CommandType.Text, SQL_SELECT_IMAGES_BY_HOTELID,
                new SqlParameter[] { parmHotelId }))
            {
                while (dr.Read())
                {
                    try
                    {
                        images.Add(dr["Image"].ToString().Trim());
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            return images;
        }
        #endregion

        /// <summary>
        /// Same id-then-GetHotel pattern as GetHotelsByArea, across all hotels. The select has no
        /// parameters, so null is passed for them, and hotels that GetHotel cannot map are left
        /// out.
        /// </summary>
        public IList<HotelInfo> GetHotels()
        {
            IList<HotelInfo> hotels = new List<HotelInfo>();

            using (SqlDataReader dr = SqlHelper.ExecuteReader(
                SqlHelper.ConnectionStringInventoryDistributedTransaction, 
                CommandType.Text, SQL_SELECT_HOTELSALL, null))
            {
                while (dr.Read())
                {
                    HotelInfo hotel = GetHotel(int.Parse(dr["HotelId"].ToString().Trim()));
                    if (null != hotel)
                    {
                        hotels.Add(hotel); 
                    }
                }
                dr.Close();
            }

            return hotels; 
        }
    }
}
