namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Interface that defines the result of a report.
    /// </summary>
    public interface IReportResult
    {
        /// <summary>
        /// Gets a dictionary of referenced entity information.
        /// </summary>
        Dictionary<Guid, string> EntityLookup { get; }

        /// <summary>
        /// Gets or sets the error code hit by a report.
        /// </summary>
        string Error { get; set; }

        /// <summary>
        /// Gets or sets the error message hit by a report.
        /// </summary>
        string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the error severity hit by a report.
        /// </summary>
        string ErrorSeverity { get; set; }

        /// <summary>
        /// Gets or sets the bool that shows if it is the last result.
        /// </summary>
        bool LastResult { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        Guid Source { get; set; }

        /// <summary>
        /// Gets or sets the bool that shows if the report succedded.
        /// </summary>
        bool Successful { get; set; }
    }
}
