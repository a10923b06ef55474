/*
 * A base report that names a custom report by a nullable Guid, targets a list of entities and
 * carries its filter data as a string.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomReport : IBaseReport
    {
        Guid? CustomReportId { get; set; }
        List<Guid> Entities { get; }
        string FilterData { get; set; }
    }
}
