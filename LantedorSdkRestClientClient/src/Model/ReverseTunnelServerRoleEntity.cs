/*
 * Models a reverse-tunnel server role, with three global settings read and written through the
 * RoleEntity field store and two calls that add or remove a site under the role's Sites path. Each
 * call builds a request plus a response handler and passes both to the inherited
 * ExecuteRequestTransactionAsync, whose task result is whatever that handler returns. The nested
 * Site type supplies the JSON body sent when a site is added.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class ReverseTunnelServerRoleEntity : RoleEntity, IReverseTunnelServerRoleEntity
    {
        [Field(nameof(GlobalEncryptionMode))]
        public string GlobalEncryptionMode { get => GetField(); set => SetField(value); }

        /// <summary>
        /// Paired with GlobalTcpPortRangeStart as the two ends of a port range; neither setter
        /// checks that the start stays at or below the end.
        /// </summary>
        [Field(nameof(GlobalTcpPortRangeEnd))]
        public int GlobalTcpPortRangeEnd { get => GetField<int>(); set => SetField(value); }

        [Field(nameof(GlobalTcpPortRangeStart))]
        public int GlobalTcpPortRangeStart { get => GetField<int>(); set => SetField(value); }

        public ReverseTunnelServerRoleEntity() : base() { }

        public ReverseTunnelServerRoleEntity(IEntity source) : base(source) { }

        public Task<string> AddSitesAsync(ISite value, CancellationToken? token = null)
        {
            // Maps 201 Created or 200 OK to the response body, and any other status to a null
            // result, so callers must check for null to detect a failed add.
            Func<IRestResponse, Task<string>> HandleResponse = delegate (IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK)
                {
                    return Task.FromResult(response.Body);
                }

                return Task.FromResult<string>(null);
            };

            // The site is serialized with its ToJson method and posted to the relative path Sites.
            return ExecuteRequestTransactionAsync<string>($"Sites", "POST", value.ToJson(), HandleResponse, token);
        }

        public Task<IRestResponse> DeleteSitesAsync(string name, CancellationToken? token = null)
        {
            // Passes the response through unchanged, which leaves the status check to the caller.
            Func<IRestResponse, Task<IRestResponse>> HandleResponse = delegate (IRestResponse response)
            {
                return Task.FromResult(response);
            };

            return ExecuteRequestTransactionAsync<IRestResponse>($"Sites/{name}", "DELETE", null, HandleResponse, token);
        }

        public class Site : FieldObject, ISite
        {
            [Field(nameof(Name))]
            public string Name { get => GetField(); set => SetField(value); }

            [Field(nameof(MandatoryExistingEntity))]
            public Guid? MandatoryExistingEntity { get => GetField<Guid?>(); set => SetField(value); }

            [Field(nameof(FriendlyDescription))]
            public string FriendlyDescription { get => GetField(); set => SetField(value); }

            [Field(nameof(EncryptionMode))]
            public string EncryptionMode { get => GetField(); set => SetField(value); }

            [Field(nameof(ForceReset))]
            public bool ForceReset { get => GetField<bool>(); set => SetField(value); }

            public override void InitializeAllFields()
            {
                SetField(nameof(Name), "");
                // MandatoryExistingEntity starts as Guid.Empty rather than null, so a freshly
                // initialized site carries an explicit empty id.
                SetField(nameof(MandatoryExistingEntity), Guid.Empty);
                SetField(nameof(FriendlyDescription), "");
                SetField(nameof(EncryptionMode), "");
                SetField(nameof(ForceReset), false);
            }
        }
    }
}
