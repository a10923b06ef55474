using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Role.Config
{
    /// <summary>
    /// Configuration of a REST role, kept as JSON in the role's config tool data. A role's own
    /// configuration derives from it.
    /// </summary>
    public class RestRoleConfigToolData : RestParameter
    {
        /// <summary>Features registered on the role.</summary>
        [RestParameterProperty(true)]
        public List<Feature> Features { get; set; } = new List<Feature>();

        /// <summary>Named settings set by hand on the role.</summary>
        [RestParameterProperty(true)]
        public List<KeyValueParam> AdvancedSettings { get; set; } = new List<KeyValueParam>();
    }
}
