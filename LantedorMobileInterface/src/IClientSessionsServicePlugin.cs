/*
 * Mobile service plugin contract that asynchronously returns a list of user ids.
 */
using Lantedor.Sdk.Rest.Client.Role;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interface
{
    public interface IClientSessionsServicePlugin : IMobileServicePlugin
    {
        Task<List<Guid>> GetAllUsersAsync();
    }
}
