/*
 * Base role for authentication roles, which AdfsRoleEntity extends. It adds two relation loaders
 * on top of RoleEntity. Network end points are built as NetworkEndPoint field objects, and user
 * groups come back as plain entities through a Guid relation lookup.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class AuthenticationRoleEntity : RoleEntity, IAuthenticationRoleEntity
    {
        public AuthenticationRoleEntity() : base()
        {
        }

        public AuthenticationRoleEntity(IEntity source) : base(source)
        {
        }

        public Task<ObservableCollection<INetworkEndPoint>> GetNetworkEndPointsAsync()
        {
            // The first flag is true here, while the other relation loaders in these files pass
            // false in that position.
            return GetFieldObjectRelationAsync<NetworkEndPoint, INetworkEndPoint>("NetworkEndPoints", "Id", true, false);
        }

        public Task<ObservableCollection<IEntity>> GetUsergroupsAsync(IQueryFilter query = null)
        {
            // The optional filter is passed straight to the Guid relation lookup; when it is null,
            // no filter is given.
            return GetGuidRelationAsync("Usergroups", "Id", false, query);
        }

        /// <summary>
        /// Holds three string lists per end point. InitializeAllFields gives each an empty list, so
        /// a new end point starts with no metadata, redirect or logout URIs.
        /// </summary>
        public class NetworkEndPoint : FieldObject, INetworkEndPoint
        {
            [Field]
            public IList<string> MetadataEndpoints { get => GetFieldArray<string>(); set => SetFieldArray(value); }

            [Field]
            public IList<string> RedirectUris { get => GetFieldArray<string>(); set => SetFieldArray(value); }

            [Field]
            public IList<string> LogoutUris { get => GetFieldArray<string>(); set => SetFieldArray(value); }

            public override void InitializeAllFields()
            {
                SetFieldArray<string>(nameof(MetadataEndpoints), new List<string>());
                SetFieldArray<string>(nameof(RedirectUris), new List<string>());
                SetFieldArray<string>(nameof(LogoutUris), new List<string>());
            }
        }
    }
}
