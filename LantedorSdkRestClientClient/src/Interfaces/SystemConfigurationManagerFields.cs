namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The SystemConfigurationManagerFields
    /// </summary>
    public class SystemConfigurationManagerFields : EntityFields
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SystemConfigurationManagerFields()
        { }

    }
}
