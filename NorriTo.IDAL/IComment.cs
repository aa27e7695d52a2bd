/*
 * Declares comment access keyed by item id plus a type name: listing, inserting, averaging scores,
 * a shop's average ship time, and up or down votes.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 评论数据访问接口
    /// </summary>
    public interface IComment
    {
        IList<CommentInfo> GetCommentsByType(int itemId, string typeName);
        int InsertComment(CommentInfo comment);
        float GetAvgScore(int itemId, string typeName);
        float GetShopAvgShipTime(int shopId);
        int UpComment(int id);
        int DownComment(int id);
    }
}
