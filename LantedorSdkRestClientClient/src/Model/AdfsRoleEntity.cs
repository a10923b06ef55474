/*
 * Models an ADFS authentication role whose trust chains are loaded as a relation of Domain
 * objects. Each Domain holds a URL, a relying party id, a passive authentication switch and a list
 * of DomainName pairs. It can also nest further Domain objects as external identity providers, so
 * a trust chain can branch into a tree.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class AdfsRoleEntity : AuthenticationRoleEntity, IAdfsRoleEntity
    {
        public AdfsRoleEntity() : base()
        {
        }

        public AdfsRoleEntity(IEntity source) : base(source)
        {
        }

        public Task<ObservableCollection<IDomain>> GetTrustChainsAsync()
        {
            // Both flags are false here, whereas GetImportedGroupsAsync passes true as its second
            // flag.
            return GetFieldObjectRelationAsync<Domain, IDomain>("TrustChains", "Id", false, false);
        }

        /// <summary>
        /// Pairs the fully qualified and NetBIOS spellings of one domain name. InitializeAllFields
        /// sets both to empty strings.
        /// </summary>
        public class DomainName : FieldObject, IDomainName
        {
            [Field]
            public string FullyQualifiedForm { get => GetField(nameof(FullyQualifiedForm)); set => SetField(value, nameof(FullyQualifiedForm)); }

            [Field]
            public string NetbiosForm { get => GetField(nameof(NetbiosForm)); set => SetField(value, nameof(NetbiosForm)); }

            public override void InitializeAllFields()
            {
                SetField(nameof(FullyQualifiedForm), "");
                SetField(nameof(NetbiosForm), "");
            }
        }

        public class Domain : FieldObject, IDomain
        {
            [Field]
            public IList<IDomainName> Domains { get => GetFieldObjectArray<DomainName, IDomainName>(); set => SetFieldArray(value); }

            [Field]
            public string Url { get => GetField(nameof(Url)); set => SetField(value, nameof(Url)); }

            [Field]
            public string RelyingPartyId { get => GetField(nameof(RelyingPartyId)); set => SetField(value, nameof(RelyingPartyId)); }

            [Field]
            public bool EnablePassiveAuth { get => GetField<bool>(nameof(EnablePassiveAuth)); set => SetField(value, nameof(EnablePassiveAuth)); }

            /// <summary>
            /// The element type is Domain again, so each provider can carry its own domain names
            /// and providers to any depth.
            /// </summary>
            [Field]
            public IList<IDomain> ExternalIdentityProviders { get => GetFieldObjectArray<Domain, IDomain>(); set => SetFieldArray(value); }

            public override void InitializeAllFields()
            {
                // Both list fields are given empty lists rather than left unset, so a new Domain
                // starts with no domain names and no providers.
                SetFieldArray(nameof(Domains), new List<IDomainName>());

                SetField(nameof(Url), "");
                SetField(nameof(RelyingPartyId), "");
                SetField(nameof(EnablePassiveAuth), false);

                SetFieldArray<IDomain>(nameof(ExternalIdentityProviders), new List<IDomain>());
            }
        }
    }
}
