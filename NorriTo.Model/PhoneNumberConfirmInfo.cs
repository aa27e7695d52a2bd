using System;

namespace NorriTo.Model
{
    /// <summary>
    /// Pending phone confirmation linking a user and number to a key and its creation time; not
    /// marked Serializable.
    /// </summary>
    public class PhoneNumberConfirmInfo
    {
        private int id;

        public int ID { get => id; set => id = value; }

        private int userId;

        public int UserID { get => userId; set => userId = value; }

        private string phoneNumber;

        public string PhoneNumber { get => phoneNumber; set => phoneNumber = value; }

        private string returnKey;

        public string ReturnKey { get => returnKey; set => returnKey = value; }

        /// <summary>
        /// Stays DateTime.MinValue when built with the parameterless constructor.
        /// </summary>
        private DateTime createOn;

        public DateTime CreateOn { get => createOn; set => createOn = value; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumberConfirmInfo"/> class.
        /// </summary>
        public PhoneNumberConfirmInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumberConfirmInfo"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userID">The user identifier.</param>
        /// <param name="phoneNumber">The phone number.</param>
        /// <param name="key">The key.</param>
        /// <param name="dt">The dt.</param>
        public PhoneNumberConfirmInfo(int id
        , int userID
        , string phoneNumber
        , string key
        , DateTime dt)
        {
            // Goes through the properties rather than the fields; the effect is the same because
            // they are plain pass-throughs.
            this.ID = id;
            this.UserID = userID;
            this.PhoneNumber = phoneNumber;
            this.ReturnKey = key;
            this.CreateOn = dt;
        }
    }
}
