/*
 * Describes one shop type by id, a type name and a flag name string, all plainly settable.
 */
namespace NorriTo.Model
{
    public class ShopTypeInfo
    {
        private int id;
        private string typeName;
        private string flagName;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string FlagName
        {
            get { return flagName; }
            set { flagName = value; }
        }

        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public ShopTypeInfo()
        {
        }

        /// <summary>
        /// name fills typeName and flag fills flagName, so the parameter names differ from the
        /// properties.
        /// </summary>
        public ShopTypeInfo(int id, string name, string flag)
        {
            this.id = id;
            this.typeName = name;
            this.flagName = flag;
        }
    }
}
