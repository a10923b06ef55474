using System;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of UserSetting its callers use.</summary>
    public interface IUserSetting : IFieldObject
    {
        String Value { get; set; }
    }
}
