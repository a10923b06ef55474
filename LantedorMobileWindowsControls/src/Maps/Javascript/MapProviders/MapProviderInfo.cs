/*
 * Base for map providers. It keeps the id given to the constructor as ProviderTypeId, and
 * subclasses supply the options through GetOptionsAsync. By default a provider is valid, of
 * Default type, bounded to the whole globe, and adds nothing to the map options.
 */
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Windows.Controls.Maps.Javascript.Options;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders
{
    public abstract class MapProviderInfo : IMapProviderInfo
    {
        public Guid ProviderTypeId { get; private set; }

        public Guid Id { get; }
        public string EnumIdentifier { get;  }

        public virtual bool IsValid { get; set; } = true;

        public virtual MapProviderType Type { get; } = MapProviderType.Default;

        public MapProviderInfo(Guid id)
        {
            ProviderTypeId = id;
        }

        public abstract Task<IMapProviderOptions> GetOptionsAsync(MapProviderParameters parameters);

        /// <summary>
        /// Ignores maxZoom and returns two latitude, longitude rows: {-90, -180} for the south-west
        /// corner and {90, 180} for the north-east corner.
        /// </summary>
        public virtual double[,] GetBounds(double maxZoom)
        {
            return new double[,]
            {
                { -90, -180 },
                { 90, 180 }
            };
        }

        /// <summary>
        /// Both arguments are passed by ref, so an override may replace either object rather than
        /// only edit it. The base does nothing.
        /// </summary>
        public virtual void ApplyProviderSpecificMapOptions(ref MapOptions leafletMapOptions, ref IMapProviderOptions mapProviderOptions)
        {
            
        }

    }


}
