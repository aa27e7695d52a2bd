using System.Collections.Generic;
using NorriTo.IDAL;
using NorriTo.DALFactory;
using NorriTo.Model;

namespace NorriTo.BLL
{
    /// <summary>
    /// 商家类型
    /// </summary>
    public class ShopType
    {
        /// <summary>
        /// One data access object is shared by all ShopType instances.
        /// </summary>
        private static readonly IShopType dal = DataAccess.CreateShopType();

        /// <summary>
        /// 获取类型根据Id
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public ShopTypeInfo GetShopType(int typeId)
        {
            // The type id is passed through unchanged.
            return dal.GetShopType(typeId);
        }
        /// <summary>
        /// 获取所有类型
        /// </summary>
        /// <returns></returns>
        public IList<ShopTypeInfo> GetAllType()
        {
            return dal.GetAllType();
        }

        public IList<ShopTypeInfo> GetAllTypeByFlag(string flagName)
        {
            // flagName is passed to the data layer unchanged.
            return dal.GetAllTypeByFlag(flagName);
        }
        /// <summary>
        /// 添加类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int AddType(ShopTypeInfo type)
        {
            // Returns the data layer's int unchanged.
            return dal.AddType(type);
        }
        /// <summary>
        /// 修改类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public int ChangeType(ShopTypeInfo type)
        {
            return dal.ChangeType(type);
        }
        /// <summary>
        /// 删除类型
        /// </summary>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public int DeleteType(int typeId)
        {
            // Returns the data layer's int; no check is made on typeId.
            return dal.DeleteType(typeId);
        }
    }
}
