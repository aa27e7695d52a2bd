/*
 * Holds one comment on an item: who wrote it, a float score, the text, a timestamp, an enable
 * flag, a ship-time integer, a comment type string and good and bad counters. The id and item id
 * are read-only after construction. Every other field is freely settable.
 */
using System;

namespace NorriTo.Model
{
    [Serializable]
    public class CommentInfo
    {
        private int id;
        private int itemId;
        private string username;
        /// <summary>
        /// A float, so scores may hold fractions; no range is checked.
        /// </summary>
        private float score;
        private string comment;
        private DateTime datetime;
        private bool enable;
        /// <summary>
        /// An integer whose unit is not fixed by this class; exposed as ShipTime.
        /// </summary>
        private int shipTime;
        private string commentType;
        /// <summary>
        /// Both counters start at 0 under the parameterless constructor; the full constructor
        /// overwrites them with the passed values.
        /// </summary>
        private int good = 0;
        private int bad = 0;
        public CommentInfo()
        {
        }

        /// <summary>
        /// Assigns all eleven fields in order. It is the only way to set Id and ItemId, which have
        /// no setters.
        /// </summary>
        public CommentInfo(int id,int itemId, string username,float score, string comment
            , DateTime datetime, bool enable,int shipTime,string commentType,int good,int bad)
        {
            this.id = id;
            this.itemId = itemId;
            this.username = username;
            this.score = score;
            this.comment = comment;
            this.datetime = datetime;
            this.enable = enable;
            this.shipTime = shipTime;
            this.commentType = commentType;
            this.good = good;
            this.bad = bad;
        }

        /// <summary>
        /// Read-only: an instance from the parameterless constructor keeps Id 0.
        /// </summary>
        public int Id
        {
            get { return id; }
        }
        public int ItemId
        {
            get { return itemId; }
        }
        public string Username
        {
            get { return username; }
            set { username = value; }
        }
        public float Score
        {
            get { return score; }
            set { score = value; }
        }
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        public DateTime Datetime
        {
            get { return datetime; }
            set { datetime = value; }
        }
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }
        public string CommentType
        {
            get { return commentType; }
            set { commentType = value; }
        }
        public int Good
        {
            get { return good; }
            set { good = value; }
        }
        public int Bad
        {
            get { return bad; }
            set { bad = value; }
        }
        public int ShipTime
        {
            get { return shipTime; }
            set { shipTime = value; }
        }
    }
}
