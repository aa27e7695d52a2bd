/*
 * Declares shop type access: one type by id, all types or those matching a flag name, and adding,
 * changing or deleting a type.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 商家类型数据访问接口
    /// </summary>
    public interface IShopType
    {
        ShopTypeInfo GetShopType(int typeId);
        IList<ShopTypeInfo> GetAllType();
        IList<ShopTypeInfo> GetAllTypeByFlag(string flagName);
        int AddType(ShopTypeInfo type);
        int ChangeType(ShopTypeInfo type);
        int DeleteType(int typeId);
    }
}
