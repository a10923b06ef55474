using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Plugins.Correlation.Models;

namespace Lantedor.Plugins.Correlation.DatumVisualization.Contracts
{
    /// <summary>
    /// The server calls the datum templator makes: the extended information of datums.
    /// </summary>
    public interface ISecurityCenterSdk
    {
        bool IsConnected { get; }

        Task<List<ExtendedInformationQueryResponse>> QueryExtendedDatumInformation(List<ExtendedInformationQueryTerm> terms);
    }

    /// <summary>
    /// The fields of an entity that can be read by id.
    /// </summary>
    public enum EntityField
    {
        Name,
        Description
    }
}
