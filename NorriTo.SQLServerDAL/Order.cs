/*
 * Reads and writes orders and their line items in SQL Server. Insert opens its own connection and
 * writes the Orders row and every LineItem row in one transaction, using the identity returned by
 * the order insert as the OrderId of each line. The read methods query Orders through SqlHelper
 * and run a second query per order row through GetLineItemInfos. GetOrderInfo then maps each order
 * row by column name, attaching the loaded items. A row that fails to map comes back as null:
 * GetOrder returns that null, and the list methods leave such orders out. ChangeOrderStatus is a
 * single parameterised update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using NorriTo.DBUtility;
using NorriTo.Model;
using NorriTo.IDAL;

using System.Configuration;

namespace NorriTo.SQLServerDAL
{
    /// <summary>
    /// 数据层订单操作类
    /// </summary>
    public class Order : IOrder
    {
        #region const sql
        /// <summary>
        /// 插入订单信息SQL语句
        /// </summary>
        private const string SQL_INSERT_Order = "INSERT INTO [Orders] ([UserId] ,[ShopId] ,[OrderTime] ,[ReceiverName] ,[ShipAddr1] ,[ShipAddr2] ,[TotalPrice] " +
                                                ",[AuthorizationNumber] ,[Status] ,[Phone],[LongCode]) VALUES (@UserId,@ShopId, @OrderTime, @ReceiverName, @ShipAddr1, @ShipAddr2, @TotalPrice, @AuthorizationNumber, @Status ,@Phone,@LongCode) select @@identity;";
        /// <summary>
        /// 添加订单条目信息SQL语句
        /// </summary>
        private const string SQL_INSERT_LineItem = "INSERT INTO [LineItem] ([OrderId] ,[LineNum] ,[ItemId] ,[Name] ,[Quantity] ,[UnitPrice]) VALUES (@OrderId, @LineNum, @ItemId, @Name, @Quantity, @UnitPrice)";
        /// <summary>
        /// 查询订单信息SQL语句
        /// </summary>
        private const string SQL_SELECT_BY_UserId_OrderTime = "SELECT [OrderId] ,[UserId] ,[ShopId] ,[OrderTime] ,[ReceiverName] ,[ShipAddr1] ,[ShipAddr2] " +
                                                        ",[TotalPrice] ,[AuthorizationNumber] ,[Status] ,[Phone],[LongCode] FROM [Orders] WHERE UserId = @UserId AND OrderTime = @OrderTime";
        /// <summary>
        /// 根据OrderId查询定单信息SQL
        /// </summary>
        private const string SQL_SELECT_BY_OrderId = "SELECT [OrderId] ,[UserId] ,[ShopId] ,[OrderTime] ,[ReceiverName] ,[ShipAddr1] ,[ShipAddr2] " +
                                                        ",[TotalPrice] ,[AuthorizationNumber] ,[Status] ,[Phone],[LongCode] FROM [Orders] WHERE OrderId = @OrderId";
        /// <summary>
        /// 根据OrderId查询定单条目
        /// </summary>
        private const string SQL_SELECT_ITEMS_BY_OrderId = "SELECT [OrderId] ,[LineNum] ,[ItemId] ,[Quantity] ,[UnitPrice] ,[Name] FROM [LineItem] WHERE OrderId = @OrderId";
        /// <summary>
        /// 根据OrderId改变定单状态SQL
        /// </summary>
        private const string SQL_UPDATE_STATUS_BY_OrderId = "UPDATE [Orders] SET [Status] = @Status WHERE OrderId = @OrderId";
        /// <summary>
        /// 根据订单日期查询订单SQL
        /// </summary>
        private const string SQL_SELECT_BY_OrderTime = "SELECT [OrderId] ,[UserId] ,[ShopId] ,[OrderTime] ,[ReceiverName] ,[ShipAddr1] ,[ShipAddr2] " +
                                                        ",[TotalPrice] ,[AuthorizationNumber] ,[Status] ,[Phone],[LongCode] FROM [Orders] WHERE OrderTime >= @FirstTime AND OrderTime <= @LastTime";

        /// <summary>
        /// 根据用户ID查询订单SQL
        /// </summary>
        private const string SQL_SELECT_BY_UserId = "SELECT top (@Top) [OrderId] ,[UserId] ,[ShopId] ,[OrderTime] ,[ReceiverName] ,[ShipAddr1] ,[ShipAddr2] " +
                                                        ",[TotalPrice] ,[AuthorizationNumber] ,[Status] ,[Phone],[LongCode] FROM [Orders] WHERE UserId = @UserId Order by OrderTime desc";

        /// <summary>
        /// 根据商家ID查询订单SQL
        /// </summary>        
        private const string SQL_SELECT_BY_ShopId = "SELECT top (@Top) [OrderId] ,[UserId] ,[ShopId] ,[OrderTime] ,[ReceiverName] ,[ShipAddr1] ,[ShipAddr2] " +
                                                        ",[TotalPrice] ,[AuthorizationNumber] ,[Status] ,[Phone],[LongCode] FROM [Orders] WHERE shopId = @ShopId Order by OrderTime desc";
        #endregion

        #region parameter name

        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_UserId = "@UserId";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_ShopId = "@ShopId";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_OrderTime = "@OrderTime";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_ReceiverName = "@ReceiverName";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_ShipAddr1 = "@ShipAddr1";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_ShipAddr2 = "@ShipAddr2";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_TotalPrice = "@TotalPrice";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_AuthorizationNumber = "@AuthorizationNumber";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_Status = "@Status";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_Phone = "@Phone";

        //////////////////////// LineItem
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_LineNum = "@LineNum";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_OrderId = "@OrderId";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_ItemId = "@ItemId";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_Name = "@Name";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_Quantity = "@Quantity";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_UnitPrice = "@UnitPrice";

        ///计算

        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_FirstTime = "@FirstTime";
        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_Order_LastTime = "@LastTime";

        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_TOP = "@Top";

        /// <summary>
        /// 同上
        /// </summary>
        private const string PARM_CODE = "@LongCode";
        #endregion

        /// <summary>
        /// 添加一个订单
        /// </summary>
        /// <param name="order">OrderInfo类型的订单信息</param>
        /// <returns>返回int类型，1为成功，0为失败</returns>
        public int Insert(OrderInfo order)
        {
            // result first holds the new OrderId from the order insert and then the row count of
            // each line insert. The method itself only returns 0 or 1, so the starting -1 is never
            // handed back.
            int result = -1;

            #region 设置插入订单信息的sql语句参数
            // Parameters are collected before the connection is opened. They are matched to the
            // SQL by name, so their order in the list does not have to follow the column list of
            // the insert.
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter(PARM_Order_UserId, SqlDbType.Int) 
            {
                Value = order.UserId
            });
            parameters.Add(new SqlParameter(PARM_Order_ShopId, SqlDbType.Int) 
            {
                Value = order.ShopId
            });
            parameters.Add(new SqlParameter(PARM_Order_ReceiverName, SqlDbType.NVarChar, 50) 
            {
                Value = order.ReceiverName
            });
            parameters.Add(new SqlParameter(PARM_Order_OrderTime, SqlDbType.DateTime) 
            {
                Value = order.OrderTime
            });
            // ShipAddr1 is bound as an Int, and GetOrderInfo parses it back with int.Parse, so it
            // carries a number rather than address text.
            parameters.Add(new SqlParameter(PARM_Order_ShipAddr1, SqlDbType.Int) 
            {
                Value = order.ShipAddr1
            });
            parameters.Add(new SqlParameter(PARM_Order_ShipAddr2, SqlDbType.NVarChar, 50) 
            {
                Value = order.ShipAddr2
            });
            parameters.Add(new SqlParameter(PARM_Order_TotalPrice, SqlDbType.Decimal) 
            {
                Value = order.TotalPrice
            });
            parameters.Add(new SqlParameter(PARM_Order_AuthorizationNumber, SqlDbType.Int) 
            {
                Value = order.AuthorizationNumber
            });
            parameters.Add(new SqlParameter(PARM_Order_Status, SqlDbType.Int) 
            {
                Value = order.Status
            });
            parameters.Add(new SqlParameter(PARM_Order_Phone, SqlDbType.VarChar, 20) 
            {
                Value = order.Phone
            });
            // LongCode is written with the rest of the order. On the read side GetOrderInfo sets
            // it after construction rather than through the OrderInfo constructor.
            parameters.Add(new SqlParameter(PARM_CODE, SqlDbType.NVarChar, 50) 
            {
                Value = order.LongCode
            });
            #endregion

            #region 插入订单信息
            // The connection comes straight from the configuration entry SQL_Order_ConnString, not
            // through SqlHelper. A connection owned here lets one transaction span the order
            // insert and every line insert.
            using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["SQL_Order_ConnString"].ToString().Trim()))
            {
                try
                {
                    con.Open();
                }
                catch
                {
                    // If the connection cannot be opened, 0 is returned before any transaction
                    // exists, so nothing needs rolling back.
                    con.Dispose();
                    return 0;
                }
                //插入订单信息,使用事务
                SqlTransaction _tran = con.BeginTransaction();

                // The command text batches the insert with select @@identity, so the single value
                // ExecuteScalar returns is the identity generated for the new Orders row.
                SqlCommand command = new SqlCommand(SQL_INSERT_Order, con, _tran);

                command.Parameters.AddRange(parameters.ToArray());

                // The scalar is converted through its text form. An identity of 57, for example,
                // becomes the int 57 and is used below as the OrderId of every line item.
                result = int.Parse(command.ExecuteScalar().ToString());

                //如果插入数据失败，事务回滚
                if (result == 0)
                {
                    // Rolling back here leaves no Orders row behind.
                    _tran.Rollback();

                    return 0;
                }
                // The id is copied out because result is reused below for the row count of each
                // line insert.
                int orderId = result;

                //循环插入订单条目信息
                foreach (LineItemInfo info in order.Items)
                {
                    // Each line item gets its own parameter list and command, all tied to the same
                    // connection and transaction. An order with an empty Items list skips the loop
                    // and commits with the Orders row alone.
                    List<SqlParameter> parameter = new List<SqlParameter>();
                    parameter.Add(new SqlParameter(PARM_Order_OrderId, SqlDbType.Int) 
                    {
                        Value = orderId
                    });
                    parameter.Add(new SqlParameter(PARM_Order_LineNum, SqlDbType.Int) 
                    {
                        Value = info.LineNum
                    });
                    parameter.Add(new SqlParameter(PARM_Order_ItemId, SqlDbType.Int) 
                    {
                        Value = info.ItemId
                    });
                    parameter.Add(new SqlParameter(PARM_Order_Name, SqlDbType.NVarChar, 50) 
                    {
                        Value = info.Name
                    });
                    parameter.Add(new SqlParameter(PARM_Order_Quantity, SqlDbType.Int) 
                    {
                        Value = info.Quantity
                    });
                    parameter.Add(new SqlParameter(PARM_Order_UnitPrice, SqlDbType.Decimal) 
                    {
                        Value = info.UnitPrice
                    });

                    // The transaction must be passed to every command on this connection once
                    // BeginTransaction has been called, or SqlClient rejects the command.
                    SqlCommand cmd2 = new SqlCommand(SQL_INSERT_LineItem, con, _tran);
                  

                    cmd2.Parameters.AddRange(parameter.ToArray());

                    result = cmd2.ExecuteNonQuery();

                    // A line insert that affects no rows rolls back the whole order, including the
                    // Orders row inserted above, so a partly written order is not committed.
                    if (result == 0)
                    {
                        _tran.Rollback();

                        return 0;
                    }
                }
                // Commit makes the order and all its lines visible together, and 1 reports that
                // both steps succeeded.
                _tran.Commit();

                return 1;
            }
            #endregion
        }

        /// <summary>
        /// 根据订单ID获取一个订单
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <returns>返回OrderInfo类型订单信息</returns>
        public OrderInfo GetOrder(int orderId)
        {
            //获取一个订单的条目
            List<LineItemInfo> items = GetLineItemInfos(orderId);

            // The line items have already been read by this point, so they are fetched even when
            // the order id turns out not to exist.
            List<SqlParameter> parameters = new List<SqlParameter>();

            parameters.Add(new SqlParameter(PARM_Order_OrderId, SqlDbType.Int) 
            {
                Value = orderId
            });

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, SQL_SELECT_BY_OrderId, parameters.ToArray()))
            {
                // An unknown orderId returns null, not an exception.
                if (!dr.HasRows)
                {
                    dr.Close();
                    return null;
                }
                dr.Read();


                try
                {
                    // The single order row is mapped by column name, with the items loaded above
                    // attached to it.
                    return GetOrderInfo(dr, items);
                }
                catch
                { return null; }

            }
        }

        /// <summary>
        /// 改变订单状态
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="status">改变后状态</param>
        /// <returns></returns>
        public int ChangeOrderStatus(int orderId, int status)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter(PARM_Order_OrderId, SqlDbType.Int) 
            {
                Value = orderId
            });
            parameters.Add(new SqlParameter(PARM_Order_Status, SqlDbType.Int) 
            {
                Value = status
            });

            // Returns the number of rows updated, which is 0 when no order has that id. The status
            // value is written as given, with no check here on its range.
            return SqlHelper.ExecuteNonQuery(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, SQL_UPDATE_STATUS_BY_OrderId, parameters.ToArray());
        }

        /// <summary>
        /// 根据订单日期查询订单
        /// </summary>
        /// <param name="orderdate">订单日期</param>
        /// <returns>订单列表IList<OrderInfo></returns>
        public IList<OrderInfo> GetOrdersByOrderDate(DateTime orderdate)
        {
            IList<OrderInfo> orders = new List<OrderInfo>();

            // The day becomes a closed range from midnight to 23:59:59.997 of the same day. SQL
            // Server's datetime type stores time in steps of about 3 ms, so .997 is the last value
            // before the next midnight, and an order stamped exactly at the next midnight is not
            // matched.
            string firsttime = orderdate.ToString("yyyy-MM-dd ") + "00:00:00";
            string lasttime = orderdate.ToString("yyyy-MM-dd ") + "23:59:59.997";

            // The strings are parsed back into DateTime so they can be bound as DateTime
            // parameters. Any time of day in orderdate is dropped, so 15:30 and 08:00 on the same
            // day give the same range.
            DateTime first = DateTime.Parse(firsttime);
            DateTime last = DateTime.Parse(lasttime);

            List<SqlParameter> parameters = new List<SqlParameter>();

            parameters.Add(new SqlParameter(PARM_Order_FirstTime, SqlDbType.DateTime) 
            {
                Value = first
            });
            parameters.Add(new SqlParameter(PARM_Order_LastTime, SqlDbType.DateTime) 
            {
                Value = last
            });

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, SQL_SELECT_BY_OrderTime, parameters.ToArray()))
            {
                while (dr.Read())
                {
                    // A failure on one row, whether in its line item query or in reading its id,
                    // is swallowed. That order is skipped and the loop moves on to the next row.
                    try
                    {
                        // Column 0 of every Orders select in this class is OrderId, which keys the
                        // line item query.
                        List<LineItemInfo> items = GetLineItemInfos(dr.GetInt32(0));

                        OrderInfo info = GetOrderInfo(dr, items);

                        if (info != null)
                            orders.Add(info);
                    }
                    catch
                    { }

                }
                dr.Close();
            }

            return orders;
        }

        /// <summary>
        /// 根据用户ID查询订单
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns></returns>
        public IList<OrderInfo> GetOrdersByUserId(int userId,int size=200)
        {
            IList<OrderInfo> infos = new List<OrderInfo>();

            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter(PARM_Order_UserId, SqlDbType.Int) 
            {
                Value = userId
            });
            // @Top caps how many orders come back. The SQL sorts by OrderTime descending, so with
            // the default size of 200 these are the user's 200 most recent orders.
            parameters.Add(new SqlParameter(PARM_TOP, SqlDbType.Int) { Value = size });

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, SQL_SELECT_BY_UserId, parameters.ToArray()))
            {
                // There is no catch in this loop, unlike GetOrdersByOrderDate, so an exception
                // from the line item query or from GetInt32 ends the whole call.
                while (dr.Read())
                {

                    List<LineItemInfo> items = GetLineItemInfos(dr.GetInt32(0));

                    OrderInfo info = GetOrderInfo(dr, items);

                    // GetOrderInfo returns null for a row that fails to parse, and such orders are
                    // left out of the list.
                    if (info != null)
                    {
                        infos.Add(info);
                    }
                }
            }
            return infos;
        }

        /// <summary>
        /// 获取一个条目信息
        /// </summary>
        /// <param name="dr">存有订单条目信息的SqlDataReader </param>
        /// <returns></returns>
        private LineItemInfo GetLineItemInfo(SqlDataReader dr)
        {
            // Every column is read by name and converted through its text form. A NULL column
            // turns into an empty string, so int.Parse or decimal.Parse throws and the catch
            // returns null for that row. Name is only trimmed, so a NULL name becomes an empty
            // string rather than a failure.
            try
            {
                return new LineItemInfo(int.Parse(dr["OrderId"].ToString().Trim()), int.Parse(dr["LineNum"].ToString().Trim()),
                        int.Parse(dr["ItemId"].ToString().Trim()), dr["Name"].ToString().Trim(), int.Parse(dr["Quantity"].ToString().Trim()),
                        decimal.Parse(dr["UnitPrice"].ToString().Trim()));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取一个订单信息
        /// </summary>
        /// <param name="dr">存有订单信息的SqlDataReader </param>
        /// <param name="items">订单的条目信息</param>
        /// <returns></returns>
        private OrderInfo GetOrderInfo(SqlDataReader dr, List<LineItemInfo> items)
        {
            try
            {
                // Columns are read by name, so any select that returns these twelve Orders column
                // names can be mapped, whatever their order. A NULL or unparsable numeric or date
                // column fails its Parse, and the whole order becomes null.
                OrderInfo info = new OrderInfo(int.Parse(dr["OrderId"].ToString().Trim()), int.Parse(dr["UserId"].ToString().Trim()),int.Parse(dr["ShopId"].ToString().Trim()),
                       DateTime.Parse(dr["OrderTime"].ToString().Trim()), dr["ReceiverName"].ToString().Trim(), int.Parse(dr["ShipAddr1"].ToString().Trim()),
                       dr["ShipAddr2"].ToString().Trim(), decimal.Parse(dr["TotalPrice"].ToString().Trim()), int.Parse(dr["AuthorizationNumber"].ToString().Trim()),
                       int.Parse(dr["Status"].ToString().Trim()), items, dr["Phone"].ToString().Trim());

                // A NULL LongCode reads back as an empty string rather than failing the row.
                info.LongCode = dr["LongCode"].ToString().Trim();

                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取一个订单中所有的条目
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <returns></returns>
        private List<LineItemInfo> GetLineItemInfos(int orderId)
        {
            // Returns an empty list, not null, when the order has no lines. Rows that
            // GetLineItemInfo cannot map are left out, so the count can be lower than the number
            // of LineItem rows.
            List<LineItemInfo> infos = new List<LineItemInfo>();

            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter(PARM_Order_OrderId, SqlDbType.Int) 
            {
                Value = orderId
            });
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, SQL_SELECT_ITEMS_BY_OrderId, parameters.ToArray()))
            {
                while (dr.Read())
                {
                    LineItemInfo info = GetLineItemInfo(dr);

                    if (info != null)
                    {
                        infos.Add(info);
                    }

                }
            }
            return infos;
        }

        /// <summary>
        /// 根据商家ID查询订单
        /// </summary>
        /// <param name="shopId">商家ID</param>
        /// <returns></returns>
        public IList<OrderInfo> GetOrdersByShopId(int shopId, int size = 200)
        {
            IList<OrderInfo> infos = new List<OrderInfo>();

            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter(PARM_Order_ShopId, SqlDbType.Int) 
            {
                Value = shopId
            });
            // Works like GetOrdersByUserId but is filtered on ShopId: newest orders first, capped
            // at size rows, and with no catch around each row.
            parameters.Add(new SqlParameter(PARM_TOP, SqlDbType.Int) { Value=size});

            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, SQL_SELECT_BY_ShopId, parameters.ToArray()))
            {
                while (dr.Read())
                {

                    List<LineItemInfo> items = GetLineItemInfos(dr.GetInt32(0));

                    OrderInfo info = GetOrderInfo(dr, items);

                    if (info != null)
                    {
                        infos.Add(info);
                    }
                }
            }
            return infos;
        }

        /// <summary>
        /// 利用SQL语句获取订单
        /// </summary>
        /// <param name="sql">需要执行的sql语句</param>
        /// <returns></returns>
        public IList<OrderInfo> GetOrdersBySQL(string sql)
        {
            IList<OrderInfo> infos = new List<OrderInfo>();

            // The caller's text is executed as given, with an empty parameter array.
            using (SqlDataReader dr = SqlHelper.ExecuteReader(SqlHelper.ConnectionStringOrderDistributedTransaction,
                CommandType.Text, sql, new SqlParameter[0]))
            {
                while (dr.Read())
                {

                    // The query must return OrderId as an int in column 0, because that column
                    // drives the line item lookup and a non-int there makes GetInt32 throw out of
                    // the call. It must also return the twelve Orders column names that
                    // GetOrderInfo reads, or every row maps to null.
                    List<LineItemInfo> items = GetLineItemInfos(dr.GetInt32(0));

                    OrderInfo info = GetOrderInfo(dr, items);

                    if (info != null)
                    {
                        infos.Add(info);
                    }
                }
            }

            return infos;
        }

    }
}
