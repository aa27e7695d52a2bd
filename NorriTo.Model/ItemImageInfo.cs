/*
 * Describes one image of an item: an id, a row number, an image URL string and a description
 * string, all plainly settable.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class ItemImageInfo
    {
        private int id;
        /// <summary>
        /// An integer with no ordering or uniqueness rule enforced here.
        /// </summary>
        private int rowNum;
        private string imageUrl;
        private string descn;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public int RowNum
        {
            get { return rowNum; }
            set { rowNum = value; }
        }
        public string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }
        public string Descn
        {
            get { return descn; }
            set { descn = value; }
        }

        public ItemImageInfo()
        {
        }

        /// <summary>
        /// Copies the four arguments in declaration order without checks.
        /// </summary>
        public ItemImageInfo(int id, int rowNum, string imageUrl, string descn)
        {
            this.id = id;
            this.rowNum = rowNum;
            this.imageUrl = imageUrl;
            this.descn = descn;
        }
    }
}
