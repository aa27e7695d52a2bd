/*
 * Holds one account's profile as a serializable set of values: email, name, a boolean sex flag, an
 * integer address id with a free-text address detail, a phone and an image string. Every field has
 * a public getter and setter that do no checks. The parameterless constructor leaves the strings
 * null, the flag false and the id 0.
 */
using System;

namespace NorriTo.Model
{
    /// <summary>
    /// The attribute lets .NET serializers that honour [Serializable] write out and restore the
    /// private fields.
    /// </summary>
    [Serializable]
    public class AccountInfo
    {
        private string email;
        private string name;
        private bool sex;
        private int addressId;
        private string addressDetail;
        private string phone;
        private string image;

        public AccountInfo()
        {
        }

        /// <summary>
        /// Copies each argument straight into its field with no validation, so null or empty
        /// strings are kept as passed.
        /// </summary>
        public AccountInfo(string email, string name, bool sex, int addressId, string addressDetail, string phone, string image)
        {
            this.email = email;
            this.name = name;
            this.sex = sex;
            this.addressId = addressId;
            this.addressDetail = addressDetail;
            this.phone = phone;
            this.image = image;
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public bool Sex
        {
            get { return sex; }
            set { sex = value; }
        }
        public int AddressId
        {
            get { return addressId; }
            set { addressId = value; }
        }
        public string AddressDetail
        {
            get { return addressDetail; }
            set { addressDetail = value; }
        }
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }
        public string Image
        {
            get { return image; }
            set { image = value; }
        }
    }
}
