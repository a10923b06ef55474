/*
 * A field object describing one map server: its name, URL and unique Guid, plus a
 * UseAuthentication flag next to the username and password strings.
 */
using System;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IMapServer : IFieldObject
    {
        #region Properties 
        string Name { get; set; }

        string ServerUrl { get; set; }

        string Username { get; set; }

        Guid UniqueId { get; set; }

        string Password { get; set; }

        bool UseAuthentication { get; set; }
        #endregion
    }
}
