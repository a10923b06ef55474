#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Federation
    /// </summary>
    public interface IOmnicastFederationRoleEntity : IFederationBaseRoleEntity, IRoleEntity, IEntity, IRestObject
    {
        /// <summary>
        /// None of these fields carry FieldValidFlags, unlike the flagged fields on other entities
        /// in this namespace.
        /// </summary>
        [Field("DefaultStreamUsage")]
        string DefaultStreamUsage
        {
            get;
            set;
        }

        [Field("FederateAlarms")]
        bool FederateAlarms
        {
            get;
            set;
        }

        [Field("Version")]
        string Version
        {
            get;
            set;
        }

        [Field("VideoRedirectionMode")]
        bool VideoRedirectionMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets all the entities in the Events collection.
        /// </summary>
        /// <returns>ObservableCollection containing all the Events entities.</returns>
        Task<ObservableCollection<IFederationEvent>> GetEventsAsync();

        /// <summary>
        /// Gets all the entities in the Redirectors collection.
        /// </summary>
        /// <returns>List containing all the Redirectors entities.</returns>
        Task<System.Collections.Generic.List<IFieldObject>> GetRedirectorsAsync();
    }
}
