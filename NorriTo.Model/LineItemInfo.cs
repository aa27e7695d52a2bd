/*
 * Holds one order line: order id, line number, item id, name, quantity and unit price, all
 * settable. One constructor leaves the order id unset so it can be filled in afterwards through
 * OrderId.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class LineItemInfo
    {
        /// <summary>
        /// 0 until set by the six-argument constructor or the OrderId setter.
        /// </summary>
        private int orderid;
        private int linenum;
        private int itemid;
        private string name;
        private int quantity;
        private decimal unitprice;

        public int OrderId
        {
            get { return orderid; }
            set { orderid = value; }
        }
        public int LineNum
        {
            get { return linenum; }
            set { linenum = value; }
        }
        public int ItemId
        {
            get { return itemid; }
            set { itemid = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }
        public decimal UnitPrice
        {
            get { return unitprice; }
            set { unitprice = value; }
        }

        public LineItemInfo()
        {
        }

        /// <summary>
        /// Omits orderid, which stays 0 until OrderId is assigned.
        /// </summary>
        public LineItemInfo(int linenum, int itemid, string name, int quantity, decimal unitprice)
        {
            this.linenum = linenum;
            this.itemid = itemid;
            this.quantity = quantity;
            this.unitprice = unitprice;
            this.name = name;
        }

        /// <summary>
        /// Same as the five-argument constructor but also sets orderid, which comes first.
        /// </summary>
        public LineItemInfo(int orderid,int linenum, int itemid, string name, int quantity, decimal unitprice)
        {
            this.orderid = orderid;
            this.linenum = linenum;
            this.itemid = itemid;
            this.quantity = quantity;
            this.unitprice = unitprice;
            this.name = name;
        }

    }
}
