/*
 * Models an Omnicast federation role as a field-backed entity. Each property reads and writes its
 * named field through the base class's GetField and SetField, and the generic getter converts the
 * bool fields. Events load as a relation keyed by "Id" and reuse the Security Center federation
 * event type. Redirectors come from a GET transaction on "Redirectors".
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class OmnicastFederationRoleEntity : FederationBaseRoleEntity, IOmnicastFederationRoleEntity
    {
        [Field("DefaultStreamUsage")]
        public string DefaultStreamUsage { get => GetField(); set => SetField(value); }

        [Field("FederateAlarms")]
        public bool FederateAlarms { get => GetField<bool>(); set => SetField(value); }

        [Field("Version")]
        public string Version { get => GetField(); set => SetField(value); }

        [Field("VideoRedirectionMode")]
        public bool VideoRedirectionMode { get => GetField<bool>(); set => SetField(value); }

        public OmnicastFederationRoleEntity() : base() { }

        public OmnicastFederationRoleEntity(IEntity source) : base(source) { }

        public Task<ObservableCollection<IFederationEvent>> GetEventsAsync()
        {
            return GetFieldObjectRelationAsync<SecurityCenterFederationRoleEntity.FederationEvent, IFederationEvent>("Events", "Id", true, true);
        }

        public Task<List<IFieldObject>> GetRedirectorsAsync()
        {
            return ExecuteRequestTransactionAsync<List<IFieldObject>>("Redirectors", "GET", null, response =>
            {
                // Only a 200 OK response is deserialized. Any other status, including other 2xx
                // codes, throws a RestResponseException that carries only the status code.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return Task.FromResult(response.Get<List<IFieldObject>>());
                }

                throw new RestResponseException(new RestResponse(response.StatusCode, false, null), null);
            });
        }
    }
}
