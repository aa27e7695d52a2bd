/*
 * Declares shop access: fetching one shop by id or boss id; listing shops by area, by keywords
 * within an area, by service area (taking a school id), by type, or by combinations of these; and
 * adding, changing and disabling a shop.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 商家数据访问接口
    /// </summary>
    public interface IShop
    {
        IList<ShopInfo> GetShopsByArea(int areaId);
        IList<ShopInfo> GetShopsBySearch(int areaId, string[] keywords);
        ShopInfo GetShop(int shopId);
        int AddShop(ShopInfo shop);
        int ChangeShop(ShopInfo shop);
        int DisableShop(int shopId, bool isDisable);
        IList<ShopInfo> GetShopByServiceArea(int schoolId);
        IList<ShopInfo> GetShopByType(int shopType);
        IList<ShopInfo> GetShopByServiceAreaAndType(int schoolId, int typeId);
        IList<ShopInfo> GetShopByAreaAndType(int areaId, int shopTypeId);
        ShopInfo GetShopByBossId(int bossId);
        IList<ShopInfo> GetShopsByAreaAndType(int areaId, int typeId);
    }
}
