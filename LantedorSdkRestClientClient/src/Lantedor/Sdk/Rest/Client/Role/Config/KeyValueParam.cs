using Lantedor.Sdk.Rest.Client.Role.CodeGeneration;

namespace Lantedor.Sdk.Rest.Client.Role.Config
{
    /// <summary>
    /// A named setting of a role.
    /// </summary>
    public class KeyValueParam : RestParameter
    {
        [RestParameterProperty(true)]
        public string Key { get; set; }

        [RestParameterProperty(true)]
        public string Value { get; set; }
    }
}
