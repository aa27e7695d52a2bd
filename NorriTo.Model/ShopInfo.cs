/*
 * Describes one shop: id, area id, name, description, face image, phone, address, enable flag,
 * boss id, shop type id, float coordinates, notice, coupon URL, a list of school ids and a list of
 * shop images. Shop id and area id are fixed at construction. The full constructor makes sure
 * Images is never null, but it stores the schools list as given.
 */
using System;
using System.Collections.Generic;

namespace NorriTo.Model
{
    [Serializable]
    public class ShopInfo
    {
        private int shopId;
        private int areaid;
        private string name;
        private string description;
        /// <summary>
        /// Exposed through the property Image, not a FaceImage property.
        /// </summary>
        private string faceImage;
        private string phone;
        private string address;
        private bool enable;
        private int bossId;
        private int shopTypeId;
        private float longitude;
        private float latitude;
        private String notice;
        private String couponUrl;
        public String CouponUrl
        {
            get { return couponUrl; }
            set { couponUrl = value; }
        }
        /// <summary>
        /// Integer ids; the constructor stores the list as given, null included.
        /// </summary>
        private IList<int> schools;
        /// <summary>
        /// Holds ShopImageInfo entries, each of which carries its own ShopId; nothing here checks
        /// that they match this shop.
        /// </summary>
        private IList<ShopImageInfo> images;

        /// <summary>
        /// Leaves both lists null and ShopId and AreaId at 0, and those two cannot be set
        /// afterwards.
        /// </summary>
        public ShopInfo()
        {

        }

        /// <summary>
        /// The parameter image fills faceImage. A null images argument becomes a new empty list,
        /// e.g. Images.Count == 0, but a null schools argument leaves Schools null.
        /// </summary>
        public ShopInfo(int shopId, int areaid, string name, string description, string image, string phone,
            string address, bool enable, int bossId, int shopTypeId, float longitude, float latitude,
            IList<int> schools, IList<ShopImageInfo> images,String notice,string couponUrl)
        {
            this.shopId = shopId;
            this.schools = schools;
            if (images == null)
            {
                this.images = new List<ShopImageInfo>();
            }
            else 
            {
                this.images = images;
            }
            this.name = name;
            this.description = description;
            this.faceImage = image;
            this.phone = phone;
            this.address = address;
            this.enable = enable;
            this.areaid = areaid;
            this.bossId = bossId;
            this.shopTypeId = shopTypeId;
            this.longitude = longitude;
            this.latitude = latitude;
            this.notice = notice;
            this.couponUrl = couponUrl;
        }

        #region get set

        /// <summary>
        /// ShopId and AreaId are read-only, so only the full constructor can give them values.
        /// </summary>
        public int ShopId { get { return shopId; } }
        public int AreaId
        {
            get { return areaid; }
        }

        public IList<int> Schools
        {
            get { return schools; }
            set { schools = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public string Image
        {
            get { return faceImage; }
            set { faceImage = value; }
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
        public int ShopTypeId
        {
            get { return shopTypeId; }
            set { shopTypeId = value; }
        }
        public float Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }
        public float Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        public IList<ShopImageInfo> Images
        {
            get { return images; }
            set { images = value; }
        }
        public String Notice
        {
            get { return notice; }
            set { notice = value; }
        }
        #endregion
    }
}
