/*
 * Passes profile and account queries to one profile data provider shared by all instances, adding
 * the application name from configuration to the calls that take one.
 */
using System;
using System.Collections.Generic;
using NorriTo.Model;
using NorriTo.IProfileDAL;
using NorriTo.ProfileDALFactory;
using System.Configuration;

namespace NorriTo.BLL
{
    /// <summary>
    /// Profile辅助类，主要针对Profile的操作函数在此类定义
    /// </summary>
    public class ProfileHelper
    {
        /// <summary>
        /// Read when each instance is built; a missing ApplicationName key makes ToString throw
        /// NullReferenceException during construction.
        /// </summary>
        private string appName = ConfigurationManager.AppSettings["ApplicationName"].ToString();

        private static readonly INorriToProfileProvider dal = NorriTo.ProfileDALFactory.DataAccess.CreateNorriToProfileProvider();

        /// <summary>
        /// 获取指定Profile对象的Id通过用户名
        /// </summary>
        /// <param name="username">用户名</param>
        /// <returns>用户名对应用户的Id</returns>
        public int GetUserIdByName(string username)
        {
            return dal.GetUniqueID(username, true, false, appName);
        }

        /// <summary>
        /// The appName parameter hides the field, so the caller's value is used here;
        /// isAuthentication true is sent as option 0 and false as 1.
        /// </summary>
        public IList<string> GetInActiveProfiles(bool isAuthentication, DateTime userInactiveSinceDate, string appName)
        {
            int authenticationOption = isAuthentication == true ? 0 : 1;
            return dal.GetInactiveProfiles(authenticationOption, userInactiveSinceDate, appName);
        }

        public AccountInfo GetAccountInfo(string username)
        {
            return dal.GetAccountInfo(username, appName);
        }

        public string GetUsernameByPhone(string phone)
        {
            return dal.GetUsernameByPhone(phone);
        }

        /// <summary>
        /// 判断电话是不是可以解绑
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        public int CheckIsUnbindPhone(string phone)
        {
            return dal.CheckIsUnbindPhone(phone);
        }
    }
}
