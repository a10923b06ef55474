using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Role.Config
{
    /// <summary>
    /// The role's features after a configuration change.
    /// </summary>
    public class FeaturesUpdatedArgs : EventArgs
    {
        public FeaturesUpdatedArgs(List<Feature> features)
        {
            Features = features;
        }

        public List<Feature> Features { get; }
    }
}
