/*
 * Records one favourite: an item id, a name, a flag saying whether the entry is a shop, and the
 * creation time. All four are plain settable properties.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class FavoriteInfo
    {
        private int itemId;
        private string name;
        /// <summary>
        /// A plain flag stored next to ItemId; nothing in this class ties its value to what ItemId
        /// refers to.
        /// </summary>
        private bool isShop;
        private DateTime createDate;
        public int ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsShop
        {
            get { return isShop; }
            set { isShop = value; }
        }

        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        public FavoriteInfo()
        {
        }

        /// <summary>
        /// Copies the four arguments in declaration order; createDate keeps whatever time the
        /// caller passes.
        /// </summary>
        public FavoriteInfo(int itemId, string name, bool isShop, DateTime createDate)
        {
            this.itemId = itemId;
            this.name = name;
            this.isShop = isShop;
            this.createDate = createDate;
        }
    }
}
