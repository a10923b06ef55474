namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the visitor activities report results.
    /// </summary>
    public interface IVisitorActivitiesReportResult : IReportResult
    {
        /// <summary>
        /// Gets the list of visitors.
        /// </summary>
        List<IVisitor> Visitors { get; }
    }
}
