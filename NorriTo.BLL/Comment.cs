using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IDAL;
using NorriTo.DALFactory;

namespace NorriTo.BLL
{
    public class Comment
    {
        /// <summary>
        /// One data access object is shared by all Comment instances.
        /// </summary>
        private static readonly IComment dal = DataAccess.CreateComment();

        /// <summary>
        /// 根据商家获取评论列表
        /// </summary>
        /// <param name="shopId">商家Id</param>
        /// <param name="commentType">评论类型 1,2,3,4,5,全部</param>
        public IList<CommentInfo> GetCommentsByType(int shopId, string commentType)
        {
            // commentType is a string holding 1 to 5 or a value for all, per the parameter note.
            // It is passed through unchanged.
            return dal.GetCommentsByType(shopId, commentType);
        }

        /// <summary>
        /// 新增评论
        /// </summary>
        /// <param name="comment">评论实体</param>
        public int InsertComment(CommentInfo comment)
        {
            return dal.InsertComment(comment);
        }

        /// <summary>
        /// 获取评论的平均分
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="commentType"></param>
        /// <returns></returns>
        public float GetAvgScore(int itemId, string commentType)
        {
            // Averages one item's comments, filtered by the same comment type string.
            return dal.GetAvgScore(itemId, commentType);

        }

        /// <summary>
        /// 获取商家的送餐时间
        /// </summary>
        /// <param name="shopId"></param>
        /// <returns></returns>
        public float GetShopShipTime(int shopId)
        {
            // Forwards to GetShopAvgShipTime, so the result is the shop's average.
            return dal.GetShopAvgShipTime(shopId);
        }

        /// <summary>
        /// 给评论投票+1
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int UpComment(int id)
        {
            // Returns the data layer's int unchanged. DownComment works the same way.
            return dal.UpComment(id);
        }
        /// <summary>
        /// 给评论投票-1
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DownComment(int id)
        {
            return dal.DownComment(id);
        }
    }
}
