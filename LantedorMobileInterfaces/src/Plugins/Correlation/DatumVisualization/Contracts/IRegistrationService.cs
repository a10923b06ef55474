using System.Collections.Generic;
using Lantedor.Plugins.Correlation.Models;

namespace Lantedor.Plugins.Correlation.DatumVisualization.Contracts
{
    /// <summary>
    /// Gives the data sources registered with correlation.
    /// </summary>
    public interface IRegistrationService
    {
        List<DatasourceRegistration> ListRegistrations();
    }
}
