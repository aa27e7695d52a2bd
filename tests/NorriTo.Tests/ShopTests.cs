/*
 * Checks the business Shop class against the shared database. A shop is added with its served
 * schools and images, read by id and by owner, changed, then disabled and enabled again. Shops are
 * listed by area, type, school and keywords, and invalid ids and empty input are checked as well.
 * NewShop gives every shop two images and the given school list, and each test uses its own area
 * and owner ids.
 */
using System.Collections.Generic;
using System.Linq;
using NorriTo.BLL;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    [Collection("Database")]
    public class ShopTests
    {
        private static ShopInfo NewShop(int areaId, string name, string phone, int bossId, int typeId, IList<int> schools)
        {
            // The images carry shop id 0, yet the reads below find them under the new shop.
            return new ShopInfo(0, areaId, name, "福建风味", "face.jpg", phone, "北门", true, bossId, typeId, 113.5f, 23.25f,
                schools, new List<ShopImageInfo> { new ShopImageInfo(0, "a.jpg", "门面"), new ShopImageInfo(0, "b.jpg", "店内") },
                "满20减5", "http://coupon/1");
        }

        [Fact]
        public void AddReadChangeAndDisableAShop()
        {
            Shop bll = new Shop();
            Assert.Equal(1, bll.AddShop(NewShop(501, "沙县小吃", "13800000001", 9001, 7, new List<int> { 11, 12 })));

            // The owner id 9001 is used to learn the generated shop id.
            int shopId = bll.GetShopByBossId(9001).ShopId;
            ShopInfo shop = bll.GetShop(shopId);
            Assert.Equal("沙县小吃", shop.Name);
            Assert.Equal(501, shop.AreaId);
            // 23.25 is exactly representable as a float, so it compares equal after the round
            // trip.
            Assert.Equal(23.25f, shop.Latitude);
            Assert.True(shop.Enable);
            // Schools and images come back in no fixed order, so they are sorted.
            Assert.Equal(new[] { 11, 12 }, shop.Schools.OrderBy(s => s));
            Assert.Equal(new[] { "a.jpg:门面", "b.jpg:店内" }, shop.Images.Select(i => i.Image + ":" + i.Descn).OrderBy(s => s));

            shop.Name = "沙县";
            shop.Schools = new List<int> { 13 };
            shop.Images = new List<ShopImageInfo> { new ShopImageInfo(shopId, "c.jpg", "新") };
            // ChangeShop replaces schools and images wholesale: 11 and 12 give way to 13, and the
            // two images to one.
            Assert.Equal(1, bll.ChangeShop(shop));
            ShopInfo changed = bll.GetShop(shopId);
            Assert.Equal("沙县", changed.Name);
            Assert.Equal(new[] { 13 }, changed.Schools);
            Assert.Equal("c.jpg", changed.Images.Single().Image);

            // DisabledShop with true turns Enable off and false turns it back on, and each call
            // returns 1.
            Assert.Equal(1, bll.DisabledShop(shopId, true));
            Assert.False(bll.GetShop(shopId).Enable);
            Assert.Equal(1, bll.DisabledShop(shopId, false));
            Assert.True(bll.GetShop(shopId).Enable);

            // A new shop with the name and phone of an existing one gets its own schools.
            Assert.Equal(1, bll.AddShop(NewShop(503, "沙县", "13800000001", 9004, 7, new List<int> { 31 })));
            // The new shop has only school 31 and the first still has 13, so schools follow the
            // shop id, not the name or phone.
            Assert.Equal(new[] { 31 }, bll.GetShopByBossId(9004).Schools);
            Assert.Equal(new[] { 13 }, bll.GetShop(shopId).Schools);
        }

        [Fact]
        public void ListShopsByAreaTypeSchoolAndKeywords()
        {
            Shop bll = new Shop();
            bll.AddShop(NewShop(502, "兰州拉面", "13800000002", 9002, 8, new List<int> { 21 }));
            bll.AddShop(NewShop(502, "重庆小面", "13800000003", 9003, 9, new List<int> { 21, 22 }));

            // Area 502 holds only the two shops added here.
            Assert.Equal(2, bll.GetShopsByArea(502).Count);
            Assert.Equal("兰州拉面", bll.GetShopsByAreaAndType(502, 8).Single().Name);
            Assert.Equal("重庆小面", bll.GetShopByAreaAndType(502, 9).Single().Name);
            // School 21 is served by both shops, and school 22 only by the second.
            Assert.Equal(2, bll.GetShopByServiceArea(21).Count);
            Assert.Equal("重庆小面", bll.GetShopByServiceArea(22).Single().Name);
            Assert.Equal("兰州拉面", bll.GetShopByType(8).Single().Name);
            Assert.Equal("重庆小面", bll.GetShopByServiceAreaAndType(21, 9).Single().Name);
            Assert.Empty(bll.GetShopByServiceAreaAndType(22, 8));

            // The same number of keywords reuses the cached parameters on the second search.
            Assert.Equal(2, bll.GetShopsBySearch(502, "拉面 小面").Count);
            // Only the first keyword matches a name, which is enough.
            Assert.Equal("重庆小面", bll.GetShopsBySearch(502, "重庆 火锅").Single().Name);
            // A trailing space must not add an empty keyword, which would match every shop.
            Assert.Empty(bll.GetShopsBySearch(502, "火锅 "));
            // Area 501 has no matching shop, so the area limits the search.
            Assert.Empty(bll.GetShopsBySearch(501, "拉面"));
        }

        [Fact]
        public void InvalidIdsAndEmptyInputAreAnsweredWithoutAQuery()
        {
            Shop bll = new Shop();
            // GetShop(0) returns an empty ShopInfo with id 0 rather than null, while
            // GetShopByBossId(-5) returns null.
            Assert.Equal(0, bll.GetShop(0).ShopId);
            Assert.Empty(bll.GetShopsByArea(0));
            Assert.Empty(bll.GetShopsByAreaAndType(502, 0));
            // Whitespace-only input yields no keywords and an empty result.
            Assert.Empty(bll.GetShopsBySearch(502, "   "));
            // -1 answers refused input: a null shop here, and shop id 0 on the next line.
            Assert.Equal(-1, bll.AddShop(null));
            Assert.Equal(-1, bll.DisabledShop(0, true));
            Assert.Null(bll.GetShopByBossId(-5));
        }
    }
}
