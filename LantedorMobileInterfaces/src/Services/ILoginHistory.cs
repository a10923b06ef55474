/*
 * Stores past LoginInfo entries, a latest entry and the last user name, and raises Loaded and
 * LatestUpdated. Entries are found by directory and username, and can be aliased, removed or
 * cleared, or have their token cleared.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ILoginHistory
    {
        bool IsLoaded { get; }
        List<LoginInfo> Items { get; }
        LoginInfo Latest { get; }
        string LastLoginUserName { get; set; }

        event EventHandler<LoginInfo> LatestUpdated;

        event EventHandler Loaded;

        void Clear();
        LoginInfo Find(string directory, string username);
        void SetLatest(LoginInfo loginInfo);
        void SetAlias(LoginInfo loginInfo, string alias);
        void Remove(LoginInfo loginInfo);
        void ClearToken(string directory, string username);
    }
}
