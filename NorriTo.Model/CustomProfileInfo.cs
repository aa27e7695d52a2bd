/*
 * Holds one profile's username, last activity time, last update time and anonymous flag as a
 * snapshot that cannot change after construction. The Serializable attribute lets instances pass
 * through the standard .NET serializers.
 */
using System;

namespace NorriTo.Model
{
    /// <summary>
    /// Profile record whose four values are read-only and can be set only through the constructor.
    /// </summary>
    [Serializable]
    public class CustomProfileInfo
    {
        private string userName;
        private DateTime lastActivityDate;
        private DateTime lastUpdatedDate;
        private bool isAnonymous;

        /// <summary>
        /// Leaves every field at its default: a null name, DateTime.MinValue for both dates, and
        /// false for IsAnonymous.
        /// </summary>
        public CustomProfileInfo() { }

        /// <summary>
        /// Values are stored exactly as given with no checks, so a null name or dates in any order
        /// are accepted.
        /// </summary>
        public CustomProfileInfo(string userName, DateTime lastActivityDate, DateTime lastUpdatedDate, bool isAnonymous)
        {
            this.userName = userName;
            this.lastActivityDate = lastActivityDate;
            this.lastUpdatedDate = lastUpdatedDate;
            this.isAnonymous = isAnonymous;
        }

        public string UserName
        {
            get { return userName; }
        }

        public DateTime LastActivityDate
        {
            get { return lastActivityDate; }
        }

        public DateTime LastUpdatedDate
        {
            get { return lastUpdatedDate; }
        }

        public bool IsAnonymous
        {
            get { return isAnonymous; }
        }
    }
}
