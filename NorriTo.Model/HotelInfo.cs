/*
 * Describes one hotel: its id, area id, name, description, face string, phone, address, enable
 * flag, boss id, a float longitude and latitude, and a list of image strings. Hotel id and area id
 * are fixed at construction. The rest, including the image list, can be replaced through setters.
 */
using System;
using System.Collections.Generic;
namespace NorriTo.Model
{
    public class HotelInfo
    {
        private int hotelId;
        private string hotelName;
        private string description;
        private string face;
        private string phone;
        private string address;
        private bool enable;
        private int areaId;
        private int bossId;
        /// <summary>
        /// Coordinates are floats, which hold about seven significant digits, so very fine
        /// positions are rounded.
        /// </summary>
        private float longitude;
        private float latitude;
        /// <summary>
        /// Left null by the parameterless constructor; the full constructor stores whatever list it
        /// receives, null included.
        /// </summary>
        private IList<String> images;

        public HotelInfo()
        {

        }
        /// <summary>
        /// areaId is the second parameter though its field is declared later. images is stored by
        /// reference, so later changes the caller makes to that list show through Images.
        /// </summary>
        public HotelInfo(int hotelId, int areaId, string hotelName, string description, string face, string phone,
            string address, bool enable, int bossId, float longitude, float latitude, IList<String> images)
        {
            this.hotelId = hotelId;
            this.hotelName = hotelName;
            this.description = description;
            this.face = face;
            this.phone = phone;
            this.address = address;
            this.enable = enable;
            this.areaId = areaId;
            this.bossId = bossId;
            this.longitude = longitude;
            this.latitude = latitude;
            this.images = images;
        }

        /// <summary>
        /// HotelId and AreaId have no setters; only the full constructor can set them.
        /// </summary>
        public int HotelId
        {
            get { return hotelId; }
        }
        public int AreaId
        {
            get { return areaId; }
        }
        public string HotelName
        {
            get { return hotelName; }
            set { hotelName = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public string Face
        {
            get { return face; }
            set { face = value; }
        }
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }
        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }
        public int BossId
        {
            get { return bossId; }
            set { bossId = value; }
        }

        public IList<String> Images
        {
            get { return images; }
            set { images = value; }
        }

        /// <summary>
        /// Expression-bodied accessors that behave like the block-bodied ones above.
        /// </summary>
        public float Longitude { get => longitude; set => longitude = value; }
        public float Latitude { get => latitude; set => latitude = value; }
    }
}
