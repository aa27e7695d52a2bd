/*
 * Exercises the address and advertisement business classes against the shared database. Addresses
 * are seeded through the data-access Address class and read back through the business Address
 * class. Advertisements are inserted, listed under several filters, re-enabled and edited through
 * the business Advertisement class. Both tests belong to the Database collection, so they share
 * the server that DatabaseFixture starts and do not run in parallel with the other database tests.
 */
using System;
using System.Linq;
using NorriTo.BLL;
using NorriTo.Model;
using Xunit;

namespace NorriTo.Tests
{
    [Collection("Database")]
    public class AddressAndAdvertisementTests
    {
        [Fact]
        public void AreasSchoolsAndAnAddressById()
        {
            NorriTo.SQLServerDAL.Address rows = new NorriTo.SQLServerDAL.Address();
            Assert.Equal(1, rows.AddAddress(new AddressInfo(0, "天河区", 1, 0)));
            Address bll = new Address();
            // The generated id is not known in advance, so it is looked up by name; Single fails
            // the test if more than one area carries that name.
            int areaId = bll.GetAreas().Single(a => a.Name == "天河区").AddressId;
            // The school uses 2 in the third position, where the area used 1, and takes the area's
            // id as its parent. It should therefore appear under GetSchools(areaId) and not among
            // the areas.
            rows.AddAddress(new AddressInfo(0, "华南理工", 2, areaId));

            AddressInfo school = bll.GetSchools(areaId).Single();
            Assert.Equal("华南理工", school.Name);
            Assert.DoesNotContain(bll.GetAreas(), a => a.Name == "华南理工");
            Assert.Equal(areaId, bll.GetAddress(school.AddressId).ParentId);
            // An id with no row yields null rather than an exception.
            Assert.Null(bll.GetAddress(999999));
        }

        [Fact]
        public void InsertListShowHideAndChangeAdvertisements()
        {
            Advertisement bll = new Advertisement();
            // A fixed start time keeps the ordering and the Datetime round trip predictable.
            DateTime start = new DateTime(2026, 12, 1, 10, 0, 0);
            Assert.Equal(1, bll.InsertAvertisement(new AdvertisementInfo(0, 701, "沙县", 7, "半价", "ad1.jpg", 5, start, start.AddDays(7), true)));
            bll.InsertAvertisement(new AdvertisementInfo(0, 701, "沙县", 7, "新品", "ad2.jpg", 3, start.AddHours(1), start.AddDays(7), true));
            bll.InsertAvertisement(new AdvertisementInfo(0, 702, "拉面", 8, "开业", "ad3.jpg", 9, start, start.AddDays(7), false));

            // With no arguments all three ads come back, highest priority first (9, 5, 3),
            // including the one created with a false flag.
            Assert.Equal(new[] { 9, 5, 3 }, bll.GetAdvertisements().Select(a => a.Priority));
            // A count of 2 keeps the first two of that order.
            Assert.Equal(new[] { 9, 5 }, bll.GetAdvertisements(2).Select(a => a.Priority));
            // Passing false drops the priority-9 ad created with a false flag. The count of 5
            // exceeds the two that remain, so both come back.
            Assert.Equal(new[] { 5, 3 }, bll.GetAdvertisements(5, false).Select(a => a.Priority));
            // A count of 0 gives the same two ads as a count of 5, so 0 sets no limit.
            Assert.Equal(new[] { 5, 3 }, bll.GetAdvertisements(0, false).Select(a => a.Priority));
            Assert.Equal(2, bll.GetAdvertisementsByShop(701).Count);
            Assert.Single(bll.GetAdvertisementsByShop(701, 1));
            // Shop 702 owns only the ad created with a false flag, so filtering with false leaves
            // it nothing, whether the count is 5 or 0.
            Assert.Empty(bll.GetAdvertisementsByShop(702, 5, false));
            Assert.Empty(bll.GetAdvertisementsByShop(702, 0, false));
            // The range 4 to 9 keeps 9 and 5 and drops 3; the 9 shows that the upper bound is
            // inclusive.
            Assert.Equal(new[] { 9, 5 }, bll.GetAdvertisementsByPriority(4, 9).Select(a => a.Priority));
            Assert.Equal(new[] { 9 }, bll.GetAdvertisementsByPriority(4, 9, 1).Select(a => a.Priority));
            // -1 in the count position still returns the whole filtered list, here only the 5.
            Assert.Equal(new[] { 5 }, bll.GetAdvertisementsByPriority(4, 9, -1, false).Select(a => a.Priority));
            Assert.Equal(2, bll.GetAdvertisementsByPriorityAndType(1, 10, 7).Count);
            // The only type-8 ad has a false flag, so the filtered call is empty.
            Assert.Empty(bll.GetAdvertisementsByPriorityAndType(1, 10, 8, -1, false));

            // The first ad in priority order is the priority-9 one, so this fetches the ad created
            // with a false flag.
            AdvertisementInfo hidden = bll.GetAdvertisement(bll.GetAdvertisements()[0].Id);
            Assert.Equal("开业", hidden.Detail);
            Assert.Equal(start, hidden.Datetime);
            Assert.False(hidden.Enable);
            // Passing false to DisabledAdvertisement sets Enable to true, as the next read shows.
            Assert.Equal(1, bll.DisabledAdvertisement(hidden.Id, false));
            Assert.True(bll.GetAdvertisement(hidden.Id).Enable);

            // Detail and priority are edited on the fetched object, and the whole object is
            // written back through ChangeAdvertisement.
            hidden.Detail = "开业大酬宾";
            hidden.Priority = 1;
            Assert.Equal(1, bll.ChangeAdvertisement(hidden));
            AdvertisementInfo changed = bll.GetAdvertisement(hidden.Id);
            Assert.Equal("开业大酬宾", changed.Detail);
            Assert.Equal(1, changed.Priority);
            Assert.Null(bll.GetAdvertisement(999999));
        }
    }
}
