/*
 * Runs one pass through the business layer. It adds a shop type, then a shop serving one school,
 * then an item, reading each record back to get the id the next step needs. It then fills a cart,
 * places an order from it, reloads and prints that order with its lines, and prints the names from
 * a shop search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorriTo.BLL;
using NorriTo.Model;

namespace NorriTo.Example
{
    /// <summary>
    /// Calls the BLL as the web front end would: a shop with an item, a cart, an order, a search.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            const int schoolId = 11, bossId = 9001, userId = 7001;

            ShopType shopTypes = new ShopType();
            shopTypes.AddType(new ShopTypeInfo(0, "快餐", "food"));
            // Each new record is passed with id 0, so the id the next step uses is read back from
            // a listing with Last() instead of being taken from the object that was added.
            int typeId = shopTypes.GetAllTypeByFlag("food").Last().Id;

            Shop shops = new Shop();
            shops.AddShop(new ShopInfo(0, 1, "沙县小吃", "福建风味", "face.jpg", "13800000001", "北门", true, bossId, typeId,
                113.5f, 23.1f, new List<int> { schoolId }, new List<ShopImageInfo>(), "满20减5", ""));
            ShopInfo shop = shops.GetShopByServiceArea(schoolId).Last();

            Item items = new Item();
            items.AddItem(new ItemInfo(0, shop.ShopId, 14m, 12.5m, 1, true, "扬州炒饭", 1, "rice.jpg", "蛋炒饭", null, "food", true));
            ItemInfo item = items.GetItemsByShop(shop.ShopId).Last();

            Cart cart = new Cart();
            cart.Add(item.Id);
            cart.Add(item.Id);

            Order orders = new Order();
            OrderInfo order = new OrderInfo(userId, shop.ShopId, DateTime.Now, "张三", schoolId, "3栋201", cart.Total, 0, 1,
                "13800000000", cart.GetOrderLineItems().ToList());
            orders.Insert(order);

            // The order object given to Insert is not used again; the printed values come from a
            // fresh load by the id that GetOrderByUserId lists first.
            OrderInfo placed = orders.GetOrder(orders.GetOrderByUserId(userId).First().OrderId);
            Console.WriteLine("Order {0} ({1}) for {2}, total {3}", placed.OrderId, placed.LongCode, placed.ReceiverName, placed.TotalPrice);
            foreach (LineItemInfo line in placed.Items)
                Console.WriteLine("  {0}. {1} x{2} at {3}", line.LineNum, line.Name, line.Quantity, line.UnitPrice);

            Console.WriteLine("Shops found for \"小吃\": " + string.Join(", ", shops.GetShopsBySearch(1, "小吃").Select(s => s.Name)));
        }
    }
}
