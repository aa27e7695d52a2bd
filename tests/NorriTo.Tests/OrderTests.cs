/*
 * Checks the business Order class. An order is inserted with its line items and read back by id,
 * by user and by day, and raw SQL runs through GetOrdersBySQL. Missing orders and rejected SQL are
 * checked too. NewOrder builds a two-line order for a given user and time, so each test uses its
 * own user id to find its orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorriTo.BLL;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    [Collection("Database")]
    public class OrderTests
    {
        private static OrderInfo NewOrder(int userId, DateTime time)
        {
            List<LineItemInfo> lines = new List<LineItemInfo>
            {
                new LineItemInfo(1, 31, "扬州炒饭", 2, 12.5m),
                new LineItemInfo(2, 32, "奶茶", 1, 8m)
            };
            // The total of 33 matches the lines: 2 × 12.5 + 1 × 8.
            return new OrderInfo(userId, 12, time, "张三", 11, "3栋201", 33m, 0, 1, "13800000000", lines);
        }

        [Fact]
        public void InsertAnOrderAndReadItBackWithItsLines()
        {
            Order bll = new Order();
            OrderInfo order = NewOrder(7001, new DateTime(2026, 12, 14, 12, 30, 0));
            Assert.Equal(1, bll.Insert(order));
            // Insert fills LongCode on the passed object: the 12 padded to four digits, then the
            // order date as yyyyMMdd, then eight zeros.
            Assert.Equal("0012" + "20261214" + "00000000", order.LongCode);

            OrderInfo mine = bll.GetOrderByUserId(7001).Single();
            OrderInfo read = bll.GetOrder(mine.OrderId);
            Assert.Equal("张三", read.ReceiverName);
            Assert.Equal(33m, read.TotalPrice);
            Assert.Equal(order.LongCode, read.LongCode);
            Assert.Equal(new DateTime(2026, 12, 14, 12, 30, 0), read.OrderTime);
            // Prices come back with two decimals, so 8m reads as 8.00. Lines are sorted because
            // their read order is not fixed.
            Assert.Equal(new[] { "1:扬州炒饭:2:12.50", "2:奶茶:1:8.00" },
                read.Items.OrderBy(l => l.LineNum).Select(l => l.LineNum + ":" + l.Name + ":" + l.Quantity + ":" + l.UnitPrice));
            Assert.Contains(bll.GetOrdersBySQL("SELECT * FROM Orders ORDER BY OrderId"), o => o.OrderId == mine.OrderId);
        }

        [Fact]
        public void OrdersByDateKeepOnlyThatDay()
        {
            Order bll = new Order();
            // Two orders sit at the first and last second of the target day, one in the last
            // second before it and one in the first second after it.
            bll.Insert(NewOrder(7002, new DateTime(2026, 11, 20, 0, 0, 0)));
            bll.Insert(NewOrder(7002, new DateTime(2026, 11, 20, 23, 59, 59)));
            bll.Insert(NewOrder(7002, new DateTime(2026, 11, 19, 23, 59, 59)));
            bll.Insert(NewOrder(7002, new DateTime(2026, 11, 21, 0, 0, 0)));

            // Only the date part of the argument counts, so an afternoon time selects the whole
            // day.
            IList<OrderInfo> day = bll.GetOrdersByOrderDate(new DateTime(2026, 11, 20, 15, 0, 0));
            Assert.Equal(2, day.Count);
            Assert.All(day, o => Assert.Equal(new DateTime(2026, 11, 20), o.OrderTime.Date));
            // Each returned order comes with both its lines loaded.
            Assert.All(day, o => Assert.Equal(2, o.Items.Count));
            // Newest first.
            Assert.Equal(new DateTime(2026, 11, 21), bll.GetOrderByUserId(7002).First().OrderTime);
        }

        [Fact]
        public void AMissingOrderIsNull()
        {
            Order bll = new Order();
            // Id 0 and an unknown id both give null.
            Assert.Null(bll.GetOrder(0));
            Assert.Null(bll.GetOrder(999999));
            Assert.Empty(bll.GetOrderByUserId(999999));
        }

        [Fact]
        public void SqlTheDatabaseRejectsReachesTheCallerAsSqlException()
        {
            Order bll = new Order();
            // A query the database rejects surfaces as SqlException instead of an empty result.
            Assert.Throws<System.Data.SqlClient.SqlException>(() => bll.GetOrdersBySQL("SELECT * FROM NoSuchTable"));
            // A query right after the failure still returns normally.
            Assert.Empty(bll.GetOrderByUserId(999998));
        }
    }
}
