/*
 * Declares storing a phone confirmation record and fetching one by user id.
 */
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 手机验证码数据访问接口
    /// </summary>
    public interface IPhoneMessage
    {
        int Add(PhoneNumberConfirmInfo info);
        PhoneNumberConfirmInfo Get(int userID);
    }
}
