namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;

    /// <summary>
    /// Generic interface of a rest service that must interact with the Security Center.
    /// </summary>
    public interface ISecurityCenterService : IRestService
    {
        /// <summary>
        /// Gets a value indicating whether this instance is logged on.
        /// </summary>
        bool IsLoggedOn { get; }

        /// <summary>
        /// Gets the Security Center interface version.
        /// </summary>
        Version SecurityCenterVersion { get; }
    }
}
