/*
 * Checks the business Item class against the shared database. Items are added, read, listed by
 * shop, type and option filters, and changed together with their images. Ids that match nothing
 * are checked as well. NewItem is shared with CartAndFavoriteByIdTests, and it builds every item
 * the same way apart from shop, name, price, type and shop type.
 */
using System.Collections.Generic;
using System.Linq;
using NorriTo.BLL;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    [Collection("Database")]
    public class ItemTests
    {
        internal static ItemInfo NewItem(int shopId, string name, decimal price, int typeId, string shopType)
        {
            // The id is 0, the status is true, and the list price is always the unit price plus 2,
            // so 12.50 becomes 14.50.
            return new ItemInfo(0, shopId, price + 2, price, 1, true, name, typeId, "item.jpg", "描述", null, shopType, false);
        }

        [Fact]
        public void AddReadAndListItems()
        {
            Item bll = new Item();
            Assert.Equal(1, bll.AddItem(NewItem(601, "扬州炒饭", 12.50m, 31, "food")));
            Assert.Equal(1, bll.AddItem(NewItem(601, "奶茶", 8m, 32, "drink")));

            IList<ItemInfo> items = bll.GetItemsByShop(601);
            Assert.Equal(2, items.Count);
            ItemInfo rice = bll.GetItem(items.Single(i => i.Name == "扬州炒饭").Id);
            Assert.Equal(12.50m, rice.UnitPrice);
            Assert.Equal(14.50m, rice.ListPrice);
            Assert.Equal("food", rice.ShopType);
            Assert.Equal("描述", rice.Descn);
            Assert.True(rice.Status);

            Assert.Contains(bll.GetItemsByType(31), i => i.Id == rice.Id);
            Assert.Equal("奶茶", bll.GetItemsByShopIdAndTypeId(601, 32).Single().Name);
            // Type 0 sets no type filter, so shop 601 and shop type food alone pick the fried
            // rice.
            Assert.Equal(rice.Id, bll.GetItemsByOptions(601, 0, "food").Single().Id);
            // Shop 0 likewise sets no shop filter, so type 32 and shop type drink find the tea.
            Assert.Equal("奶茶", bll.GetItemsByOptions(0, 32, "drink").Single().Name);
            // All given filters must match; type 31 is food, so asking for drink gives nothing.
            Assert.Empty(bll.GetItemsByOptions(601, 31, "drink"));
        }

        [Fact]
        public void ChangeItemReplacesItsImagesOnlyWhenNewOnesAreGiven()
        {
            Item bll = new Item();
            bll.AddItem(NewItem(602, "牛肉面", 15m, 33, "food"));
            ItemInfo item = bll.GetItemsByShop(602).Single();

            item.UnitPrice = 13m;
            // Both images carry 9 in their second argument.
            item.ImageList = new List<ItemImageInfo> { new ItemImageInfo(item.Id, 9, "x.jpg", "正面"), new ItemImageInfo(item.Id, 9, "y.jpg", "侧面") };
            Assert.Equal(1, bll.ChangeItem(item));
            ItemInfo changed = bll.GetItem(item.Id);
            Assert.Equal(13m, changed.UnitPrice);
            // RowNum is stored as 1 and 2 in list order, not as the 9 passed in. The strings are
            // sorted because read order is not fixed.
            Assert.Equal(new[] { "1:x.jpg", "2:y.jpg" }, changed.ImageList.Select(i => i.RowNum + ":" + i.ImageUrl).OrderBy(s => s));

            // A new picture is stored under the item whatever id it carries.
            item.ImageList = new List<ItemImageInfo> { new ItemImageInfo(0, 1, "z.jpg", "新") };
            bll.ChangeItem(item);
            // The new list replaces x and y rather than adding to them.
            Assert.Equal("z.jpg", bll.GetItem(item.Id).ImageList.Single().ImageUrl);

            // An empty image list leaves the stored images in place, while other fields still
            // change.
            item.ImageList = new List<ItemImageInfo>();
            item.Name = "红烧牛肉面";
            Assert.Equal(1, bll.ChangeItem(item));
            ItemInfo kept = bll.GetItem(item.Id);
            Assert.Equal("红烧牛肉面", kept.Name);
            Assert.Equal("z.jpg", kept.ImageList.Single().ImageUrl);

            // A picture that can't be stored undoes the whole change, and 0 says so.
            item.ImageList = new List<ItemImageInfo> { new ItemImageInfo(item.Id, 1, "w.jpg", null) };
            item.Name = "牛肉拉面";
            Assert.Equal(0, bll.ChangeItem(item));
            // The name from the last successful change is still stored.
            Assert.Equal("红烧牛肉面", bll.GetItem(item.Id).Name);
        }

        [Fact]
        public void UnknownOrNonPositiveIdsFindNothing()
        {
            Item bll = new Item();
            Assert.Null(bll.GetItem(0));
            Assert.Null(bll.GetItem(999999));
            // Shop 0 gives an empty list rather than null.
            Assert.Empty(bll.GetItemsByShop(0));
            ItemInfo ghost = NewItem(603, "无", 1m, 1, "food");
            ghost.Id = 999999;
            // Changing an id with no row returns 0.
            Assert.Equal(0, bll.ChangeItem(ghost));
        }
    }
}
