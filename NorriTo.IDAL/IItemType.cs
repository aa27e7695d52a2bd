/*
 * Declares item type access: one type by id, all types, types matching a belongs string, and
 * adding, changing or deleting a type.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 商品类型数据访问接口
    /// </summary>
    public interface IItemType
    {
        ItemTypeInfo GetItemType(int typeId);
        IList<ItemTypeInfo> GetAllType();
        int AddType(ItemTypeInfo type);
        IList<ItemTypeInfo> GetTypesByBelongs(string belongs);
        int ChangeType(ItemTypeInfo type);
        int DeleteType(int typeId);
    }
}
