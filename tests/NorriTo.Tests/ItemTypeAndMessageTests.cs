/*
 * Exercises the ItemType, PhoneMessage and SiteMessage classes by writing records, reading them
 * back and deleting them. The tests belong to the Database xUnit collection, so xUnit runs them
 * one at a time with the other tests in that collection. A returned 1 stands for one affected row,
 * and 0 stands for an update or delete that matched nothing.
 */
using System;
using System.Linq;
using System.Threading;
using NorriTo.BLL;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    [Collection("Database")]
    public class ItemTypeAndMessageTests
    {
        [Fact]
        public void AddChangeReadAndDeleteItemTypes()
        {
            ItemType bll = new ItemType();
            Assert.Equal(1, bll.AddType(new ItemTypeInfo("盖饭", "food")));
            bll.AddType(new ItemTypeInfo("果汁", "drink"));
            // Single throws unless exactly one stored type has this name, so a leftover row with
            // the same name would fail the test.
            ItemTypeInfo type = bll.GetAllTypes().Single(t => t.Name == "盖饭");
            Assert.Equal("food", bll.GetItemType(type.TypeId).TypeBelongs);
            // Only the first type belongs to food; the drink type added above checks that other
            // belongs values are left out.
            Assert.Equal(new[] { "盖饭" }, bll.GetTypesByBelongs("food").Select(t => t.Name));

            // A name with characters outside the database code page is kept whole.
            Assert.Equal(1, bll.ChangeType(new ItemTypeInfo(type.TypeId, "冷面 냉면", "rice")));
            ItemTypeInfo changed = bll.GetItemType(type.TypeId);
            Assert.Equal("冷面 냉면", changed.Name);
            Assert.Equal("rice", changed.TypeBelongs);

            // After deletion the lookup gives null, and changing the deleted id affects no rows
            // and returns 0.
            Assert.Equal(1, bll.DeleteType(type.TypeId));
            Assert.Null(bll.GetItemType(type.TypeId));
            Assert.Equal(0, bll.ChangeType(new ItemTypeInfo(type.TypeId, "无", "none")));
        }

        [Fact]
        public void PhoneMessageGivesTheUsersLatestCode()
        {
            PhoneMessage bll = new PhoneMessage();
            Assert.Equal(1, bll.Add(new PhoneNumberConfirmInfo(0, 3001, "13800000009", "1111", DateTime.MinValue)));
            // The pause keeps user 3001's two codes from sharing a creation time, so the expected
            // latest code is unambiguous.
            Thread.Sleep(20);
            bll.Add(new PhoneNumberConfirmInfo(0, 3001, "13800000009", "2222", DateTime.MinValue));
            // A record for a different user checks that Get filters by user id.
            bll.Add(new PhoneNumberConfirmInfo(0, 3002, "13800000008", "3333", DateTime.MinValue));

            PhoneNumberConfirmInfo latest = bll.Get(3001);
            Assert.Equal("2222", latest.ReturnKey);
            Assert.Equal("13800000009", latest.PhoneNumber);
            // The DateTime.MinValue passed in is not what comes back; the stored creation time is
            // recent.
            Assert.True(latest.CreateOn > DateTime.Now.AddMinutes(-5));
            // A user id with no records gives null.
            Assert.Null(bll.Get(3999));
        }

        [Fact]
        public void AddListAndDeleteSiteMessages()
        {
            SiteMessage bll = new SiteMessage();
            DateTime t = new DateTime(2026, 12, 3, 9, 0, 0);
            Assert.Equal(1, bll.AddSiteMessage(new SiteMessageInfo(0, 4001, "张三", "订单已发货", t, 0)));
            SiteMessageInfo message = bll.GetAllMessage().Single(m => m.UserId == 4001);
            Assert.Equal("订单已发货", message.MessageContent);
            // The exact creation time, down to the second, comes back unchanged.
            Assert.Equal(t, message.CreateTime);

            Assert.Equal(1, bll.DeleteSiteMessage(message.ID));
            Assert.DoesNotContain(bll.GetAllMessage(), m => m.UserId == 4001);
            // Deleting an id that is already gone affects no rows and returns 0.
            Assert.Equal(0, bll.DeleteSiteMessage(message.ID));
        }
    }
}
