using System.Collections.Generic;
using NorriTo.IDAL;
using NorriTo.DALFactory;
using NorriTo.Model;

namespace NorriTo.BLL
{
    /// <summary>
    /// 商品类型
    /// </summary>
    public class ItemType
    {
        /// <summary>
        /// One data access object is shared by all ItemType instances.
        /// </summary>
        private static readonly IItemType dal = DataAccess.CreateItemType();


        /// <summary>
        /// 根据Id获取类型
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public ItemTypeInfo GetItemType(int typeId)
        {
            // The type id is passed through unchanged.
            return dal.GetItemType(typeId);
        }
        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns></returns>
        public IList<ItemTypeInfo> GetAllTypes()
        {
            return dal.GetAllType();
        }
        /// <summary>
        /// 添加类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int AddType(ItemTypeInfo type)
        {
            return dal.AddType(type);
        }
        /// <summary>
        /// 获取商品根据对应标识
        /// </summary>
        /// <param name="belongs"></param>
        /// <returns></returns>
        public IList<ItemTypeInfo> GetTypesByBelongs(string belongs)
        {
            // belongs is a string tag passed to the data layer unchanged.
            return dal.GetTypesByBelongs(belongs);
        }
        /// <summary>
        /// 修改商品类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int ChangeType(ItemTypeInfo type)
        {
            // Returns the data layer's int unchanged.
            return dal.ChangeType(type);
        }
        /// <summary>
        /// Returns the data layer's int; no check is made on typeId.
        /// </summary>
        public int DeleteType(int typeId)
        {
            return dal.DeleteType(typeId);
        }
    }
}
