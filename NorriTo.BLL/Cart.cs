/*
 * Holds a shopping cart in memory as a dictionary from item id to one CartItemInfo per id, so
 * adding an id that is already present raises its quantity instead of making a second entry. New
 * ids are looked up through Item.GetItem, and the name and prices are taken from that ItemInfo at
 * the moment of adding. Total and the two GetOrderLineItems methods read the same entries, turning
 * them into a price sum or numbered LineItemInfo rows. The class is marked serializable, so the
 * dictionary and its entries are serialized with it.
 */
using System;
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.BLL
{
    [Serializable]
    public class Cart
    {
        private IDictionary<int, CartItemInfo> cartItems = new Dictionary<int, CartItemInfo>();
        /// <summary>
        /// 获取总价格
        /// </summary>
        public decimal Total
        {
            get
            {
                // Sums UnitCost times Quantity over every entry: 3.50 × 2 plus 1.00 × 3 gives
                // 10.00, and an empty cart gives 0.
                decimal tmpTotal = 0;
                foreach (var item in cartItems.Values)
                    tmpTotal += item.UnitCost * item.Quantity;

                return tmpTotal;
            }
        }
        /// <summary>
        /// 设置指定图商的数量
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="qty"></param>
        public void SetQuantity(int itemId, int qty)
        {
            // The indexer throws KeyNotFoundException for an id not in the cart, and qty is stored
            // as given, with no check for zero or negative values.
            cartItems[itemId].Quantity = qty;
        }

        /// <summary>
        /// 总数
        /// </summary>
        public int Count
        {
            get
            {
                return cartItems.Count;
            }
        }
        /// <summary>
        /// 添加一个产品到购物车中
        /// </summary>
        /// <param name="itemId">
        /// <param name="quantity">数量
        /// <returns></returns>
        public bool Add(int itemId, int quantity = 1)
        {
            CartItemInfo itemInfo;
            bool flag = cartItems.TryGetValue(itemId, out itemInfo);
            // 是否存在
            if (flag == false)
            {
                // 没有该产品，我们需要想办法找到该产品
                Item item = new Item();
                // GetItem returns null for ids of 0 or less, so those ids return false here
                // without reaching the data layer.
                ItemInfo info = item.GetItem(itemId);
                // 是否有该图书
                flag = (info != null);
                if (flag == true)
                {
                    // Name, ListPrice, UnitPrice and ShopId are read from the item now; the cart
                    // never looks the item up again for this id.
                    CartItemInfo cartItemInfo = new CartItemInfo(itemId,info.Name, info.ListPrice, info.UnitPrice, info.ShopId,quantity);
                    cartItems.Add(itemId, cartItemInfo);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // An id already in the cart skips the lookup and only adds quantity, so 2 in the
                // cart plus Add(id, 3) gives 5.
                itemInfo.Quantity += quantity;

            }
            return true;
        }
        /// <summary>
        /// 添加一个产品
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Add(CartItemInfo item)
        {
            CartItemInfo itemInfo;
            // Unlike Add(int, int), no lookup is made, and the object passed in becomes the entry
            // when the id is new.
            if (cartItems.TryGetValue(item.ItemId, out itemInfo) == false)
                cartItems.Add(item.ItemId, item);
            else
            {
                // For an existing id the count rises by exactly one, whatever Quantity the
                // argument carries; true is returned either way.
                itemInfo.Quantity += 1;
            }
            return true;
        }
        /// <summary>
        /// 移除一个图书，但数量不是只有1个时
        /// </summary>
        /// <param name="itemId">产品Id</param>
        /// <returns></returns>
        public bool Reduce(int itemId)
        {
            CartItemInfo itemInfo;
            bool flag = cartItems.TryGetValue(itemId, out itemInfo);
            // 不存在，错误
            if (flag == false)
            {
                return false;
            }
            // 判断该产品个数
            flag = (itemInfo.Quantity > 1);
            // Only a quantity above 1 is lowered; at 1 the entry stays and false is returned, so
            // Remove is needed to drop the last unit.
            if (flag == true)
            {
                // 渐少1个
                itemInfo.Quantity -= 1;
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 移除一个全部
        /// </summary>
        /// <param name="itemId">产品Id</param>
        public void Remove(int itemId)
        {
            cartItems.Remove(itemId);
        }
        /// <summary>
        /// 获取图书
        /// </summary>
        public ICollection<CartItemInfo> CartItems
        {
            get
            {
                // Returns the dictionary's live value collection, so later Add, Remove or Clear
                // calls show through it.
                return cartItems.Values;
            }
        }

        /// <summary>
        /// 获取指定订单的数量
        /// </summary>
        /// <param name="itemId">产品Id</param>
        /// <returns></returns>
        public int GetQuantity(int itemId)
        {
            // Throws KeyNotFoundException when the id is not in the cart.
            return cartItems[itemId].Quantity;
        }

        /// <summary>
        /// 获取指定订单
        /// </summary>
        /// <returns></returns>
        public IList<LineItemInfo> GetOrderLineItems()
        {
            IList<LineItemInfo> tempItems = new List<LineItemInfo>();
            int i = 0;

            foreach (var item in cartItems.Values)
            {
                tempItems.Add(new LineItemInfo
                    (
                        Int32.MinValue,  //  设定OrderId
                        ++i,             //  设定OrderLineNum
                        item.ItemId,    //  设定ItemId
                        item.Name, //  设定Name
                        item.Quantity,   //  设定Quantity
                        item.UnitCost    //  设定UnitCost
                    ));
            }

            return tempItems;
        }

        /// <summary>
        /// Builds lines only for the given ids that are in the cart, numbered from 1 in the order the ids are listed.
        /// </summary>
        public IList<LineItemInfo> GetOrderLineItems(int[] itemId)
        {
            CartItemInfo itemInfo;
            IList<LineItemInfo> tempItems = new List<LineItemInfo>();
            int i = 0;

            // An id listed twice yields two lines, each with the cart's full quantity.
            foreach (var id in itemId)
            {
                // 获取指定的图书；不在购物车中的Id跳过
                if (cartItems.TryGetValue(id, out itemInfo) == false)
                    continue;

                // 添加记录
                tempItems.Add(new LineItemInfo
                    (
                        Int32.MinValue,  //  设定OrderId
                        ++i,             //  设定OrderLineNum
                        itemInfo.ItemId,//  设定ItemId
                        itemInfo.Name,  //  设定商品名称
                        itemInfo.Quantity,  //  设定Quantity
                        itemInfo.UnitCost   //  设定UnitCost
                    ));
            }

            return tempItems;
        }

        public void Clear()
        {
            cartItems.Clear();
        }
    }
}
