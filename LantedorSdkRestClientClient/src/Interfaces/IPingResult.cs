/*
 * Gathers the outcome of one ping run: an Executed flag, a failure reason string and a list of
 * per-server sub-results.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: LogServer, Metadata
    /// </summary>
    public interface IPingResult : IFieldObject
    {
        bool Executed
        {
            get;
            set;
        }

        string PingFailureReason
        {
            get;
            set;
        }

        /// <summary>
        /// Each IPingSubResult in Results carries its own ServerId and its own PingFailureReason,
        /// apart from the one on this object.
        /// </summary>
        System.Collections.Generic.IList<IPingSubResult> Results
        {
            get;
            set;
        }
    }
}
