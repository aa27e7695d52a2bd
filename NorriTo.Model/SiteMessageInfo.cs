using System;

namespace NorriTo.Model
{
    /// <summary>
    /// Message shown to a user; it has no parameterless constructor, so every instance needs all
    /// six values.
    /// </summary>
    public class SiteMessageInfo
    {
        private int id;

        public int ID { get => id; set => id = value; }

        private int userId;

        public int UserId { get => userId; set => userId = value; }

        private string userName;

        public string UserName { get => userName; set => userName = value; }

        private string messageContent;

        public string MessageContent { get => messageContent; set => messageContent = value; }

        private DateTime createTime;

        public DateTime CreateTime { get => createTime; set => createTime = value; }

        private int status;

        /// <summary>
        /// Plain integer with no enum attached here; EnumOrderStatus is a separate type for orders.
        /// </summary>
        public int Status { get => status; set => status = value; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteMessageInfo"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="userid">The userid.</param>
        /// <param name="username">The username.</param>
        /// <param name="messagecontent">The messagecontent.</param>
        /// <param name="createtime">The createtime.</param>
        /// <param name="status">The status.</param>
        public SiteMessageInfo(int id, int userid, string username, string messagecontent, DateTime createtime, int status)
        {
            this.ID = id;
            this.UserId = userid;
            this.UserName = username;
            this.MessageContent = messagecontent;
            this.CreateTime = createtime;
            this.Status = status;
        }

    }
}
