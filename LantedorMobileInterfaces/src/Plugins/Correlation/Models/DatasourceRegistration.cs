using System;
using Lantedor.Plugins.Correlation.Contracts;

namespace Lantedor.Plugins.Correlation.Models
{
    /// <summary>
    /// A data source registered with correlation: the role and data type it sends, its display
    /// name, whether it is event driven, its geofence, and its descriptor and state management
    /// as JSON.
    /// </summary>
    public class DatasourceRegistration
    {
        public Guid SourceRole { get; set; }

        public Guid PluginDatasourceType { get; set; }

        public string PluginDatatypeName { get; set; }

        public bool IsEventDriven { get; set; }

        public Guid GeofenceId { get; set; }

        public string Descriptor { get; set; }

        public string StateManagement { get; set; }

        /// <summary>
        /// Reads a report row in the order of the properties above.
        /// </summary>
        public void Populate(IDatatableModelLoader loader)
        {
            SourceRole = loader.GetGuid(0);
            PluginDatasourceType = loader.GetGuid(1);
            PluginDatatypeName = loader.GetString(2);
            IsEventDriven = loader.GetBool(3);
            GeofenceId = loader.GetGuid(4);
            Descriptor = loader.IsNull(5) ? null : loader.GetString(5);
            StateManagement = loader.IsNull(6) ? null : loader.GetString(6);
        }
    }
}
