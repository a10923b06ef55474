/*
 * Declares the default map engine, which accepts exactly the seven provider ids in its list; the
 * list is rebuilt on each IsSupported call because `_supportedProvider` is an expression-bodied
 * property.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    public class NativeMapEngine : IMapEngineImplementation
    {
        public bool IsDefaultMapEngine => true;

        private List<Guid> _supportedProvider => new List<Guid>
        {
            MapProviders.Google,
            MapProviders.GoogleTerrain,
            MapProviders.Bing,
            MapProviders.BingSatellite,
            MapProviders.BingHybrid,
            MapProviders.ArcGIS,
            MapProviders.BeNomad
        };
        public bool IsSupported(Guid providerId)
        {
            return _supportedProvider.Contains(providerId);
        }
    }
}
