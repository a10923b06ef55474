/*
 * Holds one Guid for each of the add, delete, modify and view privileges of a custom entity type.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomEntityTypeAccessPrivilege : IFieldObject
    {
        #region Properties
        Guid Add { get; set; }
        Guid Delete { get; set; }
        Guid Modify { get; set; }
        Guid View { get; set; }
        #endregion
    }
}
