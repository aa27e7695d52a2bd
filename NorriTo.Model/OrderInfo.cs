/*
 * Defines the order status values and the order record itself. The record holds the user, shop,
 * time, receiver, an integer and a string address part, total price, an optional authorization
 * number, an integer status, phone, print and long codes, and a list of line items. Phone, the two
 * codes and the items list start non-null by default. Four constructors differ in whether they
 * take an order id and line items.
 */
using System;
using System.Collections.Generic;

namespace NorriTo.Model
{
    /// <summary>
    /// Numbered from 1 to 5, so 0 (the default int) is not a member.
    /// </summary>
    [Serializable]
    public enum EnumOrderStatus
    {
        /// <summary>
        /// NORMAL
        /// </summary>
        NORMAL = 1,
        /// <summary>
        /// PRINTED
        /// </summary>
        PRINTED = 2,
        /// <summary>
        /// DELETE
        /// </summary>
        DELETE = 3,
        /// <summary>
        /// DEADLINE
        /// </summary>
        DEADLINE = 4,
        /// <summary>
        /// READYPRINT
        /// </summary>
        READYPRINT = 5,
    }
    /// <summary>
    /// Status is held as a plain int, not as EnumOrderStatus, so comparisons need a cast, e.g.
    /// (int)EnumOrderStatus.PRINTED equals 2.
    /// </summary>
    [Serializable]
    public class OrderInfo
    {
        private int orderid;
        private int userid;
        private int shopid;
        private DateTime ordertime;
        private string receivername;
        /// <summary>
        /// shipaddr1 is an int and shipaddr2 a string; the two are stored independently.
        /// </summary>
        private int shipaddr1;
        private string shipaddr2;
        private decimal totalprice;
        /// <summary>
        /// Nullable: the parameterless constructor leaves it null. Every other constructor takes a
        /// plain int, so instances built through them always carry a value.
        /// </summary>
        private Nullable<int> authorizationnumber;
        private int status;

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string phone = "";
        /// <summary>
        /// Starts as an empty list. The constructors that take items replace it with the passed
        /// list by reference, and passing null leaves Items null.
        /// </summary>
        private List<LineItemInfo> items = new List<LineItemInfo>();
        /// <summary>
        /// longCode and printCode both start as empty strings.
        /// </summary>
        private string longCode = "";
        public string PrintCode
        {
            get { return printCode; }
            set { printCode = value; }
        }
        private string printCode = "";
        public string LongCode
        {
            get { return longCode; }
            set { longCode = value; }
        }
        public int OrderId
        {
            get { return orderid; }
            set { orderid = value; }
        }
        public int UserId
        {
            get { return userid; }
            set { userid = value; }
        }
        public int ShopId
        {
            get { return shopid; }
            set { shopid = value; }
        }
        public DateTime OrderTime
        {
            get { return ordertime; }
            set { ordertime = value; }
        }
        public string ReceiverName
        {
            get { return receivername; }
            set { receivername = value; }
        }
        public int ShipAddr1
        {
            get { return shipaddr1; }
            set { shipaddr1 = value; }
        }
        public string ShipAddr2
        {
            get { return shipaddr2; }
            set { shipaddr2 = value; }
        }
        public decimal TotalPrice
        {
            get { return totalprice; }
            set { totalprice = value; }
        }
        public int? AuthorizationNumber
        {
            get { return authorizationnumber; }
            set { authorizationnumber = value; }
        }
        public int Status
        {
            get{ return status; }
            set{ }
        }

        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }
        public List<LineItemInfo> Items
        {
            get { return items; }
            set { items = value; }
        }

        public OrderInfo()
        {
        }

        /// <summary>
        /// Leaves orderid at 0 and keeps the default empty items list.
        /// </summary>
        public OrderInfo(int userId, int shopId, DateTime orderTime, string receiverName, int shipAddr1, string shipAddr2,
            decimal totalPrice, int authorizationNumber, int status,string phone)
        {
            this.userid = userId;
            this.shopid = shopId;
            this.ordertime = orderTime;
            this.receivername = receiverName;
            this.shipaddr1 = shipAddr1;
            this.shipaddr2 = shipAddr2;
            this.totalprice = totalPrice;
            this.authorizationnumber = authorizationNumber;
            this.status = status;
            this.phone = phone;
        }

        /// <summary>
        /// Like the previous constructor but stores the given items list instead of the default
        /// one.
        /// </summary>
        public OrderInfo(int userId, int shopId, DateTime orderTime, string receiverName, int shipAddr1, string shipAddr2,
            decimal totalPrice, int authorizationNumber, int status,string phone, List<LineItemInfo> items)
        {
            this.userid = userId;
            this.shopid = shopId;
            this.ordertime = orderTime;
            this.receivername = receiverName;
            this.shipaddr1 = shipAddr1;
            this.shipaddr2 = shipAddr2;
            this.totalprice = totalPrice;
            this.authorizationnumber = authorizationNumber;
            this.status = status;
            this.phone = phone;
            this.items = items;
        }

        /// <summary>
        /// Sets orderid and keeps the default empty items list.
        /// </summary>
        public OrderInfo(int orderId, int userId, int shopId, DateTime orderTime, string receiverName, int shipAddr1, string shipAddr2,
            decimal totalPrice, int authorizationNumber, int status,string phone)
        {
            this.orderid = orderId;
            this.userid = userId;
            this.shopid = shopId;
            this.ordertime = orderTime;
            this.receivername = receiverName;
            this.shipaddr1 = shipAddr1;
            this.shipaddr2 = shipAddr2;
            this.totalprice = totalPrice;
            this.authorizationnumber = authorizationNumber;
            this.status = status;
            this.phone = phone;
        }

        /// <summary>
        /// Here items comes before phone, the reverse of the eleven-argument constructor without an
        /// order id; callers must follow this order.
        /// </summary>
        public OrderInfo(int orderId, int userId, int shopId, DateTime orderTime, string receiverName, int shipAddr1, string shipAddr2,
            decimal totalPrice, int authorizationNumber, int status, List<LineItemInfo> items,string phone)
        {
            this.orderid = orderId;
            this.userid = userId;
            this.shopid = shopId;
            this.ordertime = orderTime;
            this.receivername = receiverName;
            this.shipaddr1 = shipAddr1;
            this.shipaddr2 = shipAddr2;
            this.totalprice = totalPrice;
            this.authorizationnumber = authorizationNumber;
            this.status = status;
            this.items = items;
            this.phone = phone;
        }
    }
}
