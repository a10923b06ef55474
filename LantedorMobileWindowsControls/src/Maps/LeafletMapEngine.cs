/*
 * Declares a map engine that is not the default and accepts only the Image map provider id; the
 * provider list is rebuilt on every access because `_supportedProvider` is an expression-bodied
 * property.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Workspace.Attributes;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    [FeatureAvailability("{0FDDDD2F-B503-4F65-A561-FEE49DDCB0DB}")]
    [AdvancedSettingFeatureFlag("AdvancedMapFeatures")]
    public class LeafletMapEngine : IMapEngineImplementation
    {
        public bool IsDefaultMapEngine => false;

        private List<Guid> _supportedProvider => new List<Guid>
        {
            MapProviders.Image
        };

        public bool IsSupported(Guid providerId)
        {
            return _supportedProvider.Contains(providerId);
        }
    }
}
