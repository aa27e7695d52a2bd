/*
 * Reads and writes review rows in the SQL Server comment table through SqlHelper. Each method
 * builds typed SqlParameter objects, runs one text command on the same connection string, and maps
 * the result to CommentInfo objects, an average or an affected-row count. Reads only see rows
 * whose enable column is true, so a review hidden by DisableComment disappears from GetComment,
 * the lists and both averages. The vote counters and the insert do not check that flag. No state
 * is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using NorriTo.IDAL;
using NorriTo.Model;
using NorriTo.DBUtility;
using System.Collections.Generic;

namespace NorriTo.SQLServerDAL
{
    /// <summary>
    /// Comment数据库访问类
    /// </summary>
    public class Comment : IComment
    {
        #region private const SQL Query string
        /// <summary>
        /// Both select statements list the eleven columns in the same order, because the readers
        /// map them by position into the CommentInfo constructor; adding or reordering a column
        /// here breaks that mapping.
        /// </summary>
        private const string SQL_SELECT_COMMENTBYID = "select  id, itemId, username,score, comment,time, enable,shipTime," +
            "commentType,good,bad from comment where id=@id and enable='true' order by time desc";
        private const string SQL_SELECT_COMMENT_BY_Type = "select  id, itemId, username,score, comment,time, enable,shipTime," +
            "commentType,good,bad from comment where itemId=@itemId and enable='true'  and commentType = @commentType order by time desc;";
        private const string SQL_INSERT_COMMENT = "insert into comment(ItemId,Username,Score,Comment,Time,Enable,shipTime,commentType,good,bad) " +
            "values( @itemId, @username,@score,@comment,  @datetime, @enable,@shipTime,@commentType,@good,@bad)";
        /// <summary>
        /// This never deletes a row; it only flips the enable bit, so hidden
        /// reviews can be restored later.
        /// </summary>
        private const string SQL_DISABLE_COMMENTBYCOMMENTID = "update comment set enable=@enable where id=@id";
        #endregion

        #region private const Param String
        /// <summary>
        /// These names are the keys matched against the placeholders in the SQL text; each method
        /// assigns values by array index, so the position of each parameter matters as much as its
        /// name.
        /// </summary>
        private const string PARM_ID = "@ID";
        private const string PARM_ITEMID = "@ITEMID";
        private const string PARM_USERNAME = "@USERNAME";
        private const string PARM_SCORE = "@SCORE";
        private const string PARM_COMMENT = "@COMMENT";
        private const string PARM_DATETIME = "@DATETIME";
        private const string PARM_ENABLE = "@ENABLE";
        private const string PARM_SHIPTIME = "@shipTime";
        private const string PARM_COMMENT_TYPE = "@commentType";
        private const string PARM_GOOD = "@good";
        private const string PARM_BAD = "@bad";
        #endregion

        public CommentInfo GetComment(int commentId)
        {
            // When no enabled row has this id, the caller gets this default-constructed object
            // rather than null, so it must check the fields to tell a miss from a hit.
            CommentInfo comment = new CommentInfo();
            SqlParameter prm = new SqlParameter(PARM_ID, SqlDbType.Int);
            prm.Value = commentId;
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                SQL_SELECT_COMMENTBYID, prm))
            {
                if (reader.Read())
                {
                    // Score comes back from the database as a double and is narrowed to float
                    // here, so very precise values lose digits.
                    comment = new CommentInfo(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        reader.GetString(2),
                        (float)reader.GetDouble(3),
                        reader.GetString(4),
                        reader.GetDateTime(5),
                        reader.GetBoolean(6),
            reader.GetInt32(7),
            reader.GetString(8),
            reader.GetInt32(9),
            reader.GetInt32(10));
                }
            }
            return comment;
        }

        /// <summary>
        /// Returns the number of rows inserted, which is 1 when the statement succeeds; it does not
        /// return the new row's id.
        /// </summary>
        public int InsertComment(CommentInfo comment)
        {
            SqlParameter[] prms = {
                                  new SqlParameter(PARM_ITEMID, SqlDbType.Int),
                                  new SqlParameter(PARM_USERNAME, SqlDbType.NVarChar),
                                  new SqlParameter(PARM_SCORE, SqlDbType.Float),
                                  new SqlParameter(PARM_COMMENT, SqlDbType.NVarChar),
                                  new SqlParameter(PARM_DATETIME, SqlDbType.DateTime),
                                  new SqlParameter(PARM_ENABLE, SqlDbType.Bit),
                                    new SqlParameter(PARM_SHIPTIME, SqlDbType.Int),
                          new SqlParameter(PARM_COMMENT_TYPE, SqlDbType.NVarChar),
                                     new SqlParameter(PARM_GOOD, SqlDbType.Int),
                   new SqlParameter(PARM_BAD, SqlDbType.Int)        
                                  };
            // Values are assigned by index, so each line must stay aligned with the parameter
            // declared at the same position above; swapping two declarations silently stores
            // fields in the wrong columns.
            prms[0].Value = comment.ItemId;
            prms[1].Value = comment.Username;
            prms[2].Value = comment.Score;
            prms[3].Value = comment.Comment;
            prms[4].Value = comment.Datetime;
            // Enable is written as given, so a comment inserted with Enable false is hidden from
            // every read in this class until it is re-enabled.
            prms[5].Value = comment.Enable;
            prms[6].Value = comment.ShipTime;
            prms[7].Value = comment.CommentType;
             prms[8].Value = comment.Good;
              prms[9].Value = comment.Bad;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction,
                CommandType.Text,
                SQL_INSERT_COMMENT,
                prms);
        }

        /// <summary>
        /// The flag is inverted before it is stored because the column holds "enabled", not
        /// "disabled". For example, DisableComment(5, true) writes enable = 0 and hides review 5,
        /// and DisableComment(5, false) writes enable = 1 and shows it again. Returns the
        /// affected-row count, which is 0 for an unknown id.
        /// </summary>
        public int DisableComment(int commentId, bool disable)
        {
            if (disable)
                disable = false;
            else
                disable = true;
            SqlParameter[] prms = {
                                  new SqlParameter(PARM_ID, SqlDbType.Int),
                                  new SqlParameter(PARM_ENABLE, SqlDbType.Bit)
                                  };
            prms[0].Value = commentId;
            prms[1].Value = disable;
            return SqlHelper.ExecuteNonQuery(
            SqlHelper.ConnectionStringInventoryDistributedTransaction,
            CommandType.Text,
            SQL_DISABLE_COMMENTBYCOMMENTID,
            prms);
        }
        /// <summary>
        /// Returns an empty list, never null, when the item has no enabled comments of this type;
        /// results are newest first because of the time ordering in the query.
        /// </summary>
        public IList<CommentInfo> GetCommentsByType(int itemId, string typeName)
        {
            IList<CommentInfo> comments = new List<CommentInfo>();
            SqlParameter[] prms = {
                                  new SqlParameter(PARM_ITEMID, SqlDbType.Int),
                                  new SqlParameter(PARM_COMMENT_TYPE, SqlDbType.NVarChar)
                                  };
            prms[0].Value = itemId;
            prms[1].Value = typeName;
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                SQL_SELECT_COMMENT_BY_Type, prms))
            {
                while (reader.Read())
                {
                    // Same positional mapping as GetComment; both must change together if the
                    // select list changes.
                    CommentInfo comment = new CommentInfo(
                        reader.GetInt32(0),
                        reader.GetInt32(1),
                        reader.GetString(2),
                        (float)reader.GetDouble(3),
                        reader.GetString(4),
                        reader.GetDateTime(5),
                        reader.GetBoolean(6),
                        reader.GetInt32(7),
                        reader.GetString(8),
                        reader.GetInt32(9),
                        reader.GetInt32(10)
                        );
                    comments.Add(comment);
                }
            }
            return comments;
        }
        /// <summary>
        /// 返回平均值
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public float GetAvgScore(int itemId, string typeName)
        {
            // AVG over no rows yields a single NULL row, which is reported as 0, so an item with
            // no enabled reviews looks the same as one averaging 0.
            float avg = 0;
            SqlParameter[] prms = {
                                  new SqlParameter(PARM_ITEMID, SqlDbType.Int),
                                  new SqlParameter(PARM_COMMENT_TYPE, SqlDbType.NVarChar)
                                  };
            prms[0].Value = itemId;
            prms[1].Value = typeName;
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                "Select AVG(Score) as avgscore from Comment Where ItemId = @ItemId and CommentType = @commentType and Enable = 'true';", prms))
            {
                if (reader.Read())
                {
                    // The database value is turned into text and parsed back into a float. For
                    // example, enabled scores 4 and 5 give 4.5.
                    avg = reader.IsDBNull(0) ? 0 : float.Parse(reader[0].ToString());
                }
            }
            return avg;
        }
        /// <summary>
        /// GetShopAvgShipTime
        /// </summary>
        /// <param name="shopId"></param>
        /// <returns>float</returns>
        public float GetShopAvgShipTime(int shopId)
        {
            // A shop's reviews are stored with the shop id in the ItemId column and the comment
            // type fixed to "shop", which is why the item parameter carries shopId here.
            float avg = 0;
            SqlParameter[] prms = {
                                  new SqlParameter(PARM_ITEMID, SqlDbType.Int),
                                  new SqlParameter(PARM_COMMENT_TYPE, SqlDbType.NVarChar)
                                  };
            prms[0].Value = shopId;
            // The type is hard-coded, so only rows whose commentType is exactly "shop" contribute.
            // For example, ship times 2 and 3 average to 2.5.
            prms[1].Value =  "shop";
            using (SqlDataReader reader = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringInventoryDistributedTransaction, CommandType.Text,
                "Select AVG(CAST(ShipTime AS float)) as avgtime from Comment Where ItemId = @ItemId and CommentType = @commentType and Enable = 'true';", prms))
            {
                if (reader.Read())
                {
                    // ShipTime is an int column, so it is cast to float to keep the fraction of the
                    // average. With no enabled shop reviews AVG returns NULL and the average is
                    // reported as 0.
                    avg = reader.IsDBNull(0) ? 0 : float.Parse(reader[0].ToString());
                }
            }
            return avg;
        }

        /// <summary>
        /// The increment happens inside one UPDATE statement, so concurrent votes do not overwrite
        /// each other. The result is 1 when the id exists and 0 otherwise; disabled comments still
        /// receive votes.
        /// </summary>
        public int UpComment(int id)
        {
            SqlParameter prm = new SqlParameter(PARM_ID, SqlDbType.Int);
            prm.Value = id;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction,
                CommandType.Text,
                "UPDATE COMMENT SET Good = Good+1 WHERE Id = @Id",
                prm);
        }

        /// <summary>
        /// This mirrors UpComment on the Bad column, with the same single-statement increment and
        /// the same 0 result for an unknown id.
        /// </summary>
        public int DownComment(int id)
        {
            SqlParameter prm = new SqlParameter(PARM_ID, SqlDbType.Int);
            prm.Value = id;
            return SqlHelper.ExecuteNonQuery(
                SqlHelper.ConnectionStringInventoryDistributedTransaction,
                CommandType.Text,
                "UPDATE COMMENT SET Bad = Bad+1 WHERE Id = @Id",
                prm);
        }
    }
}
