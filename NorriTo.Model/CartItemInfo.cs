/*
 * Models one cart line: an item's id, name, list price, unit cost, shop id and a quantity.
 * Subtotal is computed on each read from quantity and unit cost. Id, name and shop id can only be
 * set through the constructor, while quantity and both prices stay writable.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class CartItemInfo
    {
        private int itemId;
        private string name;
        private decimal listPrice;
        private decimal unitCost;
        private int shopId;
        /// <summary>
        /// Starts at 1, so an instance from the parameterless constructor counts as one unit; the
        /// other constructor overwrites it with qty.
        /// </summary>
        private int quantity = 1;

        public CartItemInfo()
        {
        }

        public CartItemInfo(int itemId, string name, decimal listPrice, decimal unitCost, int shopId, int qty)
        {
            this.itemId = itemId;
            this.name = name;
            this.quantity = qty;
            this.listPrice = listPrice;
            this.unitCost = unitCost;
            this.shopId = shopId;
        }

        public int Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }

        /// <summary>
        /// Computed on every read from unitCost, not listPrice, e.g. quantity 3 and unitCost 2.50
        /// give 7.50. Nothing stops a zero or negative quantity, which yields 0 or a negative
        /// subtotal.
        /// </summary>
        public decimal Subtotal
        {
            get
            {
                return quantity * unitCost;
            }
        }

        /// <summary>
        /// ItemId, Name and ShopId have no setters, so they keep the constructor's values for the
        /// object's lifetime.
        /// </summary>
        public int ItemId
        {
            get { return itemId; }
        }

        public string Name
        {
            get { return name; }
        }

        public int ShopId
        {
            get { return shopId; }
        }

        public decimal ListPrice
        {
            get { return listPrice; }
            set { listPrice = value; }
        }

        public decimal UnitCost
        {
            get { return unitCost; }
            set { unitCost = value; }
        }
    }
}
