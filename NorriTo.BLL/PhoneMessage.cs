using NorriTo.IDAL;
using NorriTo.DALFactory;
using NorriTo.Model;

namespace NorriTo.BLL
{
    public class PhoneMessage
    {
        private static readonly IPhoneMessage dal = DataAccess.CreatePhoneMessage();

        /// <summary>
        /// 捞出该 userId 最后发送的验证码资讯与状态
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public PhoneNumberConfirmInfo Get(int userID)
        {
            // Per the summary, returns the user's last sent code and its state.
            return dal.Get(userID);
        }

        /// <summary>
        /// 设定发送验证码状态
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int Add(PhoneNumberConfirmInfo info)
        {
            // Returns the data layer's int unchanged.
            return dal.Add(info);
        }
    }
}
