/*
 * Describes one address entry by id and name, plus an integer level and a parent id stored next to
 * it. Nothing here checks that the parent id names an existing entry or that levels agree with it.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class AddressInfo
    {
        private int addressId;
        private string name;
        /// <summary>
        /// A plain integer with no range check; 0 under the parameterless constructor.
        /// </summary>
        private int addrLevel;
        private int parentId;

        public AddressInfo()
        {
        }

        /// <summary>
        /// Argument order matches field order: id, name, level, parent id.
        /// </summary>
        public AddressInfo(int addressId, string name, int addrLevel, int parentId)
        {
            this.addressId = addressId;
            this.name = name;
            this.addrLevel = addrLevel;
            this.parentId = parentId;
        }

        public int AddressId
        {
            get { return addressId; }
            set { addressId = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int AddrLevel
        {
            get { return addrLevel; }
            set { addrLevel = value; }
        }
        public int ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }
    }
}
