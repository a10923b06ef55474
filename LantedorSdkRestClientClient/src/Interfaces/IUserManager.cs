/*
 * Two async calls: one takes an authentication string and returns current user info, and the other
 * runs the hot action of a given Guid.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of UserManager its callers use.</summary>
    public interface IUserManager : IFieldObject
    {
        Task<ICurrentUserInfo> DelegatedUserInfoAsync(string authentification, CancellationToken? token = default);
        Task<IRestResponse> ExecuteHotActionAsync(Guid id, CancellationToken? token = default);
    }
}
