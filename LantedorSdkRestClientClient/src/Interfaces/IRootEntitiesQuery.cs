namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Role root entities query object.
    /// </summary>
    public interface IRootEntitiesQuery
    {
        /// <summary>
        /// Gets or sets a value indicating whether [display hidden from UI].
        /// </summary>
        bool? DisplayHiddenFromUI { get; set; }

        /// <summary>
        /// Gets or sets the state of the federated.
        /// </summary>
        string FederatedState { get; set; }

        /// <summary>
        /// Gets the Field names.
        /// </summary>
        List<string> Fields { get; }

        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        int? Page { get; set; }

        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        int? PageSize { get; set; }

        /// <summary>
        /// Gets or sets the specific partition.
        /// </summary>
        Guid? SpecificPartition { get; set; }

        /// <summary>
        /// Gets or sets the valid flags.
        /// </summary>
        string ValidFlags { get; set; }
    }
}
