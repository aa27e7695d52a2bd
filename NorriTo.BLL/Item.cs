using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.DALFactory;

namespace NorriTo.BLL
{
    /// <summary>
    /// 图商
    /// </summary>
    public class Item
    {
        /// <summary>
        /// One data access object is shared by all Item instances.
        /// </summary>
        private static readonly IItem dal = DataAccess.CreateItem();

        /// <summary>
        /// 根据商家获取商品
        /// </summary>
        /// <param name="shopId">商家Id</param>
        /// <returns></returns>
        public IList<ItemInfo> GetItemsByShop(int shopId)
        {
            // Ids of 0 or less return an empty list without calling the data layer.
            if (shopId <= 0)
                return new List<ItemInfo>();
            return dal.GetItemsByShop(shopId);
        }

        /// <summary>
        /// 根据Id获取商品
        /// </summary>
        /// <param name="itemId">商品Id</param>
        /// <returns></returns>
        public ItemInfo GetItem(int itemId)
        {
            // Ids of 0 or less return null without a lookup. Cart.Add and Favorite.Add rely on the
            // null to reject the id.
            if (itemId <= 0)
                return null;
            return dal.GetItem(itemId);
        }
        /// <summary>
        /// 添加商品
        /// </summary>
        /// <param name="itemInfo"></param>
        /// <returns></returns>
        public int AddItem(ItemInfo itemInfo)
        {
            return dal.AddItem(itemInfo);
        }
        /// <summary>
        /// 修改商品
        /// </summary>
        /// <param name="itemInfo"></param>
        /// <returns></returns>
        public int ChangeItem(ItemInfo itemInfo)
        {
            return dal.ChangeItem(itemInfo);
        }
        /// <summary>
        /// 获取商品通过商品类型
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public IList<ItemInfo> GetItemsByType(int typeId)
        {
            // typeId is passed through with no range check.
            return dal.GetItemsByType(typeId);
        }
        /// <summary>
        /// 获取商品通过商品商家Id和商品类型Id
        /// </summary>
        /// <param name="shopId"></param>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public IList<ItemInfo> GetItemsByShopIdAndTypeId(int shopId, int typeId)
        {
            // Neither id is checked here, unlike GetItemsByShop.
            return dal.GetItemsByShopAndType(shopId, typeId);
        }
        /// <summary>
        /// 获取商品，可指定商家、商品类型、商家类型三个条件
        /// 任何条件小于等于0时则不设置
        /// </summary>
        /// <param name="shopId">商家Id</param>
        /// <param name="typeId">物品类型Id</param>
        /// <param name="shopType">商家类型</param>
        /// <returns></returns>
        public IList<ItemInfo> GetItemsByOptions(int shopId, int typeId, string shopType)
        {
            // Per the summary, any condition at or below 0 is not applied. shopType is passed as a
            // string.
            return dal.GetItemsByOptions(shopId, typeId, shopType);
        }
    }
}
