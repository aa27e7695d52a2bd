/*
 * Describes one item type by id, name and a belongs-to string. The id has no setter and is set
 * only by the three-argument constructor.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class ItemTypeInfo
    {
        private int typeId;
        private string name;

        public string TypeBelongs
        {
            get { return typeBelongs; }
            set { typeBelongs = value; }
        }
        private string typeBelongs;

        public ItemTypeInfo()
        {
            
        }

        /// <summary>
        /// Leaves typeId at 0; since TypeId has no setter, an instance built this way always
        /// reports 0.
        /// </summary>
        public ItemTypeInfo(string name, string typeBelongs)
        {
            this.name = name;
            this.typeBelongs = typeBelongs;
        }

        public ItemTypeInfo(int typeId, string name, string typeBelongs)
        {
            this.typeId = typeId;
            this.name = name;
            this.typeBelongs = typeBelongs;
        }
        
        /// <summary>
        /// Read-only; only the three-argument constructor gives it a value.
        /// </summary>
        public int TypeId
        {
            get { return typeId; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
