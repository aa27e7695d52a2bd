/*
 * Builds data-access objects by reflection from assembly names held in the application settings,
 * so callers depend only on the IDAL interfaces. Each factory method adds a fixed class name to a
 * configured name, loads the assembly of that name and creates the class with its parameterless
 * constructor. Every method except CreateOrder uses the WebDAL setting; CreateOrder uses
 * OrdersDAL. A new object is created on every call.
 */
using System.Configuration;
using System.Reflection;
using NorriTo.IDAL;

namespace NorriTo.DALFactory
{
    public sealed class DataAccess
    {
        /// <summary>
        /// Read once when the type is first used, so changing the setting needs a restart. It
        /// serves as both the assembly name and the namespace prefix, so the two must match.
        /// </summary>
        private static readonly string path = ConfigurationManager.AppSettings["WebDAL"];
        /// <summary>
        /// Used only by CreateOrder, which lets orders come from a different assembly than the
        /// other objects.
        /// </summary>
        private static readonly string orderPath = ConfigurationManager.AppSettings["OrdersDAL"];
        private DataAccess()
        {
        }

        public static IAddress CreateAddress()
        {
            string FullClassName = path + ".Address";
            // Assembly.Load throws if the setting is missing. CreateInstance returns null when no
            // type has that name, so the caller gets null rather than an exception.
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            // If the type exists but does not implement the interface, this cast throws
            // InvalidCastException.
            return (IAddress)objType;
        }

        public static IItem CreateItem()
        {
            string FullClassName = path + ".Item";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IItem)objType;
        }

        public static IOrder CreateOrder()
        {
            string FullClassName = orderPath + ".Order";
            // For example, if OrdersDAL is "A.B", this loads assembly A.B and creates A.B.Order.
            object objType = Assembly.Load(orderPath).CreateInstance(FullClassName);
            return (IOrder)objType;
        }

        public static IShop CreateShop()
        {
            string FullClassName = path + ".Shop";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IShop)objType;
        }

        public static IAdvertisement CreateAdvertisement()
        {
            string FullClassName = path + ".Advertisement";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IAdvertisement)objType;
        }

        public static IComment CreateComment()
        {
            string FullClassName = path + ".Comment";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IComment)objType;
        }

        public static IItemType CreateItemType()
        {
            string FullClassName = path + ".ItemType";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IItemType)objType;
        }

        public static IShopType CreateShopType()
        {
            string FullClassName = path + ".ShopType";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IShopType)objType;
        }

        public static IHotel CreateHotel()
        {
            string FullClassName = path + ".Hotel";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IHotel)objType;
        }

        public static IPhoneMessage CreatePhoneMessage()
        {
            string FullClassName = path + ".PhoneMessage";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (IPhoneMessage)objType;
        }

        public static ISiteMessage CreateSiteMessage()
        {
            string FullClassName = path + ".SiteMessage";
            object objType = Assembly.Load(path).CreateInstance(FullClassName);
            return (ISiteMessage)objType;
        }
    }
}
