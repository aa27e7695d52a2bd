/*
 * Declares item access: fetching one item; listing items by shop, by type, by both, or by shop,
 * type and a shop type string; and adding or changing an item.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 商品数据访问接口
    /// </summary>
    public interface IItem
    {
        IList<ItemInfo> GetItemsByShop(int shopId);
        ItemInfo GetItem(int itemId);
        int AddItem(ItemInfo item);
        int ChangeItem(ItemInfo item);
        IList<ItemInfo> GetItemsByType(int typeId);
        IList<ItemInfo> GetItemsByShopAndType(int shopId, int typeId);
        IList<ItemInfo> GetItemsByOptions(int shopId, int typeId, string shopType);
    }
}
