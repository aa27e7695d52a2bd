using System;
using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.DALFactory;

namespace NorriTo.BLL
{
    /// <summary>
    /// 订单
    /// </summary>
    public class Order
    {
        /// <summary>
        /// One data access object is shared by all Order instances.
        /// </summary>
        private static readonly IOrder dal = DataAccess.CreateOrder();

        public int Insert(OrderInfo order)
        {
            // LongCode is the shop id padded to 4, the order date as yyyyMMdd, then the order id
            // padded to 8. For example, shop 12 and order 345 give 0012, the date, then 00000345.
            // Longer ids are not cut. It is set before the insert so the code is stored with the
            // order.
            order.LongCode = String.Format("{0}{1}{2}",
                BLLUtility.Format(order.ShopId.ToString(), 4, "0"),
                order.OrderTime.ToString("yyyyMMdd"),
                BLLUtility.Format(order.OrderId.ToString(), 8, "0")
                );
            return dal.Insert(order);
        }

        public OrderInfo GetOrder(int orderId)
        {
            // Ids below 1 return null without a query.
            if (orderId < 1)
                return null;
            return dal.GetOrder(orderId);
        }

        public IList<OrderInfo> GetOrdersByOrderDate(DateTime orderdate)
        {
            return dal.GetOrdersByOrderDate(orderdate);
        }

        public IList<OrderInfo> GetOrderByUserId(int userId)
        {
            // Passes a fixed 200 as the second argument.
            return dal.GetOrdersByUserId(userId,200);
        }

        /// <summary>
        /// 根据sql获取订单
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public IList<OrderInfo> GetOrdersBySQL(string sql)
        {
            return dal.GetOrdersBySQL(sql);
        }
    }
}
