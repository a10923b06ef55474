/*
 * Describes a map provider: its type id and kind, a validity flag, async option building, and
 * bounds for a given max zoom.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders
{
    public interface IMapProviderInfo
    {
        Guid ProviderTypeId { get; }

        MapProviderType Type { get; }

        bool IsValid { get; }

        Task<IMapProviderOptions> GetOptionsAsync(MapProviderParameters parameters);

        double[,] GetBounds(double maxZoom);

        /// <summary>
        /// Both arguments are ref, so the provider can replace either options object.
        /// </summary>
        void ApplyProviderSpecificMapOptions(ref MapOptions leafletMapOptions, ref IMapProviderOptions mapProviderOptions);
    }
}
