namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Helpers;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The recipient.
    /// </summary>
    public interface IRecipient : IFieldObject
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the propagation level.
        /// </summary>
        int PropagationLevel { get; set; }
    }
}
