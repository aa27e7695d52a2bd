/*
 * Forwards adding, deleting and listing of site messages to a data-access object created once and
 * shared by all instances, returning its results unchanged.
 */
using System.Collections.Generic;
using NorriTo.IDAL;
using NorriTo.DALFactory;
using NorriTo.Model;

namespace NorriTo.BLL
{
    public class SiteMessage
    {
        private static ISiteMessage dal = DataAccess.CreateSiteMessage();

        public int AddSiteMessage(SiteMessageInfo siteMessageInfo)
        {
            return dal.AddSiteMessage(siteMessageInfo);
        }

        public int DeleteSiteMessage(int id)
        {
            return dal.DeleteSiteMessage(id);
        }

        public IList<SiteMessageInfo> GetAllMessage()
        {
            return dal.GetAllSiteMessage();
        }
    }
}
