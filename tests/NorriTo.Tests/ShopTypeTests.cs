/*
 * Exercises the shop type business layer end to end: adds two types, finds one by listing, id and
 * flag, renames it, then deletes it and checks that it is gone.
 */
using System.Linq;
using NorriTo.BLL;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other.
    /// </summary>
    [Collection("Database")]
    public class ShopTypeTests
    {
        [Fact]
        public void AddChangeReadAndDeleteShopTypes()
        {
            ShopType bll = new ShopType();
            Assert.Equal(1, bll.AddType(new ShopTypeInfo(0, "快餐", "food")));
            Assert.Equal(1, bll.AddType(new ShopTypeInfo(0, "Hotel", "stay")));

            // Single throws on leftover rows named 快餐 from earlier runs.
            ShopTypeInfo added = bll.GetAllType().Single(t => t.TypeName == "快餐");
            Assert.Equal("food", added.FlagName);
            Assert.Equal("快餐", bll.GetShopType(added.Id).TypeName);
            Assert.Contains(bll.GetAllTypeByFlag("food"), t => t.Id == added.Id);
            Assert.DoesNotContain(bll.GetAllTypeByFlag("food"), t => t.TypeName == "Hotel");

            // A flag name with characters outside the database code page is kept whole.
            Assert.Equal(1, bll.ChangeType(new ShopTypeInfo(added.Id, "小吃", "小吃 한식")));
            Assert.Equal("小吃 한식", bll.GetShopType(added.Id).FlagName);

            Assert.Equal(1, bll.DeleteType(added.Id));
            Assert.Null(bll.GetShopType(added.Id));
            // A repeated delete must report 0.
            Assert.Equal(0, bll.DeleteType(added.Id));
        }
    }
}
