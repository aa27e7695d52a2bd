/*
 * Declares address lookups: one address by id, the schools in an area, and all areas.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 地址数据访问接口
    /// </summary>
    public interface IAddress
    {
        AddressInfo GetAddress(int addressId);
        IList<AddressInfo> GetSchools(int areaId);
        IList<AddressInfo> GetAreas();
    }
}
