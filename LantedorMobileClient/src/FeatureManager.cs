/*
 * Keeps a local cache of the server's registered mobile features (id to version) and of which ones
 * are enabled, and talks to the /MobileFeatures REST endpoints. LoadFeaturesAsync,
 * AreAllFeaturesRegisteredAsync, RegisterFeatures and UnregisterFeature pass their work through
 * the shared _queueFeature and read or update the cache there. LoadFeatures and IsEnabled use the
 * cache directly. GetAvailableFeatures, GetAvailableFeaturesToString and GetFeature query the
 * server without changing the cache. Versions are parsed as System.Version text first and, failing
 * that, as JSON.
 */
using Lantedor.Mobile.Interface;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using Lantedor.Sdk.Rest.Client.Role.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Client
{
    public sealed class FeatureManager : IFeatureManager
    {
        private readonly SecurityCenterClient _client;
        private readonly Dictionary<Guid, Version> _allFeatures = new Dictionary<Guid, Version>();
        private readonly List<Guid> _enabledFeatures = new List<Guid>();
        private readonly TaskQueue _queueFeature = new TaskQueue();

        /// <summary>
        /// Each access returns a new read-only wrapper over the live collections, so later cache
        /// changes show through it.
        /// </summary>
        public IReadOnlyDictionary<Guid, Version> AllFeatures => new ReadOnlyDictionary<Guid, Version>(_allFeatures);
        public ReadOnlyCollection<Guid> EnabledFeatures => new ReadOnlyCollection<Guid>(_enabledFeatures);
        /// <summary>
        /// Set by LoadFeatures even for an empty list; nothing here sets it back to false.
        /// </summary>
        public bool FeaturesLoaded { get; private set;}

        internal FeatureManager(SecurityCenterClient scClient)
        {
            _client = scClient;
        }

        public Task LoadFeaturesAsync()
        {
            return _queueFeature.Enqueue(async () =>
            {
                // A null result means the GET failed, and the cache and FeaturesLoaded are then
                // left unchanged.
                var features = await GetAvailableFeatureIds().ConfigureAwait(false);
                if (features != null)
                {
                    LoadFeatures(features);
                }
            });
        }

        public void LoadFeatures(List<Feature> mobileFeatures)
        {
            // Rebuilds both collections from scratch, so features missing from the list are
            // dropped.
            _allFeatures.Clear();
            _enabledFeatures.Clear();
            foreach (var feature in mobileFeatures)
            {
                var id = feature.Descriptor.Id;
                // For a duplicated id the first version seen is kept, while the enabled state
                // follows the last entry: A enabled then A disabled leaves A disabled.
                if (!_allFeatures.ContainsKey(id))
                {
                    if (!Version.TryParse(feature.Descriptor.Version, out var version))
                        version = JsonConvert.DeserializeObject<Version>(feature.Descriptor.Version);
                    _allFeatures.Add(id, version);
                }

                var featureInfo = feature.Descriptor;
                if (featureInfo is null) continue;

                if (feature.Enabled)
                {
                    if (!_enabledFeatures.Contains(featureInfo.Id))
                    {
                        _enabledFeatures.Add(featureInfo.Id);
                    }
                }
                else
                {
                    _enabledFeatures.Remove(featureInfo.Id);
                }
            }
            FeaturesLoaded = true;
        }

        public async Task<bool> AreAllFeaturesRegisteredAsync(List<FeatureDescriptor> featureDescriptors)
        {
            // The check runs as a synchronous delegate inside the queue and returns an already
            // completed task.
            var result = await _queueFeature.Enqueue(
                    () =>
                    {
                        // For each feature descriptor if their guid is contained in the dictionary then check its version number.
                        // Features with a lower number might need to be re-registered to adjust their version number.
                        foreach (var descriptor in featureDescriptors)
                        {
                            // Returns false at the first descriptor whose id is not cached or
                            // whose cached version is lower. With cached 1.2, descriptor 1.3 fails
                            // and descriptor 1.1 passes. An empty list gives true.
                            if (_allFeatures.TryGetValue(descriptor.Id, out var descriptorVersion))
                            {
                                if (!Version.TryParse(descriptor.Version, out var mobileFeatureDescriptorVersion))
                                    mobileFeatureDescriptorVersion = JsonConvert.DeserializeObject<Version>(descriptor.Version);
                                if (descriptorVersion >= mobileFeatureDescriptorVersion)
                                {
                                    continue;
                                }
                            }
                            
                            return Task.FromResult(false);
                        }
                        return Task.FromResult(true);
                    });

            return result;
        }

        /// <summary>
        /// Reads the cache only, so this is false until LoadFeatures or RegisterFeatures has added
        /// the id.
        /// </summary>
        public bool IsEnabled(Guid featureId)
        {
            return _enabledFeatures.Contains(featureId);
        }

        public async Task<IRestResponse> RegisterFeatures(List<FeatureDescriptor> featureDescriptors)
        {
            var response = await _queueFeature.Enqueue(async () =>
            {
                var features = new JArray();
                // Only ids that are not cached, or whose cached version is lower than the
                // descriptor's, go into the POST body. The request is still sent when every
                // descriptor was skipped, with body [].
                foreach (var mobileFeatureDescriptor in featureDescriptors)
                {
                    //Feature with the same id & same or higher version version are already registered
                    if (_allFeatures.TryGetValue(mobileFeatureDescriptor.Id, out var descriptorVersion))
                    {
                        if (!Version.TryParse(mobileFeatureDescriptor.Version, out var mobileFeatureDescriptorVersion))
                            mobileFeatureDescriptorVersion = JsonConvert.DeserializeObject<Version>(mobileFeatureDescriptor.Version);
                        if (descriptorVersion >= mobileFeatureDescriptorVersion)
                        {
                            continue;
                        }
                    }

                    features.Add(((RestParameter)mobileFeatureDescriptor).ToJson());
                }
                var result = await _client.Rest.ExecuteRequestAsync("/MobileFeatures", "POST", features.ToString());
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // After success, every descriptor, skipped ones included, writes its version
                    // into the cache, and EnabledByDefault adds the id to the enabled list.
                    // Nothing is removed from that list here, and a failed response leaves the
                    // cache untouched.
                    foreach (var mobileFeatureDescriptor in featureDescriptors)
                    {
                        if (!Version.TryParse(mobileFeatureDescriptor.Version, out var mobileFeatureDescriptorVersion))
                            mobileFeatureDescriptorVersion = JsonConvert.DeserializeObject<Version>(mobileFeatureDescriptor.Version);
                        if (_allFeatures.ContainsKey(mobileFeatureDescriptor.Id))
                        {
                            _allFeatures[mobileFeatureDescriptor.Id] = mobileFeatureDescriptorVersion;
                        }
                        else
                        {
                            _allFeatures.Add(mobileFeatureDescriptor.Id, mobileFeatureDescriptorVersion);
                        }

                        if (mobileFeatureDescriptor.EnabledByDefault)
                        {
                            if (!_enabledFeatures.Contains(mobileFeatureDescriptor.Id))
                            {
                                _enabledFeatures.Add(mobileFeatureDescriptor.Id);
                            }
                        }
                    }
                }
                return result;
            });
            return response;
        }

        public async Task<IRestResponse> UnregisterFeature(Guid featureId)
        {
            var response = await _queueFeature.Enqueue(async () =>
            {
                var result = await _client.Rest.ExecuteRequestAsync($"/MobileFeatures/{featureId}", "DELETE", "");
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    // Only _allFeatures changes on success; _enabledFeatures is not touched here.
                    _allFeatures.Remove(featureId);
                }
                return result;
            });
            return response;
        } 


        public async Task<List<Feature>> GetAvailableFeatures(Version scVersion=null)
        {
            var features = new List<Feature>();
            // Without a client or REST connection the result is an empty list, as it is for a
            // non-OK response.
            if (_client is null || _client.Rest is null)
            {
                return features;
            }

            var response = await _client.Rest.ExecuteRequestAsync("/MobileFeatures/all", "GET", "");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var data = response.GetList();
                foreach (var feature in data)
                {
                    Feature descriptor;
                    // Modified FromJobject so it is not compatible with 5.9 or earlier SC versions.
                    // The first test only works because we assume that we were populating the scVersion variable after a successful connection.
                    if (scVersion < new Version(5, 10) && scVersion is { })
                    {
                        // Reached only for a non-null scVersion below 5.10, such as 5.9. Version's
                        // < operator ranks null below any version, so the null test sends a
                        // missing scVersion, like 5.10 and later, to BuildParam.
                        descriptor = Feature.FromJObject(feature);
                    }
                    else
                    {
                        descriptor = RestParameter.BuildParam<Feature>(feature);
                    }
                    
                    features.Add(descriptor);
                }
            }


            return features;
        }

        public async Task<string> GetAvailableFeaturesToString()
        {
            var info = "";

            // Called without scVersion, so each entry is built with BuildParam. Blank config texts
            // print as "None", with one CRLF-terminated line per feature.
            var features = await GetAvailableFeatures();
            foreach (var feature in features)
            {
                var specificConfig = string.IsNullOrWhiteSpace(feature.SpecificConfig)
                    ? "None"
                    : feature.SpecificConfig;
                var serverSpecificConfig = string.IsNullOrWhiteSpace(feature.ServerSpecificConfig)
                    ? "None"
                    : feature.ServerSpecificConfig;
                info += $"Name: {feature.Descriptor.Name}, Enabled: {feature.Enabled}, IsVisible: {feature.IsVisible}, " +
                        $"SpecificConfig: {specificConfig}, ServerSpecificConfig: {serverSpecificConfig}\r\n";
            }

            return info;
        }

        public async Task<Feature> GetFeature(Guid featureId)
        {
            // Returns null for any non-OK status instead of throwing.
            var response = await _client.Rest.ExecuteRequestAsync($"/MobileFeatures/{featureId}", "GET", "");
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return RestParameter.BuildParam<Feature>(response.Get());
            }

            return null;
        }


        /// <summary>
        /// Gets the registered mobile features
        /// </summary>
        private async Task<List<Feature>> GetAvailableFeatureIds()
        {
            var features = new List<Feature>();
            // Reads /MobileFeatures, the registered set, rather than the /MobileFeatures/all used
            // by GetAvailableFeatures. A non-OK status returns null, while an OK response with no
            // entries returns an empty list, which makes LoadFeatures clear the cache.
            var response = await _client.Rest.ExecuteRequestAsync("/MobileFeatures", "GET", "");
            if (response.StatusCode != HttpStatusCode.OK) return null;
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var data = response.GetList();
                foreach (var feature in data)
                {
                    var descriptor = RestParameter.BuildParam<Feature>(feature);
                    features.Add(descriptor);
                }
            }

            return features;
        }
    }
}
