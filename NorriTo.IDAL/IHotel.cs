/*
 * Declares hotel access: listing all hotels or those in an area, fetching one by id or by boss id,
 * and adding, changing, or disabling or re-enabling one.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 酒店数据访问接口
    /// </summary>
    public interface IHotel
    {
        IList<HotelInfo> GetHotelsByArea(int areaId);
        HotelInfo GetHotel(int hotelId);
        int AddHotel(HotelInfo hotelInfo);
        int ChangeHotelInfo(HotelInfo hotelInfo);
        int DisableHotel(int hotelId, bool isDisable);
        HotelInfo GetHotelByBossId(int bossId);
        IList<HotelInfo> GetHotels();
    }
}
