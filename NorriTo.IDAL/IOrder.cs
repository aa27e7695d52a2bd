/*
 * Declares order access: inserting, fetching one by id, and listing by order date, by user with a
 * size, or by a caller-supplied SQL string.
 */
using System;
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 订单数据访问接口
    /// </summary>
    public interface IOrder
    {
        int Insert(OrderInfo order);
        OrderInfo GetOrder(int orderId);
        IList<OrderInfo> GetOrdersByOrderDate(DateTime orderdate);
        IList<OrderInfo> GetOrdersByUserId(int userId, int size);
        IList<OrderInfo> GetOrdersBySQL(string sql);
    }
}
