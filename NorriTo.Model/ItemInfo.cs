/*
 * Carries one sellable item: id, shop id, a hot flag, list and unit prices, supplier id, a status
 * flag, name, type id, an image string, a description, a shop type string and a list of images.
 * The full constructor swaps a null image list for an empty one, so its callers can enumerate
 * ImageList without a null check. The parameterless constructor does not, and leaves ImageList
 * null.
 */
using System;
using System.Collections.Generic;

namespace NorriTo.Model
{
    [Serializable]
    public class ItemInfo
    {
        private int id;
        /// <summary>
        /// Exposed as ShopId even though the field is all lower case.
        /// </summary>
        private int shopid;
        private bool hot;
        private decimal listprice;
        /// <summary>
        /// Both prices are decimals and nothing here relates them to each other.
        /// </summary>
        private decimal unitprice;
        private int supplier;
        private bool status;
        private string name;
        private int typeid;
        private string image;
        private string descn;
        private string shopType;
        /// <summary>
        /// May be replaced through the setter, including with null.
        /// </summary>
        private IList<ItemImageInfo> imageList;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public bool Hot
        {
            get { return hot; }
            set { hot = value; }
        }

        public int ShopId
        {
            get { return shopid; }
            set { shopid = value; }
        }
        public decimal ListPrice
        {
            get { return listprice; }
            set { listprice = value; }
        }
        public decimal UnitPrice
        {
            get { return unitprice; }
            set { unitprice = value; }
        }
        public int Supplier
        {
            get { return supplier; }
            set { supplier = value; }
        }
        public bool Status
        {
            get { return status; }
            set { status = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int TypeId
        {
            get { return typeid; }
            set { typeid = value; }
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
        public string ShopType
        {
            get { return shopType; }
            set { shopType = value; }
        }
        public IList<ItemImageInfo> ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        /// <summary>
        /// Leaves imageList null, unlike the full constructor.
        /// </summary>
        public ItemInfo()
        {
        }

        /// <summary>
        /// Parameter order is not field order: imageList comes before shopType, and hot is last.
        /// Callers must match this order.
        /// </summary>
        public ItemInfo(int id, int shopid, decimal listprice, decimal unitprice, int supplier,
            bool status, string name, int typeid, string image, string descn, IList<ItemImageInfo> imageList, string shopType,bool hot)
        {
            this.id = id;
            this.shopid = shopid;
            this.listprice = listprice;
            this.unitprice = unitprice;
            this.supplier = supplier;
            this.status = status;
            this.name = name;
            this.typeid = typeid;
            this.image = image;
            this.descn = descn;
            this.hot = hot;
            // A null list becomes a new empty List, e.g. passing null gives ImageList.Count == 0
            // rather than a null reference.
            if (imageList == null)
            {
                this.imageList = new List<ItemImageInfo>();
            }
            else
            {
                // A non-null list is stored by reference, so the caller and this item share it.
                this.imageList = imageList;
            }
            this.shopType = shopType;
        }
    }
}
