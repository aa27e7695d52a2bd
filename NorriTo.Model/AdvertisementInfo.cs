/*
 * Carries one advertisement record: the shop it belongs to (id, name and shop type id), a detail
 * text, an image string, a priority, a start and an end time, and an enable flag. All fields are
 * read and written through plain properties with no checks. The main constructor fills everything
 * in one call, and the parameterless one leaves the defaults (0, null, false, DateTime.MinValue).
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class AdvertisementInfo
    {
        private int id;
        private int shopId;
        private string shopName;
        private string detail;
        private string image;
        /// <summary>
        /// Exposed as Datetime; a DateTime value, so it is DateTime.MinValue rather than null when
        /// never set.
        /// </summary>
        private DateTime datetime;
        private bool enable;
        private int shopTypeId;
        /// <summary>
        /// An integer with no range or ordering rule enforced here.
        /// </summary>
        private int priority;
        private DateTime endDatetime;
        public int ShopTypeId
        {
            get { return shopTypeId; }
            set { shopTypeId = value; }
        }
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        public DateTime EndDatetime
        {
            get { return endDatetime; }
            set { endDatetime = value; }
        }

        public AdvertisementInfo()
        {
        }

        /// <summary>
        /// Parameter order differs from field order: shopTypeId comes right after shopName, and
        /// priority comes before the two times. Callers must follow this order, e.g. dateTime goes
        /// to Datetime and endTime to EndDatetime.
        /// </summary>
        public AdvertisementInfo(int id, int shopId, string shopName, int shopTypeId, string detail, string image, int priority, DateTime dateTime
            ,DateTime endTime, bool enable)
        {
            this.id = id;
            this.shopId = shopId;
            this.shopName = shopName;
            this.shopTypeId = shopTypeId;
            this.detail = detail;
            this.image = image;
            this.datetime = dateTime;
            this.endDatetime = endTime;
            this.priority = priority;
            this.enable = enable;
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public int ShopId
        {
            get { return shopId; }
            set { shopId = value; }
        }
        public string ShopName
        {
            get { return shopName; }
            set { shopName = value; }
        }
        public string Detail
        {
            get { return detail; }
            set { detail = value; }
        }
        public string Image
        {
            get { return image; }
            set { image = value; }
        }
        public DateTime Datetime
        {
            get { return datetime; }
            set { datetime = value; }
        }
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }
    }
}
