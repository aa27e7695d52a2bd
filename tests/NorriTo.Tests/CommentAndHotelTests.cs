/*
 * Drives the business Comment and Hotel classes against the shared database. Comments are inserted
 * for an item and for shops, then listed, averaged and voted on. A hotel with an image list is
 * added, read several ways, changed and disabled. A second hotel for the same owner then confirms
 * that each hotel keeps its own images.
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
    public class CommentAndHotelTests
    {
        [Fact]
        public void InsertListAverageAndVoteOnComments()
        {
            Comment bll = new Comment();
            DateTime t = new DateTime(2026, 12, 2, 12, 0, 0);
            Assert.Equal(1, bll.InsertComment(new CommentInfo(0, 801, "张三", 4f, "好吃", t, true, 30, "item", 0, 0)));
            bll.InsertComment(new CommentInfo(0, 801, "李四", 2f, "一般", t.AddHours(1), true, 50, "item", 0, 0));
            // This third comment on 801 has its flag false, unlike the other two.
            bll.InsertComment(new CommentInfo(0, 801, "王五", 5f, "隐藏", t, false, 10, "item", 0, 0));
            bll.InsertComment(new CommentInfo(0, 901, "赵六", 5f, "送得快", t, true, 20, "shop", 0, 0));
            bll.InsertComment(new CommentInfo(0, 901, "钱七", 4f, "还行", t, true, 40, "shop", 0, 0));

            // Only the two flagged-true comments come back, the newer one first; the second
            // comment is an hour later.
            IList<CommentInfo> comments = bll.GetCommentsByType(801, "item");
            Assert.Equal(new[] { "李四", "张三" }, comments.Select(c => c.Username));
            // The average covers only the listed comments, (4 + 2) / 2 = 3, so the flag-false 5 is
            // left out.
            Assert.Equal(3f, bll.GetAvgScore(801, "item"));
            // A target with no comments averages 0 instead of failing.
            Assert.Equal(0f, bll.GetAvgScore(802, "item"));
            // Ship time averages the eighth argument of the shop's comments: (20 + 40) / 2 = 30.
            Assert.Equal(30f, bll.GetShopShipTime(901));
            // Whole ship times of 1 and 2 average 1.5.
            bll.InsertComment(new CommentInfo(0, 902, "孙八", 5f, "很快", t, true, 1, "shop", 0, 0));
            bll.InsertComment(new CommentInfo(0, 902, "周九", 4f, "不慢", t, true, 2, "shop", 0, 0));
            // A result of 1.5 rather than 1 shows the average is not taken in whole numbers.
            Assert.Equal(1.5f, bll.GetShopShipTime(902));

            // comments[0] is the newest listed comment.
            int id = comments[0].Id;
            Assert.Equal(1, bll.UpComment(id));
            bll.UpComment(id);
            // After two up votes and one down vote, each returning 1, the reread comment shows
            // Good 2 and Bad 1.
            Assert.Equal(1, bll.DownComment(id));
            CommentInfo voted = bll.GetCommentsByType(801, "item").Single(c => c.Id == id);
            Assert.Equal(2, voted.Good);
            Assert.Equal(1, voted.Bad);
            // Voting on an id with no row returns 0.
            Assert.Equal(0, bll.UpComment(999999));
        }

        [Fact]
        public void AddChangeAndDisableAHotelWithImages()
        {
            Hotel bll = new Hotel();
            Assert.Equal(1, bll.AddHotel(new HotelInfo(0, 1001, "如家", "经济型", "face.jpg", "020-1", "五山路", true, 9101, 113.3f, 23.1f,
                new List<string> { "h1.jpg", "h2.jpg" })));

            // The hotel is read by owner 9101. Images come back in no fixed order, so they are
            // sorted before comparing.
            HotelInfo hotel = bll.GetHotelByBossId(9101);
            Assert.Equal(new[] { "h1.jpg", "h2.jpg" }, hotel.Images.OrderBy(i => i));
            Assert.Equal("如家", bll.GetHotel(hotel.HotelId).HotelName);
            Assert.Equal(hotel.HotelId, bll.GetHotelByAreaId(1001).Single().HotelId);
            Assert.Contains(bll.GetAllHotels(), h => h.HotelId == hotel.HotelId);

            hotel.HotelName = "如家快捷";
            // Replacing the image list on change drops h1 and h2, leaving only h3.
            hotel.Images = new List<string> { "h3.jpg" };
            Assert.Equal(1, bll.ChangeHotelInfo(hotel));
            HotelInfo changed = bll.GetHotel(hotel.HotelId);
            Assert.Equal("如家快捷", changed.HotelName);
            Assert.Equal(new[] { "h3.jpg" }, changed.Images);

            // DisableHotel with true turns Enable off.
            Assert.Equal(1, bll.DisableHotel(hotel.HotelId, true));
            Assert.False(bll.GetHotel(hotel.HotelId).Enable);
            Assert.Null(bll.GetHotel(999999));
            // A second hotel of the same owner gets its own images.
            Assert.Equal(1, bll.AddHotel(new HotelInfo(0, 1002, "汉庭", "经济型", "face.jpg", "020-2", "五山路", true, 9101, 113.3f, 23.1f,
                new List<string> { "h4.jpg" })));
            // The new hotel has only its own image, and the first hotel still has h3, so images
            // stay tied to each hotel and not to its owner.
            Assert.Equal(new[] { "h4.jpg" }, bll.GetHotelByAreaId(1002).Single().Images);
            Assert.Equal(new[] { "h3.jpg" }, bll.GetHotel(hotel.HotelId).Images);
            // Changing a hotel whose id has no row returns 0.
            Assert.Equal(0, bll.ChangeHotelInfo(new HotelInfo(999999, 1, "无", "", "", "", "", true, 1, 0f, 0f, new List<string>())));
        }
    }
}
