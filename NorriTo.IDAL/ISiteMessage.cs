/*
 * Declares adding a site message, deleting one by id, and listing all site messages.
 */
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IDAL
{
    /// <summary>
    /// 站内信数据访问接口
    /// </summary>
    public interface ISiteMessage
    {
        int AddSiteMessage(SiteMessageInfo messageInfo);
        int DeleteSiteMessage(int id);
        IList<SiteMessageInfo> GetAllSiteMessage();
    }
}
