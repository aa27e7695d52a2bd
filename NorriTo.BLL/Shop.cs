using System;
using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.DALFactory;

namespace NorriTo.BLL
{
    /// <summary>
    /// 商家
    /// </summary>
    public class Shop
    {
        /// <summary>
        /// One data access object is shared by all Shop instances.
        /// </summary>
        private static readonly IShop dal = DataAccess.CreateShop();

        /// <summary>
        /// 修改商家信息
        /// </summary>
        /// <param name="shopInfo"></param>
        /// <returns></returns>
        public int ChangeShop(ShopInfo shopInfo)
        {
            return dal.ChangeShop(shopInfo);
        }
        /// <summary>
        /// 根据地区获取商家
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public IList<ShopInfo> GetShopsByArea(int areaId)
        {
            // Ids of 0 or less return an empty list without a query.
            if (areaId <= 0)
                return new List<ShopInfo>();
            return dal.GetShopsByArea(areaId);
        }
        /// <summary>
        /// 获取ShopInfo根据区域Id和类型Id
        /// </summary>
        /// <param name="areaId">区域Id</param>
        /// <param name="typeId">类型Id</param>
        /// <returns></returns>
        public IList<ShopInfo> GetShopsByAreaAndType(int areaId, int typeId)
        {
            // Both ids must be positive, or an empty list comes back.
            if( areaId <= 0 || typeId <= 0 )
                return new List<ShopInfo>();
            return dal.GetShopsByAreaAndType(areaId, typeId);
        }

        public IList<ShopInfo> GetShopsBySearch(int areaId, string text)
        {
            // text must not be null, since Trim is called on it. Whitespace-only text or a
            // non-positive area returns an empty list.
            if (string.IsNullOrEmpty(text.Trim()) || areaId <= 0)
                return new List<ShopInfo>();

            // 获取搜索字符列表
            string[] keywords = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Split on whitespace, leaving out the empty entries that a run of spaces makes.
            return dal.GetShopsBySearch(areaId, keywords);

        }
        /// <summary>
        /// 根据shopId获取商家信息
        /// </summary>
        /// <param name="shopId"></param>
        /// <returns></returns>
        public ShopInfo GetShop(int shopId)
        {
            // Ids of 0 or less return a new empty ShopInfo, not null.
            if (shopId <= 0)
                return new ShopInfo();
            return dal.GetShop(shopId);
        }
        /// <summary>
        /// 添加一个商家
        /// </summary>
        /// <param name="shop"></param>
        /// <returns></returns>
        public int AddShop(ShopInfo shop)
        {
            // Returns -1 for a null shop without calling the data layer.
            if (shop == null)
                return -1;
            return dal.AddShop(shop);
        }
        /// <summary>
        /// 开启或关闭商家
        /// </summary>
        /// <param name="shopId"></param>
        /// <param name="disabled"></param>
        /// <returns></returns>
        public int DisabledShop(int shopId, bool disabled)
        {
            // Returns -1 for a non-positive id.
            if (shopId <= 0)
                return -1;
            return dal.DisableShop(shopId, disabled);
        }
        /// <summary>
        /// 根据服务地区获取商家
        /// </summary>
        /// <param name="schoolId"></param>
        /// <returns></returns>
        public IList<ShopInfo> GetShopByServiceArea(int schoolId)
        {
            // No range check is made here, unlike GetShopsByArea.
            return dal.GetShopByServiceArea(schoolId);
        }
        /// <summary>
        /// 根据商铺类型获取商家
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public IList<ShopInfo> GetShopByType(int typeId)
        {
            return dal.GetShopByType(typeId);
        }
        /// <summary>
        /// 根据商铺类型及服务地区获取商家
        /// </summary>
        /// <param name="schoolId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public IList<ShopInfo> GetShopByServiceAreaAndType(int schoolId, int type)
        {
            return dal.GetShopByServiceAreaAndType(schoolId,type);
        }
        /// <summary>
        /// 根据商家的经理获取商家
        /// </summary>
        /// <param name="bossId"></param>
        /// <returns></returns>
        public ShopInfo GetShopByBossId(int bossId)
        {
            return dal.GetShopByBossId(bossId);
        }
        /// <summary>
        /// 根据区与类型获取商家
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="shopTypeId"></param>
        /// <returns></returns>
        public IList<ShopInfo> GetShopByAreaAndType(int areaId, int shopTypeId)
        {
            // Unlike GetShopsByAreaAndType, this does no id checks and always calls the data
            // layer.
            return dal.GetShopByAreaAndType(areaId, shopTypeId);
        }
    }
}
