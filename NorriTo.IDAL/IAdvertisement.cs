/*
 * Declares advertisement access: fetching one by id; listing up to a count overall, by shop, by
 * priority range, or by priority range and shop type; and inserting, changing or disabling one.
 * Every list method takes an ignoreEnable flag alongside its filters.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 广告数据访问接口
    /// </summary>
    public interface IAdvertisement
    {
        AdvertisementInfo GetAdvertisement(int id);
        IList<AdvertisementInfo> GetAdvertisements(int count, bool ignoreEnable);
        IList<AdvertisementInfo> GetAdvertisementsByShop(int shopId, int count, bool ignoreEnable);
        IList<AdvertisementInfo> GetAdvertisementsByPriority(int minPriority, int maxPriority, int count, bool ignoreEnable);
        IList<AdvertisementInfo> GetAdvertisementsByPriorityAndType(int minPriority, int maxPriority, int shopType, int count, bool ignoreEnable);
        int InsertAdvertisement(AdvertisementInfo advert);
        int ChangeAdvertisement(AdvertisementInfo advert);
        int DisableAdvertisement(int advertId, bool disable);
    }
}
