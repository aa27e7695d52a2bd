/*
 * Declares profile lookups: a user's unique id, the usernames inactive since a date, account
 * details by username and application, the username bound to a phone, and how many accounts use a
 * phone.
 */
using System;
using System.Collections.Generic;
using NorriTo.Model;

namespace NorriTo.IProfileDAL
{
    /// <summary>
    /// Profile数据访问接口
    /// </summary>
    public interface INorriToProfileProvider
    {
        int GetUniqueID(string userName, bool isAuthenticated, bool ignoreAuthenticationType, string appName);
        IList<string> GetInactiveProfiles(int authenticationOption, DateTime userInactiveSinceDate, string appName);
        AccountInfo GetAccountInfo(string userName, string appName);
        string GetUsernameByPhone(string phone);
        int CheckIsUnbindPhone(string phone);
    }
}
