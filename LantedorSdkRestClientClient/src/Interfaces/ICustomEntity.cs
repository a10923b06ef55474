/*
 * A custom entity tied to a type descriptor by Guid, with async calls that fetch its info, states,
 * type descriptor and members.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomEntity : IEntity
    {
        [Field("CustomEntityTypeDescriptorId")]
        Guid CustomEntityTypeDescriptorId { get; set; }

        Task<ICustomInfo> GetInfosAsync();

        /// <summary>
        /// The filter defaults to null, so the call can be made with no query.
        /// </summary>
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);

        Task<ICustomState> GetStatesAsync();

        Task<ICustomEntityTypeDescriptor> GetTypeDescriptorAsync();
    }
}
