/*
 * Keeps a set of favorite items in memory as a dictionary from item id to one FavoriteInfo holding
 * the item's name and the time it was added. Both Add methods refuse an id that is already present
 * and return false, rather than counting it again as the cart does. Has and Remove look only at
 * this dictionary, and the class is marked serializable along with its entries.
 */
using System;
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.BLL
{
    [Serializable]
    public class Favorite
    {
        private IDictionary<int, FavoriteInfo> favoriteItems = new Dictionary<int, FavoriteInfo>();

        /// <summary>
        /// 获取图书
        /// </summary>
        public ICollection<FavoriteInfo> FavoriteItems
        {
            get
            {
                // Live view of the values, so later Add or Remove calls show through it.
                return favoriteItems.Values;
            }
        }
        /// <summary>
        /// 总数
        /// </summary>
        public int Count
        {
            get
            {
                return favoriteItems.Count;
            }
        }
        /// <summary>
        /// 添加一个产品到收藏夹中
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public bool Add(int itemId)
        {
            FavoriteInfo itemInfo;
            bool flag = favoriteItems.TryGetValue(itemId, out itemInfo);
            // 是否存在
            if (flag == false)
            {
                // 没有该产品，我们需要想办法找到该产品
                Item item = new Item();
                // Ids of 0 or less come back null from GetItem and so return false.
                ItemInfo info = item.GetItem(itemId);
                // 是否有该图书
                flag = (info != null);
                if (flag == true)
                {
                    // The entry gets the item's name, false for its third argument and the current
                    // local time.
                    FavoriteInfo favoriteInfo = new FavoriteInfo(itemId, info.Name, false, DateTime.Now);
                    favoriteItems.Add(itemId, favoriteInfo);
                }
                else
                {
                    return false;
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Add(FavoriteInfo item)
        {
            FavoriteInfo itemInfo;
            if (favoriteItems.TryGetValue(item.ItemId, out itemInfo) == false)
            {
                // Only a new id is stored; for an existing one the stored entry is kept and the
                // argument is dropped.
                favoriteItems.Add(item.ItemId, item);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 判断收藏夹中是否有该商品
        /// </summary>
        /// <param name="itemId">
        /// <returns></returns>
        public bool Has(int itemId)
        {
            FavoriteInfo itemInfo;
            if (favoriteItems.TryGetValue(itemId, out itemInfo) == false)
                return false;
            else
                return true;
        }
        /// <summary>
        /// 移除一个全部
        /// </summary>
        /// <param name="itemId">产品Id</param>
        public void Remove(int itemId)
        {
            favoriteItems.Remove(itemId);
        }

    }
}
