using System;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of UserSetting its callers use.</summary>
    public interface IUserSetting : IFieldObject
    {
        Guid Id { get; set; }
        String Value { get; set; }
    }
}
