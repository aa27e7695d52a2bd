using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.IProfileDAL;
using NorriTo.DALFactory;

namespace NorriTo.BLL
{
    /// <summary>
    /// 广告业务逻辑
    /// </summary>
    public class Advertisement
    {
        /// <summary>
        /// One data access object is shared by all Advertisement instances and created when the
        /// type is first used.
        /// </summary>
        private static readonly IAdvertisement dal = DataAccess.CreateAdvertisement();

        /// <summary>
        /// 获取广告
        /// </summary>
        /// <param name="advertId">广告id</param>
        /// <returns>广告实体类</returns>
        public AdvertisementInfo GetAdvertisement(int advertId)
        {
            return dal.GetAdvertisement(advertId);
        }
        /// <summary>
        /// 获取广告
        /// </summary>
        /// <param name="count">返回条数，大于0有效</param>
        /// <param name="ignoreEnable">是否忽略私有</param>
        /// <returns>广告实体列表</returns>
        public IList<AdvertisementInfo> GetAdvertisements(int count=-1,bool ignoreEnable=true)
        {
            // A count of -1 is the default; per the parameter note, only values above 0 limit the
            // rows. ignoreEnable defaults to true.
            return dal.GetAdvertisements(count, ignoreEnable);
        }
        /// <summary>
        /// 获取商家广告
        /// </summary>
        /// <param name="shopId">商家Id</param>
        /// <param name="count">返回数量</param>
        /// <param name="ignoreEnable">是否忽略私有</param>
        /// <returns>广告实体类列表</returns>
        public IList<AdvertisementInfo> GetAdvertisementsByShop(int shopId, int count=-1,bool ignoreEnable=true)
        {
            // Uses the same count and ignoreEnable defaults as GetAdvertisements, narrowed to one
            // shop.
            return dal.GetAdvertisementsByShop(shopId, count, ignoreEnable);
        }
        /// <summary>
        /// 获取广告通过优先级
        /// </summary>
        /// <param name="minPriority">最小优先级</param>
        /// <param name="maxPriority">最大优先级</param>
        /// <param name="count">数量</param>
        /// <param name="ignoreEnabel"></param>
        /// <returns></returns>
        public IList<AdvertisementInfo> GetAdvertisementsByPriority(int minPriority, int maxPriority, int count=-1,
            bool ignoreEnabel=true)
        {
            // Both priority bounds are passed on unchanged; this layer does not check that the
            // minimum is at or below the maximum.
            return dal.GetAdvertisementsByPriority(minPriority, maxPriority, count, ignoreEnabel);
        }
        /// <summary>
        /// 获取广告通过优先级和店铺类型
        /// </summary>
        /// <param name="minPriority">最小优先级</param>
        /// <param name="maxPriority">最大优先级</param>
        /// <param name="shopType">店铺类型</param>
        /// <param name="count">数量</param>
        /// <param name="ignoreEnabel"></param>
        /// <returns></returns>
        public IList<AdvertisementInfo> GetAdvertisementsByPriorityAndType(int minPriority, int maxPriority,int shopType, int count=-1,
            bool ignoreEnabel=true)
        {
            // Adds a shop type filter to the priority range, with the same defaults as the other
            // queries.
            return dal.GetAdvertisementsByPriorityAndType(minPriority, maxPriority, shopType, count, ignoreEnabel);
        }
        /// <summary>
        /// 修改广告
        /// </summary>
        /// <param name="advert">广告</param>
        /// <returns></returns>
        public int ChangeAdvertisement(AdvertisementInfo advert)
        {
            // Returns the data layer's int unchanged.
            return dal.ChangeAdvertisement(advert);
        }
        /// <summary>
        /// 显示或隐藏广告
        /// </summary>
        /// <param name="advertId">广告Id</param>
        /// <param name="disabled">显示/隐藏</param>
        /// <returns></returns>
        public int DisabledAdvertisement(int advertId, bool disabled)
        {
            // The public name is DisabledAdvertisement but it forwards to DisableAdvertisement,
            // passing the flag as given.
            return dal.DisableAdvertisement(advertId, disabled);
        }
        /// <summary>
        /// 添加广告
        /// </summary>
        /// <param name="advert">广告</param>
        /// <returns></returns>
        public int InsertAvertisement(AdvertisementInfo advert)
        {
            // Returns the data layer's int unchanged.
            return dal.InsertAdvertisement(advert);
        }
    }
}
