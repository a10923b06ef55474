using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Role.Config;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Feature state across all mobile servers. A feature counts as enabled only when it is
    /// registered on every server.
    /// </summary>
    public interface IFeatureManager
    {
        /// <summary>
        /// Current mobile servers enabled features
        /// </summary>
        ReadOnlyCollection<Guid> EnabledFeatures { get; }

        /// <summary>Return true if the feature identified by this id is enabled</summary>
        /// <param name="featureId">Feature id</param>
        /// <returns>True if the feature is registered on all mobile server</returns>
        bool IsEnabled(Guid featureId);

        /// <summary>
        /// Return all features provide by an agent for a specific session  
        /// </summary>
        /// <param name="scVersion">Sc version (default PlaceHolders.ClientSCVersion)</param>
        /// <returns>List of features</returns>
        Task<List<Sdk.Rest.Client.Role.Config.Feature>> GetAvailableFeatures(Version scVersion = null);

        /// <summary>Return Current features by their id</summary>
        /// <param name="featureId">Feature Id</param>
        /// <returns>Feature object or null</returns>
        Task<Sdk.Rest.Client.Role.Config.Feature> GetFeature(Guid featureId);

        /// <summary>
        /// Load Features in environnement
        /// </summary>
        /// <param name="mobileFeatures">List of feature to load</param>
        void LoadFeatures(List<Sdk.Rest.Client.Role.Config.Feature> mobileFeatures);

        /// <summary>
        /// Check if all features are registered before updating controller
        /// </summary>
        /// <param name="featureDescriptors">List of feature descriptors</param>
        /// <returns>True if all features are enable and available on all mobile servers.</returns>
        Task<bool> AreAllFeaturesRegisteredAsync(List<FeatureDescriptor> featureDescriptors);

        /// <summary>
        /// Register feature on All Mobile Server
        /// </summary>
        /// <param name="featureDescriptors">List of feature descriptors</param>
        /// <returns></returns>
        Task<IRestResponse> RegisterFeatures(List<FeatureDescriptor> featureDescriptors);

        /// <summary>Return all available features as json string</summary>
        /// <returns>json string</returns>
        Task<string> GetAvailableFeaturesToString ();
    }
}
