using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using System;

namespace Lantedor.Sdk.Rest.Client.Role.Config
{
    /// <summary>
    /// Describes a feature a module publishes to the role: its id, version and texts.
    /// </summary>
    public class FeatureDescriptor : RestParameter
    {
        public FeatureDescriptor()
        {
        }

        public FeatureDescriptor(Guid id, Version version, string name, string description)
        {
            Id = id;
            Version = version.ToString();
            Name = name;
            Description = description;
        }

        [RestParameterProperty(true)]
        public Guid Id { get; set; }

        /// <summary>Version as text, e.g. "1.0.0.0".</summary>
        [RestParameterProperty(true)]
        public string Version { get; set; }

        [RestParameterProperty(true)]
        public string Name { get; set; }

        [RestParameterProperty(true)]
        public string Description { get; set; }

        /// <summary>Whether the feature is enabled when first registered.</summary>
        [RestParameterProperty(true)]
        public bool EnabledByDefault { get; set; }

        /// <summary>Whether the feature is shown to every system.</summary>
        [RestParameterProperty(true)]
        public bool GeneralAvailability { get; set; }
    }
}
