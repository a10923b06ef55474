using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Role.Config
{
    /// <summary>
    /// A feature registered on a role, with its state and its configuration.
    /// </summary>
    public class Feature : RestParameter
    {
        public Feature()
        {
        }

        public Feature(FeatureDescriptor descriptor)
        {
            Descriptor = descriptor;
        }

        [RestParameterProperty(true)]
        public FeatureDescriptor Descriptor { get; set; }

        [RestParameterProperty(true)]
        public bool Enabled { get; set; }

        [RestParameterProperty(true)]
        public bool IsVisible { get; set; }

        /// <summary>The feature's own configuration, as JSON text.</summary>
        [RestParameterProperty(true)]
        public string SpecificConfig { get; set; }

        /// <summary>The configuration of the servers running the feature, as JSON text.</summary>
        [RestParameterProperty(true)]
        public string ServerSpecificConfig { get; set; }

        /// <summary>
        /// Reads a feature as older servers send it: the descriptor's version comes as a version
        /// object and is kept as its JSON text.
        /// </summary>
        public static Feature FromJObject(JObject json)
        {
            var copy = (JObject)json.DeepClone();
            if (copy[nameof(Descriptor)]?[nameof(FeatureDescriptor.Version)] is JObject version)
            {
                copy[nameof(Descriptor)][nameof(FeatureDescriptor.Version)] = version.ToString(Formatting.None);
            }
            return BuildParam<Feature>(copy);
        }
    }
}
