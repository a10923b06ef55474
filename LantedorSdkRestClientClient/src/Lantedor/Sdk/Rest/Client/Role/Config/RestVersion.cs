/*
 * Holds a four-part configuration version as separate integers, each marked as a REST parameter,
 * whereas FeatureDescriptor keeps its version as one piece of text.
 */
using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;

namespace Lantedor.Sdk.Rest.Client.Role.Config
{
    /// <summary>
    /// Version of a role's configuration.
    /// </summary>
    public class RestVersion : RestParameter
    {
        [RestParameterProperty(true)]
        public int Major { get; set; }

        [RestParameterProperty(true)]
        public int Minor { get; set; }

        [RestParameterProperty(true)]
        public int Build { get; set; }

        [RestParameterProperty(true)]
        public int Revision { get; set; }
    }
}
