using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.DALFactory;

namespace NorriTo.BLL
{
    /// <summary>
    /// 酒店
    /// </summary>
    public class Hotel
    {
        /// <summary>
        /// One data access object is shared by all Hotel instances and created when the type is
        /// first used.
        /// </summary>
        private static readonly IHotel dal = DataAccess.CreateHotel();
        /// <summary>
        /// 根据地区获取酒店信息
        /// </summary>
        /// <param name="areaId">地区ID</param>
        /// <returns>酒店列表</returns>
        public IList<HotelInfo> GetHotelByAreaId(int areaId)
        {
            // areaId goes straight to the data layer; unlike the Shop queries, no range check is
            // done here.
            return dal.GetHotelsByArea(areaId);
        }

        /// <summary>
        /// 根据酒店ID获取酒店信息
        /// </summary>
        /// <param name="hotelId">酒店ID</param>
        /// <returns>酒店信息</returns>
        public HotelInfo GetHotel(int hotelId)
        {
            // The hotel id is passed through unchanged.
            return dal.GetHotel(hotelId);
        }

        /// <summary>
        /// 添加酒店
        /// </summary>
        /// <param name="hotelInfo"></param>
        /// <returns></returns>
        public int AddHotel(HotelInfo hotelInfo)
        {
            // Returns the data layer's int unchanged, as do ChangeHotelInfo and DisableHotel.
            return dal.AddHotel(hotelInfo);
        }
        /// <summary>
        /// 修改酒店信息
        /// </summary>
        /// <param name="hotelInfo"></param>
        /// <returns></returns>
        public int ChangeHotelInfo(HotelInfo hotelInfo)
        {
            return dal.ChangeHotelInfo(hotelInfo);
        }
        /// <summary>
        /// 开启或关闭酒店
        /// </summary>
        /// <param name="hotelId"></param>
        /// <param name="isDisable"></param>
        /// <returns></returns>
        public int DisableHotel(int hotelId, bool isDisable)
        {
            return dal.DisableHotel(hotelId, isDisable);
        }
        /// <summary>
        /// 获取酒店通过经理Id
        /// </summary>
        /// <param name="bossId"></param>
        /// <returns></returns>
        public HotelInfo GetHotelByBossId(int bossId)
        {
            // Looks up the hotel whose manager id matches bossId.
            return dal.GetHotelByBossId(bossId);
        }

        public IList<HotelInfo> GetAllHotels()
        {
            // Returns every hotel with no filter.
            return dal.GetHotels();
        }
    }
}
