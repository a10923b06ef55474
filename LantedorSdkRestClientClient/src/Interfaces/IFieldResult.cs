/*
 * Declares a report instance result row with string key, content and original id, plus two Guid
 * fields.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of FieldResult its callers use.</summary>
    public interface IFieldResult : IReportInstanceResult
    {
        string OriginalId { get; set; }
        Guid SourceRole { get; set; }
        Guid DataType { get; set; }
        string Key { get; set; }
        string Content { get; set; }
    }
}
