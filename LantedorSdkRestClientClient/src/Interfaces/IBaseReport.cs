/*
 * Declares report query options; most are nullable so a request can leave them unset, while
 * SupportStreamedResponse is read-only and EnableStreamedResponse is a plain flag.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of BaseReport its callers use.</summary>
    public interface IBaseReport
    {
        bool? EntityLookup { get; set; }
        int? MaxResultsCount { get; set; }
        string SortOrder { get; set; }
        string SourceTimeZoneId { get; set; }
        DateTime? TimeEnd { get; set; }
        int? Timeout { get; set; }
        DateTime? TimeStart { get; set; }
        bool SupportStreamedResponse { get; }
        bool EnableStreamedResponse { get; set; }
    }
}
