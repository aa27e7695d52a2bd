using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.IProfileDAL;
using NorriTo.DALFactory;

namespace NorriTo.BLL
{
    /// <summary>
    /// 地址
    /// </summary>
    public class Address
    {
        /// <summary>
        /// The data access object is created once when the type is first used and shared by every
        /// Address instance.
        /// </summary>
        private static readonly IAddress dal = DataAccess.CreateAddress();

        /// <summary>
        /// 获取地址根据地址Id
        /// </summary>
        /// <param name="addrId"></param>
        /// <returns></returns>
        public AddressInfo GetAddress(int addrId)
        {
            // The id is passed through unchanged; this layer does no range check.
            return dal.GetAddress(addrId);
        }
        /// <summary>
        /// 获取学校
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public IList<AddressInfo> GetSchools(int areaId)
        {
            // Returns the schools under the given area id.
            return dal.GetSchools(areaId);
        }
        /// <summary>
        /// 获取所有城区
        /// </summary>
        /// <returns></returns>
        public IList<AddressInfo> GetAreas()
        {
            return dal.GetAreas();
        }
    }
}
