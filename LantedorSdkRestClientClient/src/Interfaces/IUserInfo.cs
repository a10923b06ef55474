/*
 * Declares a user Guid, a string system id and the SkipPtzEvaluation flag, plus
 * InitializeAllFields.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of UserInfo its callers use.</summary>
    public interface IUserInfo : IFieldObject
    {
        Guid UserId { get; set; }
        string SystemId { get; set; }
        bool SkipPtzEvaluation { get; set; }
        void InitializeAllFields();
    }
}
