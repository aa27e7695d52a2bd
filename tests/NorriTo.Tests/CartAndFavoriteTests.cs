/*
 * Checks the in-memory Cart and Favorite collections and the left-padding helper
 * BLLUtility.Format. CartAndFavoriteTests needs no database, because it builds CartItemInfo and
 * FavoriteInfo objects directly. CartAndFavoriteByIdTests joins the Database collection: adding by
 * id reads the item row, created with the shared ItemTests.NewItem builder, and fills in name,
 * price and shop from it.
 */
using System;
using System.Linq;
using NorriTo.BLL;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    public class CartAndFavoriteTests
    {
        [Fact]
        public void FormatPadsOnTheLeftAsTheOrderLongCodeNeeds()
        {
            // Pads on the left to a total width of 4: "12" becomes "0012".
            Assert.Equal("0012", BLLUtility.Format("12", 4, "0"));
            // Without a pad character the default is "0", so "345" fills to eight characters.
            Assert.Equal("00000345", BLLUtility.Format("345", 8));
            // A value already longer than the width comes back unchanged, not truncated.
            Assert.Equal("123456", BLLUtility.Format("123456", 4));
        }

        [Fact]
        public void CartHoldsItemObjects()
        {
            Cart cart = new Cart();
            Assert.True(cart.Add(new CartItemInfo(1, "炒饭", 14m, 12.5m, 3, 2)));
            Assert.True(cart.Add(new CartItemInfo(2, "奶茶", 10m, 8m, 3, 1)));
            // The same item again raises its quantity by one.
            cart.Add(new CartItemInfo(1, "炒饭", 14m, 12.5m, 3, 5));
            // The quantity was 2 and the repeat added one, giving 3; the 5 carried by the repeated
            // object is ignored.
            Assert.Equal(3, cart.GetQuantity(1));
            // Count is the number of distinct items, not units.
            Assert.Equal(2, cart.Count);
            // Total uses the second price: 3 × 12.5 + 1 × 8 = 45.5.
            Assert.Equal(45.5m, cart.Total);

            // Line numbers start at 1 in cart order, and each line carries item id, quantity and
            // unit price.
            Assert.Equal(new[] { "1:1:3:12.5", "2:2:1:8" },
                cart.GetOrderLineItems().Select(l => l.LineNum + ":" + l.ItemId + ":" + l.Quantity + ":" + l.UnitPrice));
            LineItemInfo only = cart.GetOrderLineItems(new[] { 2 }).Single();
            Assert.Equal(1, only.LineNum);
            Assert.Equal("奶茶", only.Name);
            // An id that is not in the cart gets no line.
            Assert.Equal(new[] { "1:2" }, cart.GetOrderLineItems(new[] { 9, 2 }).Select(l => l.LineNum + ":" + l.ItemId));

            // SetQuantity overwrites the quantity rather than adding to it.
            cart.SetQuantity(2, 4);
            Assert.Equal(4, cart.GetQuantity(2));
            cart.Remove(2);
            Assert.Equal(1, cart.Count);
            // Clear empties the cart, so the total drops to zero.
            cart.Clear();
            Assert.Equal(0m, cart.Total);
        }

        [Fact]
        public void ReduceStopsAtOneAndRefusesAnAbsentItem()
        {
            Cart cart = new Cart();
            cart.Add(new CartItemInfo(1, "炒饭", 14m, 12.5m, 3, 2));
            // Reducing from 2 succeeds and leaves 1.
            Assert.True(cart.Reduce(1));
            Assert.Equal(1, cart.GetQuantity(1));
            // At 1 the reduce is refused, and the item stays in the cart instead of being removed.
            Assert.False(cart.Reduce(1));
            Assert.Equal(1, cart.GetQuantity(1));
            // An item that is not in the cart also returns false.
            Assert.False(cart.Reduce(9));
        }

        [Fact]
        public void FavoriteHoldsItemObjectsOnce()
        {
            Favorite favorite = new Favorite();
            Assert.True(favorite.Add(new FavoriteInfo(1, "炒饭", false, DateTime.Now)));
            // A second add of the same id returns false, and Count stays at 1.
            Assert.False(favorite.Add(new FavoriteInfo(1, "炒饭", false, DateTime.Now)));
            Assert.True(favorite.Has(1));
            Assert.Equal(1, favorite.Count);
            favorite.Remove(1);
            Assert.False(favorite.Has(1));
            Assert.Equal(0, favorite.Count);
        }
    }

    [Collection("Database")]
    public class CartAndFavoriteByIdTests
    {
        [Fact]
        public void CartAndFavoriteAddAnItemReadFromTheDatabase()
        {
            Item items = new Item();
            // NewItem gives this item a unit price of 16 and a list price of 18.
            items.AddItem(ItemTests.NewItem(604, "鸡腿饭", 16m, 34, "food"));
            int itemId = items.GetItemsByShop(604).Single().Id;

            Cart cart = new Cart();
            // Adding by id with a quantity of 2 and then a plain Add, which adds one, gives 3.
            Assert.True(cart.Add(itemId, 2));
            Assert.True(cart.Add(itemId));
            Assert.Equal(3, cart.GetQuantity(itemId));
            // The total takes the unit price from the database row: 3 × 16 = 48.
            Assert.Equal(48m, cart.Total);
            Assert.Equal("鸡腿饭", cart.CartItems.Single().Name);
            Assert.Equal(604, cart.CartItems.Single().ShopId);

            Favorite favorite = new Favorite();
            Assert.True(favorite.Add(itemId));
            Assert.False(favorite.Add(itemId));
            Assert.Equal("鸡腿饭", favorite.FavoriteItems.Single().Name);
        }

        [Fact]
        public void ZeroAndUnknownItemIdsAreRefused()
        {
            Cart cart = new Cart();
            // Id 0 and an id with no row are both refused, and nothing is added.
            Assert.False(cart.Add(0));
            Assert.False(cart.Add(999999));
            Assert.Equal(0, cart.Count);

            Favorite favorite = new Favorite();
            Assert.False(favorite.Add(0));
            Assert.False(favorite.Add(999999));
            Assert.Equal(0, favorite.Count);
        }
    }
}
