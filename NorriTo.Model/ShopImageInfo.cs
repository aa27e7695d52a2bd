/*
 * Links one image string and a description to a shop id, all plainly settable.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class ShopImageInfo
    {
        private int shopId;
        private string image;
        private string descn;

        public int ShopId
        {
            get { return shopId; }
            set { shopId = value; }
        }
        public string Image
        {
            get { return image; }
            set { image = value; }
        }
        public string Descn
        {
            get { return descn; }
            set { descn = value; }
        }

        public ShopImageInfo()
        {
        }

        /// <summary>
        /// Copies the three arguments in declaration order without checks.
        /// </summary>
        public ShopImageInfo(int shopId, string image, string descn)
        {
            this.shopId = shopId;
            this.image = image;
            this.descn = descn;
        }
    }
}
