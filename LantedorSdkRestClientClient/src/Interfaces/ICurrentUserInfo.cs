/*
 * Describes the current user by Guid, name and directory Guid, and says whether the user is an
 * administrator.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICurrentUserInfo : IFieldObject
    {
        #region Properties
        Guid UserGuid { get; set; }
        bool IsAdministrator { get; set; }
        string UserName { get; set; }
        Guid DirectoryGuid { get; set; }
        #endregion
    }
}
